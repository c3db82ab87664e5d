/*
 * Persists the game's scores, main save and option settings through an EasyStorage save device,
 * and can write a back-buffer screenshot as a JPEG. Initialize stores the game and calls Reset.
 * InitializeEasyStorage must then create the PlayerSaveDevice, because every save and load method
 * goes through the saveDevice field. Each operation first returns early when the device reports a
 * disconnect, then acts only if the device is ready. All files share one folder and begin with two
 * int headers taken from the game's generation and game enums. Loaders read those headers back
 * before the payload, in the same order the matching save wrote it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using EasyStorage;
using System.IO;

namespace AskMyAvatar
{
    public class SaveLoadManager
    {
        private const string SAVE_FILE_NAME_FOR_MAIN_GAME = "AskMyAvatarGame.txt";

        private const string SAVE_FILE_NAME_FOR_SCORES = "Scores.txt";

        private const string SAVE_FILE_NAME_FOR_OPTIONS = "Options.txt";

        private const string SAVE_FILE_NAME_FOR_GUI_DATA = "GUIData.txt";

        public enum eLoadGameResults
        {
            LOAD_GAME_RESULT__SUCCESS,
            LOAD_GAME_RESULT__STORAGE_DEVICE_NOT_CONNECTED,
            LOAD_GAME_RESULT__FAIL_LOADING,
            LOAD_GAME_RESULT__GAMERTAG_CHANGED
        }

        /// <summary>
        /// The folder name embeds the integer values of the generation and game enums, so changing
        /// either value sends every read and write to a different folder.
        /// </summary>
        private string SAVE_FOLDER_NAME = "Ask My Avatar Save " + (int)(AskMyAvatarGame.ECurrentGenerationType.FIRST) + "_" + (int)(AskMyAvatarGame.eGames.ORIGINAL);

        /// <summary>
        /// Markers written as the last line of the options file to record trial mode;
        /// LoadGameOptions parses that line but does not apply its value.
        /// </summary>
        private const int OPTIONS_FILE__GAME_IS_IN_TRIAL_MODE = 41;
        private const int OPTIONS_FILE__GAME_IS_NOT_IN_TRIAL_MODE = 42;

        private AskMyAvatarGame askmyavatar_game;
        public AskMyAvatarGame AskMyAvatarGame
        {
            get { return askmyavatar_game; }
            set { askmyavatar_game = value; }

        }

        // Easy Storage related 
        bool mInitialized = false;
        /// <summary>
        /// Null until InitializeEasyStorage runs; the readiness and disconnect queries below treat
        /// null as not ready and not disconnected.
        /// </summary>
        private IAsyncSaveDevice saveDevice;
        /// <summary>
        /// Holds the Components count taken right after the device was added, which is one past the
        /// device's position; -1 means no device component is recorded.
        /// </summary>
        int mPlayerSaveDevice_ComponentIndex = -1;

        private const string INVALID_MACHINE_UNLOCK_CODE = "-1";

        public void Initialize(AskMyAvatarGame askmyavatar)
        {
            AskMyAvatarGame = askmyavatar;
            saveDevice = null;
            mPlayerSaveDevice_ComponentIndex = -1;

            Reset();
        }

        /// <summary>
        /// Can be called again. When already initialized, it first removes the previously added
        /// PlayerSaveDevice from the game components, then creates a fresh one for the game's
        /// player index and prompts for a storage device.
        /// </summary>
        public void InitializeEasyStorage()
        {   
            if (mInitialized)
            {
                // Subtracting one turns the stored count back into the device's index, so a stored
                // 3 removes Components[2]; this matches only if no earlier component was removed
                // in the meantime.
                if (AskMyAvatarGame.Components.Count > 0 && mPlayerSaveDevice_ComponentIndex >= 0 && AskMyAvatarGame.Components[mPlayerSaveDevice_ComponentIndex - 1] != null)
                {
                    AskMyAvatarGame.Components.RemoveAt(mPlayerSaveDevice_ComponentIndex - 1);
                    mPlayerSaveDevice_ComponentIndex = -1;
                }
            }

            EasyStorageSettings.SetSupportedLanguages(Language.English);

            // Initialize a new PlayerSaveDevice using the Player property as the PlayerIndex.
            PlayerSaveDevice player_save_device = new PlayerSaveDevice(AskMyAvatarGame.GetPlayerIndex());
            AskMyAvatarGame.Components.Add(player_save_device);
            mPlayerSaveDevice_ComponentIndex = AskMyAvatarGame.Components.Count;
            saveDevice = player_save_device;

            // A cancelled selector and a disconnected device are both answered with Force, which
            // makes EasyStorage prompt again instead of carrying on without a device.
            player_save_device.DeviceSelectorCanceled +=
                (s, e) => { e.Response = SaveDeviceEventResponse.Force; };
            player_save_device.DeviceDisconnected +=
                (s, e) => { e.Response = SaveDeviceEventResponse.Force; };
            player_save_device.PromptForDevice();

            // The completion handler is attached after PromptForDevice and does nothing when it is
            // raised.
            saveDevice.SaveCompleted += new SaveCompletedEventHandler(saveDevice_SaveCompleted);

            mInitialized = true;
        }
        //---------------------------------------------------
        /// <summary>
        /// Clear/Initialize member variables.
        /// </summary>
        public void Reset()
        {
            // Only clears the initialized flag, so the next InitializeEasyStorage will not try to
            // remove the previously added component.
            mInitialized = false;
        }

        public void Update(GameTime game_time)
        {
        }

        public void LoadContent()
        {
        }

        public void UnloadContent() {}


        public bool IsSaveDeviceReady()
        {
            if (saveDevice != null)
            {
                return saveDevice.IsReady;
            }
            return false;
        }

        public bool IsStorageDeviceDisconnected()
        {
            if (saveDevice != null)
            {
                return saveDevice.IsStorageDeviceDisconnected();
            }
            return false;
        }

        public void SetStorageDeviceDisconnectedState(bool state)
        {
            if (saveDevice != null)
            {
                saveDevice.SetStorageDeviceDisconnectedState(state);
            }
        }

        void saveDevice_SaveCompleted(object sender, FileActionCompletedEventArgs args)
        {
            
        }

        /// <summary>
        /// Unlike the queries above, this does not check for null, so it needs
        /// InitializeEasyStorage to have run first.
        /// </summary>
        public bool IsBusy()
        {
            return saveDevice.IsBusy;
        }

        /// <summary>
        /// Scores are saved only for a player signed in to Live with a connected, ready device. The
        /// write is queued through SaveAsync, and the method returns without reporting the outcome.
        /// </summary>
        public void SaveScore()
        {
            if (!AskMyAvatarGame.IsUserSignedInToLive())
            {
                return;
            }

            if (IsStorageDeviceDisconnected())
            {
                return;
            }

            bool success = false;
            if (IsSaveDeviceReady())
            {
                saveDevice.SaveAsync(
                    SAVE_FOLDER_NAME, 
                    SAVE_FILE_NAME_FOR_SCORES,
                    stream =>
                    {
                        try
                        {
                            // Score file layout: the generation int, the game int, then whatever
                            // the scoreboards write.
                            using (BinaryWriter writer = new BinaryWriter(stream))
                            {
                                writer.Write((int)AskMyAvatarGame.ECurrentGenerationType.FIRST); // Unimplemented Generation 0
                                writer.Write((int)AskMyAvatarGame.eGames.ORIGINAL);
                                AskMyAvatarGame.GetScoreboards().SaveScores(writer);
                                success = true;
                            }
                        }
                        catch
                        {
                            success = false;
                        }
                    }
                );
			}		
        }
		
        /// <summary>
        /// Returns false only when the storage device is disconnected. In every other case,
        /// including a missing or unreadable file or an unready device, scores end up either loaded
        /// or freshly created, and true is returned.
        /// </summary>
        public bool LoadScores()
        {         
            if (IsStorageDeviceDisconnected())
            {
			    // While disconnected, default scores are still created when GetScores returns
			    // null, and the method reports false.
			    if (AskMyAvatarGame.GetScores() == null)
			    {
				    AskMyAvatarGame.GetScoreboards().CreateScores();
			    }

                return false;
            }
				
		    bool success = false;	
            // The load runs only when the device is ready and the file exists; otherwise success
            // stays false and the fallback below creates scores.
            if (IsSaveDeviceReady() && saveDevice.FileExists(SAVE_FOLDER_NAME, SAVE_FILE_NAME_FOR_SCORES))
            {       
                saveDevice.Load(
                    SAVE_FOLDER_NAME, 
                    SAVE_FILE_NAME_FOR_SCORES,
                    stream =>
                    {
                        try
                        {
                            using (BinaryReader reader = new BinaryReader(stream))
                            {
                                // Both header ints are passed on to CreateScores together with the
                                // reader, which continues from the first byte after the header.
                                int save_version = reader.ReadInt32();
                                int save_generation = reader.ReadInt32();
                                AskMyAvatarGame.GetScoreboards().CreateScores(reader, save_version, save_generation);
                                success = true;
                            }
                        }
                        catch
                        {
                            success = false;
                        }
                    }
                );
            }

		    // Any failed or skipped load falls back to a fresh set of scores, so by this point
		    // scores have been created either way.
		    if (success == false)
		    {
			    AskMyAvatarGame.GetScoreboards().CreateScores();
			    success = true;
		    }			
		
		    return success;
        }

        /// <summary>
        /// Deletes the score file, recreates default scores and saves them straight back. The file
        /// then exists again with fresh contents, provided SaveScore's sign-in and device checks
        /// pass.
        /// </summary>
        public void DEBUG_DeleteScoreFile()
        {
            if (IsSaveDeviceReady())
            {
                saveDevice.Delete(SAVE_FOLDER_NAME, SAVE_FILE_NAME_FOR_SCORES);
                AskMyAvatarGame.GetScoreboards().CreateScores();
                SaveScore();
            }
        }

        /// <summary>
        /// True only when the main save file exists and its two header ints can be read; the rest
        /// of the file is not examined.
        /// </summary>
        public bool DoesSaveGameExist()
        {
            
            if (IsStorageDeviceDisconnected())
            {
                return false;
            }

            bool success = false;
            if (IsSaveDeviceReady())
            {
                try
                {
                    if (saveDevice.FileExists(SAVE_FOLDER_NAME, SAVE_FILE_NAME_FOR_MAIN_GAME))
                    {
                        saveDevice.Load(
                            SAVE_FOLDER_NAME,
                            SAVE_FILE_NAME_FOR_MAIN_GAME,
                            stream =>
                            {
                                try
                                {
                                    using (BinaryReader reader = new BinaryReader(stream))
                                    {
                                        int save_version = reader.ReadInt32();
                                        int save_game_id = reader.ReadInt32();
                                        success = true;
                                    }
                                }
                                catch
                                {
                                    success = false;
                                }
                            }
                        );
                    }
                }
                catch
                {
                    success = false;
                }
            }
            else
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Writes the main save through the synchronous Save call: the generation int, the game
        /// int, the current environment int, then the game's own Serialize output, given a writer
        /// and no reader. Returns false for a disconnected or unready device.
        /// </summary>
        public bool SaveGame(GameTime game_time)
        {		
            if (IsStorageDeviceDisconnected())
            {
                return false;
            }

            bool success = false;
            try
            {
                if (IsSaveDeviceReady())
                {
                    saveDevice.Save(
                        SAVE_FOLDER_NAME,
                        SAVE_FILE_NAME_FOR_MAIN_GAME,
                        stream =>
                        {
                            using (BinaryWriter writer = new BinaryWriter(stream))
                            {
                                writer.Write((int)AskMyAvatarGame.ECurrentGenerationType.FIRST); // Unimplemented Generation 0
                                writer.Write((int)AskMyAvatarGame.eGames.ORIGINAL);
                                writer.Write((int)AskMyAvatarGame.mEnvironmentManager.GetCurrentEnvironment());
                                AskMyAvatarGame.Serialize(game_time, null, writer);
                                success = true;
                            }
                        }
                    );
                }
                else
                {
                   success = false;
                }
            }
            catch
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Reverses SaveGame: reads the header, then the environment, then hands the reader to
        /// Serialize with a null writer so it consumes the rest in SaveGame's order. Returns false
        /// for a disconnected or unready device, a missing file, or any read error.
        /// </summary>
        public bool LoadGame(GameTime game_time)
        {
            if (IsStorageDeviceDisconnected())
            {
                return false;
            }

            bool success = false;
            if (IsSaveDeviceReady())
            {
                try
                {
                    if (saveDevice.FileExists(SAVE_FOLDER_NAME, SAVE_FILE_NAME_FOR_MAIN_GAME))
                    {
                        saveDevice.Load(
                            SAVE_FOLDER_NAME, 
                            SAVE_FILE_NAME_FOR_MAIN_GAME,
                            stream =>
                            {
                                try
                                {
                                    using (BinaryReader reader = new BinaryReader(stream))
                                    {
                                        int load_version = reader.ReadInt32();
                                        int load_game_id = reader.ReadInt32();

                                        // With either recognised header pair, or any other header,
                                        // the environment int is read next; it has to be taken off
                                        // the stream before Serialize reads the remainder.
                                        if ((load_version == (int)AskMyAvatarGame.ECurrentGenerationType.FIRST && load_game_id == (int)AskMyAvatarGame.eGames.ORIGINAL) ||
                                            (load_version == (int)AskMyAvatarGame.ECurrentGenerationType.FIRST && load_game_id == (int)AskMyAvatarGame.eGames.ORIGINAL_TO_VERY_ROUGH))
                                        {
                                            AskMyAvatarGame.mEnvironmentManager.SetCurrentEnvironment((EnvironmentManager.eEnvironments)reader.ReadInt32());
                                        }
                                        else
                                        {
                                            EnvironmentManager.eEnvironments loaded_environment = (EnvironmentManager.eEnvironments)reader.ReadInt32();

                                            AskMyAvatarGame.mEnvironmentManager.SetCurrentEnvironment(loaded_environment);
                                        }
                                        AskMyAvatarGame.Serialize(game_time, reader, null);
                                        success = true;
                                    }
                                }
                                catch
                                {
                                    success = false;
                                }
                            }
                        );
                    }
                }
                catch
                {
                    success = false;
                }
            }
            else
            {
                success = false;
            }

            return success;
        }
		
        /// <summary>
        /// Reads only as far as the environment int. ENVIRONMENT_INVALID is returned for a
        /// disconnected or unready device, a missing save file, or a read error.
        /// </summary>
        public EnvironmentManager.eEnvironments LoadGamesCurrentEnviornment(GameTime game_time)
        {
            if (IsStorageDeviceDisconnected())
            {
                return EnvironmentManager.eEnvironments.ENVIRONMENT_INVALID;
            }

            EnvironmentManager.eEnvironments current_enviornment = EnvironmentManager.eEnvironments.ENVIRONMENT_INVALID;
            if (IsSaveDeviceReady())
            {
                try
                {
                    if (saveDevice.FileExists(SAVE_FOLDER_NAME, SAVE_FILE_NAME_FOR_MAIN_GAME))
                    {
                        saveDevice.Load(
                            SAVE_FOLDER_NAME, 
                            SAVE_FILE_NAME_FOR_MAIN_GAME,
                            stream =>
                            {
                                try
                                {
                                    using (BinaryReader reader = new BinaryReader(stream))
                                    {
                                        int load_version = reader.ReadInt32();
                                        int load_game_id = reader.ReadInt32();

                                        if ((load_version == (int)AskMyAvatarGame.ECurrentGenerationType.FIRST && load_game_id == (int)AskMyAvatarGame.eGames.ORIGINAL) ||
                                            (load_version == (int)AskMyAvatarGame.ECurrentGenerationType.FIRST && load_game_id == (int)AskMyAvatarGame.eGames.ORIGINAL_TO_VERY_ROUGH))
                                        {
                                            current_enviornment = (EnvironmentManager.eEnvironments)reader.ReadInt32();
                                        }
                                        else
                                        {
                                            current_enviornment = (EnvironmentManager.eEnvironments)reader.ReadInt32();
                                        }
                                    }
                                }
                                catch
                                {
                                    current_enviornment = EnvironmentManager.eEnvironments.ENVIRONMENT_INVALID;
                                }
                            });
                    }
                }
                catch
                {
                    current_enviornment = EnvironmentManager.eEnvironments.ENVIRONMENT_INVALID;
                }
            }
            else
            {
                current_enviornment = EnvironmentManager.eEnvironments.ENVIRONMENT_INVALID;
            }
            return current_enviornment;
        }

        /// <summary>
        /// True means the asynchronous delete was started on a ready device, not that the file is
        /// already gone; a disconnected or unready device, or a throw, gives false.
        /// </summary>
        public bool DeleteGame()
        {
            bool delete_succeeded = false;

            if (IsStorageDeviceDisconnected())
            {
                return delete_succeeded;
            }

            try
            {
                if (IsSaveDeviceReady())
                {
                    saveDevice.DeleteAsync(SAVE_FOLDER_NAME, SAVE_FILE_NAME_FOR_MAIN_GAME, null); 
                    delete_succeeded = true;
                }
            }
            catch
            {
            }

            return delete_succeeded;
        }

        /// <summary>
        /// Queues the options file as plain text, one value per line: generation, game, gamer tag,
        /// music volume, effects volume, own-music flag, invert-X flag, vibration flag, and finally
        /// the trial marker.
        /// </summary>
        public void SaveGameOptions()
        {
            bool is_logged_in = AskMyAvatarGame.IsUserSignedInToLive();

            if (IsStorageDeviceDisconnected())
            {
                return;
            }
            try
            {
                if (IsSaveDeviceReady())
                {
                    saveDevice.SaveAsync(
                        SAVE_FOLDER_NAME, 
                        SAVE_FILE_NAME_FOR_OPTIONS,
                        stream =>
                        {
                            using (StreamWriter writer = new StreamWriter(stream))
                            {
                                writer.WriteLine((int)AskMyAvatarGame.ECurrentGenerationType.FIRST); // Unimplemented Generation 0
                                writer.WriteLine((int)AskMyAvatarGame.eGames.ORIGINAL);
                                writer.WriteLine(AskMyAvatarGame.GetSignedInGamerTag());
                                writer.WriteLine(AskMyAvatarGame.GetUserPreferences_MusicVolume());
                                writer.WriteLine(AskMyAvatarGame.GetUserPreferences_EffectsVolume());
                                writer.WriteLine(AskMyAvatarGame.GetUserPreferences_PlayUsersMusic());
                                writer.WriteLine(AskMyAvatarGame.GetUserPreferences_InvertXAxis());
                                writer.WriteLine(AskMyAvatarGame.GetUserPreferences_ControllerVibration());

                                if (AskMyAvatarGame.IsTrialMode())
                                {
                                    writer.WriteLine(OPTIONS_FILE__GAME_IS_IN_TRIAL_MODE);
                                }
                                else 
                                {
                                    writer.WriteLine(OPTIONS_FILE__GAME_IS_NOT_IN_TRIAL_MODE);
                                }
                            }
                        }
                    );
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Returns STORAGE_DEVICE_NOT_CONNECTED for a disconnected or unready device and
        /// FAIL_LOADING if any line fails to parse or the load throws. Returns GAMERTAG_CHANGED
        /// when the stored tag differs from the signed-in one. Otherwise returns SUCCESS, including
        /// when no options file exists.
        /// </summary>
        public eLoadGameResults LoadGameOptions()
        {
            eLoadGameResults load_game_results = eLoadGameResults.LOAD_GAME_RESULT__SUCCESS;

            if (IsStorageDeviceDisconnected())
            {
                return eLoadGameResults.LOAD_GAME_RESULT__STORAGE_DEVICE_NOT_CONNECTED;
            }

            if (IsSaveDeviceReady())
            {
                try
                {
                    if (saveDevice.FileExists(SAVE_FOLDER_NAME, SAVE_FILE_NAME_FOR_OPTIONS))
                    {
                        saveDevice.Load(
                            SAVE_FOLDER_NAME, 
                            SAVE_FILE_NAME_FOR_OPTIONS,
                            stream =>
                            {
                                try
                                {
                                    using (StreamReader reader = new StreamReader(stream))
                                    {
                                        int load_version = int.Parse(reader.ReadLine());
                                        int load_generation = int.Parse(reader.ReadLine());
                                        
                                        string gamer_tag = reader.ReadLine();
                                        // An empty stored tag skips the comparison. A differing
                                        // tag changes only the reported result; the preferences
                                        // below are still applied.
                                        if (gamer_tag != "" && gamer_tag != AskMyAvatarGame.GetSignedInGamerTag())
                                        {
                                            load_game_results = eLoadGameResults.LOAD_GAME_RESULT__GAMERTAG_CHANGED;
                                        }
                                        // Preferences set before a later parse failure stay
                                        // applied even though FAIL_LOADING is returned.
                                        AskMyAvatarGame.SetUserPreferences_MusicVolume(float.Parse(reader.ReadLine()));
                                        AskMyAvatarGame.SetUserPreferences_EffectsVolume(float.Parse(reader.ReadLine()));
                                        AskMyAvatarGame.SetUserPreferences_PlayUsersMusic(bool.Parse(reader.ReadLine()));

                                        // The invert-X and vibration lines are read only for the
                                        // two recognised header pairs.
                                        if (((load_version == (int)AskMyAvatarGame.ECurrentGenerationType.FIRST && load_generation == (int)AskMyAvatarGame.eGames.ORIGINAL) || 
                                              (load_version == (int)AskMyAvatarGame.ECurrentGenerationType.FIRST && load_generation == (int)AskMyAvatarGame.eGames.ORIGINAL_TO_VERY_ROUGH)))
                                        {
                                            AskMyAvatarGame.SetUserPreferences_InvertXAxis(bool.Parse(reader.ReadLine()));
                                            AskMyAvatarGame.SetUserPreferences_ControllerVibration(bool.Parse(reader.ReadLine()));
                                        }
                                        // The trial marker line is parsed, so a non-numeric line
                                        // fails the load, but its value is not used.
                                        int trial_game_length = int.Parse(reader.ReadLine());

                                        // Keeps GAMERTAG_CHANGED instead of overwriting it with
                                        // SUCCESS.
                                        if (load_game_results != eLoadGameResults.LOAD_GAME_RESULT__GAMERTAG_CHANGED)
                                        {
                                            load_game_results = eLoadGameResults.LOAD_GAME_RESULT__SUCCESS;
                                        }
                                    }
                                }
                                catch
                                {
                                    load_game_results = eLoadGameResults.LOAD_GAME_RESULT__FAIL_LOADING;
                                }
                            }
                        );
                    }
                }
                catch
                {
                    load_game_results = eLoadGameResults.LOAD_GAME_RESULT__FAIL_LOADING;
                }
            }
            else
            {
                load_game_results = eLoadGameResults.LOAD_GAME_RESULT__STORAGE_DEVICE_NOT_CONNECTED;
            }

            return load_game_results;
        }
        
        public IAsyncSaveDevice GetSaveDevice()
        {
            return saveDevice;
        }
        
        /// <summary>
        /// Only when the device is ready, copies the back buffer into a texture and queues it as a
        /// JPEG under the given file name in the save folder. For example, a 1280x720 back buffer
        /// needs an array of 921,600 ints.
        /// </summary>
        public void TakeScreenShot(string filename)
        {
            int[] bits;
            if (IsSaveDeviceReady())
            {
                int width = AskMyAvatarGame.GraphicsDevice.PresentationParameters.BackBufferWidth;
                int height = AskMyAvatarGame.GraphicsDevice.PresentationParameters.BackBufferHeight;

                // get all pixels of backbuffer
                bits = new int[width * height];
                // Fills the array with one int per back-buffer pixel, which SetData then copies
                // into a texture of the same width, height and format.
                AskMyAvatarGame.GraphicsDevice.GetBackBufferData(bits);

                // make new texture & copy backbuffer colors
                Texture2D texture = new
                    Texture2D(AskMyAvatarGame.GraphicsDevice, width, height, false, AskMyAvatarGame.GraphicsDevice.PresentationParameters.BackBufferFormat);
                texture.SetData(bits);

                
                saveDevice.SaveAsync(SAVE_FOLDER_NAME, filename ,
                                         stream =>
                                         {
                                             using (BinaryWriter writer = new BinaryWriter(stream))
                                             {
                                                 texture.SaveAsJpeg(stream, width, height);
                                             }
                                         });


            }
        }
    }
}
