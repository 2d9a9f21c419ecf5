/*
 * Holds three string-keyed dictionaries, one each for strings, ints and floats, read and written
 * through GameStats; marked Serializable.
 */
using System.Collections.Generic;

namespace Lorlara
{
    [System.Serializable]
    public class StatObject
    {
        public Dictionary<string, string> stringStats = new Dictionary<string, string>();
        public Dictionary<string, int> intStats = new Dictionary<string, int>();
        public Dictionary<string, float> floatStats = new Dictionary<string, float>();
    }
}
