/*
 * Holds the second save file's contents: a checksum string, the saved active designs and a list of
 * queue strings, all serialized whole by BinaryFormatter.
 */
using System;
using System.Collections.Generic;

namespace Lorlara
{
    [Serializable]
    public class ActiveProgressSave
    {
        #region saved json vars
        public string checksum;

        public List<SavedActiveDesign> savedActiveDesigns = new List<SavedActiveDesign>();


        public List<string> queue = new List<string>();

        #region data generation
        #endregion
        #endregion
    }
}
