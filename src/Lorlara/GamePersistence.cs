/*
 * Keeps a ProgressSave and an ActiveProgressSave in memory and writes each to its own file under
 * Application.persistentDataPath with BinaryFormatter. SaveGameData stamps time and version,
 * stores an MD5-based checksum, copies stats in from GameStats, then writes both files.
 * LoadGameData reads both files back but keeps the in-memory objects unless the core file
 * deserializes, matches gameVersion and passes its checksum. SaveFileExists creates the Core and
 * Active folders before checking, and File.Create cannot write into a missing folder, so it has to
 * run before the first SaveGameData. WipePersistence resets memory and stats, then deletes both
 * files.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// This Persistence class controls the saving and loading of player progress, affects all of current player progress.
    /// </summary>
    public class GamePersistence
    {
        /// <summary>
        /// Relative paths, joined with persistentDataPath in the constructor; their subfolders are
        /// only created by SaveFileExists.
        /// </summary>
        const string filename = "Core/game_progress.shpp";
        const string activeFileName = "Active/active_game_progress.shpp";
        /// <summary>
        /// Appended between the saved fields in each checksum input string, so the hash is not just
        /// a hash of the visible fields.
        /// </summary>
        const string salt = "CHECKSUM_SALT_PLACEHOLDER";

        ProgressSave save;
        ActiveProgressSave activeSave;

        string filePath;
        string activeFilePath;

        /// <summary>
        /// Set to true only at the end of a LoadGameData that passed the version and checksum
        /// tests; nothing here sets it back to false, WipePersistence included.
        /// </summary>
        bool gameLoadedCorrectly;

        /// <summary>
        /// The version of the app, used to check if the save file can be used with this version of the game.
        /// </summary>
        string gameVersion = "1";

        /// <summary>
        /// One MD5 instance is shared by both GenerateChecksum overloads.
        /// </summary>
        MD5 md5 = new MD5CryptoServiceProvider();

        #region Properties

        /// <summary>
        /// Only builds the two absolute paths; Save and ActiveSave stay null until StartNewSave,
        /// LoadGameData or WipePersistence runs.
        /// </summary>
        public GamePersistence()
        {
            filePath = Application.persistentDataPath + "/" + filename;
            activeFilePath = Application.persistentDataPath + "/" + activeFileName;
        }
        
        public bool GameLoadedCorrectly { get { return gameLoadedCorrectly; } }

        public ProgressSave Save { get { return save; } }

        public ActiveProgressSave ActiveSave { get { return activeSave; } }
        #endregion
        /// <summary>
        /// Replaces both in-memory objects with empty ones and leaves the files on disk untouched
        /// until the next SaveGameData.
        /// </summary>
        public void StartNewSave()
        {
            save = new ProgressSave();
            activeSave = new ActiveProgressSave();
        }

        #region saving and loading
        /// <summary>
        /// Saves the game and all the data generated to the file.
        /// </summary>
        public void SaveGameData()
        {
            // With no save in memory, neither file is written.
            if (save == null)
            {
                Debug.LogWarning("Failed to save, Save file is null.");
                return;
            }
            // time is the text used in the log messages; dateTime keeps the same moment as a
            // DateTime.
            save.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            save.dateTime = DateTime.Now;
            save.version = gameVersion;
            // The checksum covers only coins, version, buttons and exp, so it has to come after
            // version is set; stats, assigned afterwards, is not part of it.
            save.checksum = GenerateChecksum(save);

            save.stats = GameStats.GetStatObject() ;

            BinaryFormatter bf = new BinaryFormatter();
            // File.Create replaces any existing file, so each save overwrites the previous one
            // completely.
            using (FileStream file = File.Create(filePath))
            {
                bf.Serialize(file, save);
            }

            activeSave.checksum = GenerateChecksum(activeSave);

            bf = new BinaryFormatter();
            using (FileStream file = File.Create(activeFilePath))
            {
                bf.Serialize(file, activeSave);
            }

            Debug.Log(string.Format("Game progress saved to disc at {0}.", save.time));
        }

        /// <summary>
        /// Loads all the save from disc.
        /// </summary>
        /// <returns>Returns all the saved info from the file.</returns>
        public ProgressSave LoadGameData()
        {
            // When nothing is in memory yet, empty objects are made first, so every early return
            // below still hands back a non-null save.
            if (save == null)
            {
                save = new ProgressSave();
                activeSave = new ActiveProgressSave();
            }

            BinaryFormatter bf = new BinaryFormatter();
            // FileMode.Open throws if the file is missing, and only SerializationException is
            // caught below; EnsureSaveFileExists therefore calls this only after SaveFileExists
            // returns true.
            FileStream file = File.Open(filePath, FileMode.Open);

            ProgressSave savedData;
            try
            {
                savedData = (ProgressSave)bf.Deserialize(file);
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                Debug.LogWarning("Game failed to load: " + e.Message);
                // On a broken core file the current in-memory save is returned and
                // gameLoadedCorrectly is left as it was; the finally block still closes the file.
                return save;
            }
            finally
            {
                file.Close();
            }

            // The active file is handled more leniently than the core one: a deserialization
            // failure only swaps in an empty ActiveProgressSave instead of aborting the load.
            bool correct = true;
            ActiveProgressSave savedActiveData = new ActiveProgressSave();
            bf = new BinaryFormatter();
            file = File.Open(activeFilePath, FileMode.Open);
            try
            {
                savedActiveData = (ActiveProgressSave)bf.Deserialize(file);
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                Debug.Log("Failed to deserialize: " + e.Message);
                correct = false;
            }
            finally
            {
                file.Close();
            }

            if (!correct)
            {
                savedActiveData = new ActiveProgressSave();
            }

            // Both files have already been read at this point, but on a version mismatch neither
            // loaded object is kept.
            if (savedData.version != gameVersion)
            {
                Debug.LogWarning("Game failed to load: save file is from game version:" + savedData.version);
                return save;
            }

            // The checksum is recomputed from the loaded coins, version, buttons and exp and
            // compared with the stored one, so any change to those four fields fails this test.
            if (!PassedChecksum(savedData))
            {
                Debug.LogError("Game failed to load: failed checksum, this implies some of the data has been edited.");
                return save;
            }

            Debug.Log(string.Format("Game progress loaded from disc from {0}.", savedData.time));

            // Both objects are replaced together, and only after every test has passed.
            save = savedData;
            activeSave = savedActiveData;

            gameLoadedCorrectly = true;
            return save;
        }

        /// <summary>
        /// Checks if a save file already exists.
        /// </summary>
        /// <returns>Returns TRUE if the save file exists.</returns>
        public bool SaveFileExists()
        {
            // CreateDirectory does nothing when the folder already exists, so repeated calls are
            // harmless.
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/Core");
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/Active");
            return File.Exists(filePath);
        }
        #endregion

        #region checksums
        /// <summary>
        /// Concatenates coins, version, buttons, the salt and exp in that order, for example coins
        /// 120, version "1", buttons 5 and exp 40 give "12015" + salt + "40", then MD5-hashes the
        /// UTF-8 bytes and turns the digest back into a string; changing the field order changes
        /// every checksum, so existing saves would fail PassedChecksum.
        /// </summary>
        string GenerateChecksum(ProgressSave progress)
        {
            StringBuilder strB = new StringBuilder();

            strB.Append(progress.coins);
            strB.Append(progress.version);
            strB.Append(progress.buttons);
            strB.Append(salt);
            strB.Append(progress.exp);

            byte[] bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(strB.ToString()));

            return Encoding.UTF8.GetString(bytes);
        }

        string GenerateChecksum(ActiveProgressSave progress)
        {
            StringBuilder strB = new StringBuilder();

            strB.Append(progress.savedActiveDesigns);
            strB.Append(salt);

            byte[] bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(strB.ToString()));

            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Comapres the checksums of the current progress and the given checksum (after generating for the current progress)
        /// </summary>
        bool PassedChecksum(ProgressSave progress)
        {
            // Plain string equality between the stored checksum and a freshly computed one.
            return progress.checksum == GenerateChecksum(progress);
        }

        bool PassedChecksum(ActiveProgressSave progress)
        {
            return progress.checksum == GenerateChecksum(progress);
        }
        #endregion

        #region Controls
        /// <summary>
        /// Wipes coins, buttons, exp, unlocks as well as all other progress'
        /// </summary>
        public void WipePersistence()
        {
            // Memory and stats are reset before the files are deleted, so the reset happens even
            // when no file exists.
            Debug.Log("Game save file removed.");

            save = new ProgressSave();
            activeSave = new ActiveProgressSave();
            GameStats.SetStatObject(new StatObject());

            // SaveFileExists checks only the core file; File.Delete does not throw when the active
            // file is missing.
            if (SaveFileExists())
            {
                File.Delete(filePath);
                File.Delete(activeFilePath);
            }
        }    

        /// <summary>
        /// Acts only when nothing is loaded yet: it reads from disk if the core file exists,
        /// otherwise it starts with empty objects.
        /// </summary>
        void EnsureSaveFileExists()
        {
            if (save == null)
            {
                if (SaveFileExists())
                {
                    LoadGameData();
                }
                else
                {
                    save = new ProgressSave();
                    activeSave = new ActiveProgressSave();
                }
            }
        }
        #endregion




    }
}
