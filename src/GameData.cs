/*
 * Keeps one shared save record holding levels completed, per-level scores and high scores, a
 * game-passed flag and music and sound volumes, and writes it to or reads it from an XNA storage
 * container as XML. Callers only raise a request with RequestSave or RequestLoad; the file work
 * happens in a later Update call, so Update must be called regularly. When no connected storage
 * device is cached, Update opens the Guide device selector asynchronously and finishes the save or
 * load on a later call, once the selector has completed. Any exception in Update drops both
 * pending selector results and the cached device, so the next request starts over with the
 * selector.
 */
using System;

using System.IO;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace CatapultAttack_Win
{
    public class GameData
    {


        /** Singleton Reference */
        static GameData g_instance = new GameData();

        /** Singleton Getter */
        public static GameData Instance
        {
            get { return g_instance; }
        }

        /// <summary>
        /// XmlSerializer writes and reads this type whole; its public fields are exactly what ends
        /// up in savegame.dat.
        /// </summary>
        [Serializable()]
        public class SaveGameData
        {
            public int levelsCompleted;
            /// <summary>
            /// Both arrays hold MAX_LEVELS (27) entries, so the index passed to the level score
            /// getters and setters must be 0 to 26, or the array access throws
            /// IndexOutOfRangeException.
            /// </summary>
            public int[] levelsScore = new int[MAX_LEVELS];
            public int[] levelsHighScore = new int[MAX_LEVELS];
            public bool gamePassed = false;
            public int musicVolume = 60;
            public int soundsVolume = 100;

            public SaveGameData()
            {
                for (int i = 0; i < levelsScore.Length; i++)
                {
                    levelsScore[i] = 0;
                }
                for (int i = 0; i < levelsHighScore.Length; i++)
                {
                    levelsHighScore[i] = 0;
                }
            }
        };

        /// <summary>
        /// The live record that every getter and setter reads or writes; DoLoadGame replaces the
        /// whole object rather than copying fields into it.
        /// </summary>
        SaveGameData m_gameData = new SaveGameData();

        public const int MAX_LEVELS = 27;

        private const string fileName = "savegame.dat";
        private const string storageName = "StorageOnager";

        public bool IsGamePassed()
        {
            return m_gameData.gamePassed;
        }

        public void SetGamePassed(bool i_value)
        {
            m_gameData.gamePassed = i_value;
        }

        public int GetLevelsCompleted()
        {
            return m_gameData.levelsCompleted;
        }

        public void SetLevelsCompleted(int i_value)
        {
            m_gameData.levelsCompleted = i_value;
        }

        public int GetLevelScore(int i_index)
        {
            return m_gameData.levelsScore[i_index];
        }

        public int GetLevelHighScore(int i_index)
        {
            return m_gameData.levelsHighScore[i_index];
        }

        public void SetLevelScore(int i_index, int i_score)
        {
            m_gameData.levelsScore[i_index] = i_score;
        }

        public void SetLevelHighScore(int i_index, int i_score)
        {
            m_gameData.levelsHighScore[i_index] = i_score;
        }

        public int GetMusicVolume()
        {
            return m_gameData.musicVolume;
        }

        public int GetSoundsVolume()
        {
            return m_gameData.soundsVolume;
        }

        public void SetMusicVolume(int i_value)
        {
            m_gameData.musicVolume = i_value;
        }

        public void SetSoundsVolume(int i_value)
        {
            m_gameData.soundsVolume = i_value;
        }

        public bool m_bStartIsPressed = false;

        private bool m_gameSaveRequested;
        private bool m_gameLoadRequested;

        private IAsyncResult m_resultSaveStorageDevice;
        private IAsyncResult m_resultLoadStorageDevice;
        private StorageDevice m_storageDevice;

        private PlayerIndex m_playerIndex;

        /// <summary>
        /// The constructor is private, so g_instance is the only object and every caller shares one
        /// record and one set of pending requests.
        /// </summary>
        private GameData() // we do not want  someone to make a copy. so we make the constructor private 
        {
        }

        /// <summary>
        /// Only the player index and a flag are stored here; several calls before the next Update
        /// collapse into a single save, and the last player index wins.
        /// </summary>
        public void RequestSave(PlayerIndex i_index)
        {
            m_playerIndex = i_index;
            m_gameSaveRequested = true;
        }

        public void RequestLoad(PlayerIndex i_index)
        {
            m_playerIndex = i_index;
            m_gameLoadRequested = true;
        }

        /// <summary>
        /// Within one call a pending load runs before a pending save, and both request flags are
        /// cleared before the device is known, so a request is not retried if the selector is
        /// cancelled.
        /// </summary>
        public void Update()
        {
            // Are we waiting for the user to pick a storage device?
            try
            {
                if (m_gameLoadRequested)
                {
                    m_gameLoadRequested = false;
                    if (m_storageDevice != null && m_storageDevice.IsConnected)
                    {
                        DoLoadGame(m_storageDevice);
                    }
                    else
                    {
                        // The selector runs asynchronously; its IAsyncResult is polled on this and
                        // later calls by the IsCompleted checks below.
                        m_resultLoadStorageDevice =
                            Guide.BeginShowStorageDeviceSelector(m_playerIndex, null, null);
                    }
                }

                if (m_gameSaveRequested)
                {
                    m_gameSaveRequested = false;
                    if (m_storageDevice != null && m_storageDevice.IsConnected)
                    {
                        DoSaveGame(m_storageDevice);
                    }
                    else
                    {
                        m_resultSaveStorageDevice =
                            Guide.BeginShowStorageDeviceSelector(m_playerIndex, null, null);
                    }
                }
                 
                if ((m_resultSaveStorageDevice != null) && (m_resultSaveStorageDevice.IsCompleted))
                {
                    // The chosen device is cached, so later requests go straight to DoSaveGame or
                    // DoLoadGame while it stays connected; the pending result is cleared only
                    // after the save has run.
                    m_storageDevice =
                        Guide.EndShowStorageDeviceSelector(m_resultSaveStorageDevice);
                    
                    if (m_storageDevice != null && m_storageDevice.IsConnected)
                    {
                        DoSaveGame(m_storageDevice);
                        m_resultSaveStorageDevice = null;
                    }
                }

                if ((m_resultLoadStorageDevice != null) && (m_resultLoadStorageDevice.IsCompleted))
                {
                    m_storageDevice =
                        Guide.EndShowStorageDeviceSelector(m_resultLoadStorageDevice);
                    
                    if (m_storageDevice != null && m_storageDevice.IsConnected)
                    {
                        DoLoadGame(m_storageDevice);
                        m_resultLoadStorageDevice = null;
                    }
                }

            }
            catch (System.Exception ) 
            {
                m_resultLoadStorageDevice = null;
                m_resultSaveStorageDevice = null;
                m_storageDevice = null;
            }
        }

        /// <summary>
        /// FileMode.Create truncates any existing savegame.dat, so each save replaces the previous
        /// file completely.
        /// </summary>
        private void DoSaveGame(StorageDevice device)
        {
            using (StorageContainer container = device.OpenContainer(storageName))
            {
                string filename = Path.Combine(container.Path, fileName);

                using (FileStream f = File.Open(filename, FileMode.Create))
                {
                    XmlSerializer serial = new XmlSerializer(typeof(SaveGameData));
                    serial.Serialize(f, m_gameData);
                }
            }
        }

        /// <summary>
        /// Any failure here (missing file, unreadable XML, or arrays that are too short) leaves a
        /// fresh default record, for example music volume 60 and sound volume 100, instead of
        /// passing the error to Update.
        /// </summary>
        private void DoLoadGame(StorageDevice device)
        {
            StorageContainer container = device.OpenContainer(storageName);
            try
            {
                string filename = Path.Combine(container.Path, fileName);

                using (FileStream f = File.Open(filename, FileMode.Open, FileAccess.Read))
                {
                    XmlSerializer serial = new XmlSerializer(typeof(SaveGameData));
                    m_gameData = (SaveGameData)serial.Deserialize(f);
                }

                // A file with fewer than 27 entries in either array would later make an index such
                // as 26 throw, so it is rejected by throwing and handled by the catch below.
                if (m_gameData.levelsScore.Length < MAX_LEVELS ||
                    m_gameData.levelsHighScore.Length < MAX_LEVELS)
                {
                    throw new System.Exception();
                }
            }
            catch (System.Exception)
            {
                m_gameData = new SaveGameData();
            }

            // The container is disposed only after the catch has run, so it is released whether
            // loading succeeded or fell back to defaults.
            container.Dispose();

        }
    }
}
