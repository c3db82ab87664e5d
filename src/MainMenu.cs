/*
 * Runs the front-end menu: it holds the main, options and audio option label tables, tracks which
 * panel is active and where the cursor sits, reads pad and keyboard input each frame, and draws
 * the press-start prompt, pulsing selector, logos and scoreboard header. Initialize must run
 * first, because it builds the label arrays, sets the buy-game index and creates the Scoreboards
 * object that LoadContent, Update and the draw calls use. Update dispatches on mState. On the main
 * panel it waits for a first button press, then moves the cursor and acts on Enter or A. On the
 * scoreboard panel it hands control to Scoreboards until that returns false, then rebuilds the
 * full menu. The game calls the Reset helpers to enter each screen, and they share Reset for the
 * cursor, selector alpha, camera FOV and input flush.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;
using SynapseGaming.LightingSystem.Effects;

namespace AskMyAvatar
{
    /// <summary>
    /// Implements IAudioEmitter through the Position, Forward, Up and Velocity properties below;
    /// Velocity can be set only from this class or subclasses.
    /// </summary>
    public class MainMenu : IAudioEmitter
    {
        /// <summary>
        /// Panel states held in mState; Update and DrawText switch on it. Count is a sentinel after
        /// the real values.
        /// </summary>
        public enum Actions
        {
            MENU_MAIN_PANEL,
            MENU_OPTIONS_PANEL,
            MENU_SUBMENU_SCOREBOARDS,

            Count
        }

        /// <summary>
        /// These values are used as indices into mMainMenuStrings: START_GAME is 0, the resume
        /// entry that ResetToFullMenu blanks, and HIGHSCORES is 1, which the Enter handler compares
        /// against and the scoreboard header reads.
        /// </summary>
        public enum DisplayedMenuOptions
        {
            MENU_SUBMENU_START_GAME,
            MENU_SUBMENU_HIGHSCORES,
            MENU_SUBMENU_EXIT,
            MENU_SUBMENU_BUY_GAME,

            Count
        }

        /// <summary>
        /// Signed step for the selector alpha pulse; UpdateFESelectorTransparency flips its sign at
        /// each bound, so it alternates between +8 and -8.
        /// </summary>
        float mFE_SELECTOR_TRANSPARENCY_SPEED = 8;
        /// <summary>
        /// Kept within 60..180 and cast to a byte for both the selector and the press-start text,
        /// so the range always fits.
        /// </summary>
        public float mFESelectorTransparency = MAX_FE_SELECTOR_TRANSPARENCY;
        const int MAX_MENU_LINES = 12;
        const float MIN_FE_SELECTOR_TRANSPARENCY = 60;
        const float MAX_FE_SELECTOR_TRANSPARENCY = 180;
        bool mFirstTimeIn = true;
        /// <summary>
        /// Stays -1 until Initialize sets it to 6; ResetToPressStartScreen, Update and the Enter
        /// handler index or compare with it, so Initialize must come first.
        /// </summary>
        private int mBuyGameMenuOptionIndex = -1;
        private int mMilestonesMenuOptionIndex = -1;
        /// <summary>
        /// Pixel offset recomputed from a base of 45 by SetVarsBasedOnResolution.
        /// </summary>
        private int FE_SELECTOR_X_OFFSET = 45;

        const string BUY_GAME_STRING = "BUY GAME";
        const string RESUME_GAME_STRING = "RESUME GAME";
        const float PRESS_START_MESSAGE_POS_Y = 0.9f;

        const float MAIN_MENU_HEADER_TEXT_X = 0.052f;
        const float MAIN_MENU_HEADER_TEXT_Y = 0.415f;

        const float COMPANY_LOGO_START_POSITION_X = 0.87f;
        const float COMPANY_LOGO_START_POSITION_Y = 0.7f;

        AskMyAvatarGame askmyavatar_game;
        Vector3 position, forward, up, velocity;
        /// <summary>
        /// Captured in Initialize from IsTrialMode.
        /// </summary>
        bool mPreviousTrialModeState = true;

        #region Accessors...
        public AskMyAvatarGame AskMyAvatarGame { get { return askmyavatar_game; } set { askmyavatar_game = value; } }
        public Vector3 Position { get { return position; } set { position = value; } }
        public Vector3 Forward { get { return forward; } set { forward = value; } }
        public Vector3 Up { get { return up; } set { up = value; } }
        public Vector3 Velocity { get { return velocity; } protected set { velocity = value; } }
        #endregion

        #region main member variables...
        public Actions mState;
        string[] mMainMenuStrings;
        /// <summary>
        /// Cursor row on the main panel, clamped by the up and down handlers to
        /// 0..mTotalNumLines_FullMenu-1; with seven entries that is 0..6.
        /// </summary>
        public int mCurrentFullMenuLineSelected;
        int mTotalNumLines_FullMenu;
        string[] mOptionsMenuStrings;
        public int mCurrentOptionsMenuLineSelected;
        int mTotalNumLines_OptionsMenu;
        string[] mAudioOptionsMenuStrings;
        public int mCurrentAudioOptionsMenuLineSelected;
        public int mTotalNumLines_AudioOptionsMenu;
        /// <summary>
        /// Screen fractions for the scoreboard header; at 1280x720 they give (384, 192).
        /// </summary>
        float SCOREBOARD_MENU_TEXT_HEADER_X = 0.3f;
        float SCOREBOARD_MENU_TEXT_HEADER_Y = 0.267f;
        #endregion

        #region Textures...
        Texture2D mGameLogo;
        Texture2D mFirebaseLogo;
        Texture2D mFE_Selector;
        #endregion

        /// <summary>
        /// False until the first button on a clean menu; while it is false, input only waits for
        /// that press and DrawText shows the pulsing prompt.
        /// </summary>
        bool mInitialButtonPressedOnCleanMenu;

        //creates a pointer to another class
        public Scoreboards mScoreboards;

        /// <summary>
        /// Builds the label tables, captures trial state, creates the scoreboards and ends on the
        /// press-start state. The game reference is stored first because every later step, from
        /// SetVarsBasedOnResolution on, calls into it.
        /// </summary>
        public void Initialize(AskMyAvatarGame askmyavatar,
                               SceneInterface sceneinterface,
                               Matrix worldmatrix)
        {
            AskMyAvatarGame = askmyavatar;

            SetVarsBasedOnResolution();

            mPreviousTrialModeState = AskMyAvatarGame.IsTrialMode();

            #region full menu strings...
            // Entry order defines the indices the Enter handler tests: 0 resume, 1 scoreboard, 2
            // highscores, 3 options, 4 credits, 5 exit, 6 buy game, giving seven lines.
            mTotalNumLines_FullMenu = 0;
            mMainMenuStrings = new string[MAX_MENU_LINES];
            int io = 0;
            mMainMenuStrings[io] = RESUME_GAME_STRING; ++io;
            mMainMenuStrings[io] = "SCOREBOARD"; ++io;
            mMainMenuStrings[io] = "HIGHSCORES"; ++io;
            mMainMenuStrings[io] = "OPTIONS"; ++io;
            mMainMenuStrings[io] = "CREDITS"; ++io;
            mMainMenuStrings[io] = "EXIT"; ++io;
            mMainMenuStrings[io] = BUY_GAME_STRING; ++io;
            mTotalNumLines_FullMenu = io;

            // io is 7 after the last increment, so the buy entry is index 6.
            mBuyGameMenuOptionIndex = io - 1;

            // A full-version game blanks the buy label; Update repeats this every frame, so a
            // purchase made later also hides it.
            if (!AskMyAvatarGame.IsTrialMode())
                mMainMenuStrings[mBuyGameMenuOptionIndex] = "";

            #endregion

            #region options menu strings...
            mTotalNumLines_OptionsMenu = 0;
            mOptionsMenuStrings = new string[MAX_MENU_LINES];

            int iy = 0;
            mOptionsMenuStrings[iy] = "AUDIO OPTIONS"; ++iy;
            // The extra increment leaves entry 1 null, so AUDIO OPTIONS is 0 and PROMO CODES is 2.
            ++iy;
            mOptionsMenuStrings[iy] = "PROMO CODES"; ++iy;
            mOptionsMenuStrings[iy] = "OTHER GAMES"; ++iy;
            mOptionsMenuStrings[iy] = "INVERT X AXIS"; ++iy;
            mOptionsMenuStrings[iy] = "VIBRATION"; ++iy;
            #endregion

            #region audio options menu strings...
            mTotalNumLines_AudioOptionsMenu = 0;
            mAudioOptionsMenuStrings = new string[MAX_MENU_LINES];

            int ix = 0;
            mAudioOptionsMenuStrings[ix] = "MUSIC"; ++ix;
            mAudioOptionsMenuStrings[ix] = "SOUND"; ++ix;
            mAudioOptionsMenuStrings[ix] = "JUKEBOX PLAYS YOUR MUSIC!"; ++ix;
            #endregion

            // Scoreboards is created here, so LoadContent, VideoResolutionChanged, UnloadContent
            // and the scoreboard panel all require Initialize to have run.
            mScoreboards = new Scoreboards();
            mScoreboards.Initialize(AskMyAvatarGame);

            // Needs mMainMenuStrings and mBuyGameMenuOptionIndex from above, since it rewrites the
            // buy entry.
            ResetToPressStartScreen();
        }

        /// <summary>
        /// Leaves FE_SELECTOR_X_OFFSET equal to the scaled value, that is, base 45 plus the
        /// difference. If the game maps 45 to 60, diff is 15 and the offset becomes 60. Resetting
        /// to 45 first keeps repeated calls after resolution changes from compounding.
        /// </summary>
        void SetVarsBasedOnResolution()
        {
            FE_SELECTOR_X_OFFSET = 45;
            int new_x_pos = (int)AskMyAvatarGame.CalculateVerticalScreenPositionBasedOnResolution(FE_SELECTOR_X_OFFSET);
            int diff = new_x_pos - FE_SELECTOR_X_OFFSET;
            FE_SELECTOR_X_OFFSET += diff;
        }

        /// <summary>
        /// Restores the BUY GAME label, which Update blanks again on the next frame when the game
        /// is not in trial mode. It also clears the first-press flag, so the prompt shows and input
        /// waits for a button.
        /// </summary>
        public void ResetToPressStartScreen()
        {
            Reset();
            mMainMenuStrings[mBuyGameMenuOptionIndex] = BUY_GAME_STRING;
            mFirstTimeIn = true;

            mInitialButtonPressedOnCleanMenu = false;
        }

        /// <summary>
        /// Enters the main panel and restores menu-level game settings: view distance, music and
        /// effect volumes, undimmed screen and sleep timing. It starts the sync manager only when
        /// it is not already enabled and the player may connect to servers.
        /// </summary>
        public void ResetToFullMenu()
        {
            Reset();
            mState = Actions.MENU_MAIN_PANEL;

            AskMyAvatarGame.ResetVisibleDistance();

            AskMyAvatarGame.ResetUserPreferences_MusicVolume();
            AskMyAvatarGame.ResetUserPreferences_EffectsVolume();
            AskMyAvatarGame.DisableDimScreen();

            if (!AskMyAvatarGame.IsSyncManagerEnabled() && AskMyAvatarGame.mOnlineManager.IsPlayerAllowedToConnectToServers())
                AskMyAvatarGame.InitiateSyncManagerToStart();

            mStartingNewGameOverAnotherGame = false;

            AskMyAvatarGame.SetSleepDurationTime_ForMenus();

            // Blanking entry 0 hides the resume line; the Enter handler detects this empty string
            // and shifts the cursor by one, so the remaining rows still map to their indices.
            mMainMenuStrings[(int)DisplayedMenuOptions.MENU_SUBMENU_START_GAME] = "";

            AskMyAvatarGame.SetRichPresence((GamerPresenceMode)46);
        }

        /// <summary>
        /// Only switches the panel state; the cursor and selector alpha are left as they were.
        /// </summary>
        public void ResetToOptionsMenu()
        {
            mState = Actions.MENU_OPTIONS_PANEL;
        }

        /// <summary>
        /// Shared by the reset entry points: it puts the cursor back on row 0, sets the selector
        /// alpha to its maximum, resets the camera FOV and flushes input, so the press that
        /// triggered the transition is not read again by the new screen.
        /// </summary>
        void Reset()
        {
            mMilestonesMenuOptionIndex = 3;

            bool is_trial_mode = AskMyAvatarGame.IsTrialMode();

            mCurrentFullMenuLineSelected = 0;
            mFESelectorTransparency = MAX_FE_SELECTOR_TRANSPARENCY;

            AskMyAvatarGame.ResetCameraFOV();

            AskMyAvatarGame.FlushKeyboardAndController();
        }

        public void LoadContent()
        {
            LoadTexturesBasedOnResolution();

            mScoreboards.LoadContent();
        }

        /// <summary>
        /// Loads the logo and selector textures, then re-derives the selector offset, since this
        /// also runs on resolution changes.
        /// </summary>
        void LoadTexturesBasedOnResolution()
        {
            #region high res assets...
            AskMyAvatarGame.JustLoadObjectProperly(ref mGameLogo, @"Textures/GameLogo");
            AskMyAvatarGame.JustLoadObjectProperly(ref mFE_Selector, @"Textures/PauseMenu/MenuSelector");
            #endregion

            SetVarsBasedOnResolution();
        }

        /// <summary>
        /// Reloads this menu's textures and forwards the change to the scoreboards; the flag
        /// argument is not read here.
        /// </summary>
        public void VideoResolutionChanged(bool is_swapping_hi_low_res_textures)
        {
            LoadTexturesBasedOnResolution();

            mScoreboards.VideoResolutionChanged();
        }

        /// <summary>
        /// Each texture is disposed only if present and then nulled, so a second call skips it;
        /// mScoreboards must exist, so Initialize has to have run.
        /// </summary>
        public void UnloadContent()
        {
            #region game logo...
            if (mGameLogo != null)
            {
                mGameLogo.Dispose();

                // set the reference to null. the resource has not yet been reclaimed, but at this point no code should
                // be trying to use it anymore.
                mGameLogo = null;
            }
            #endregion

            if (mFE_Selector != null)
            {
                mFE_Selector.Dispose();
                mFE_Selector = null;
            }

            mScoreboards.UnloadContent();
        }

        public void ResetBeforeEnviornmentChange()
        {
        }

        public void ReloadAfterEnviornmentChange()
        {
        }

        /// <summary>
        /// Does nothing while the game window is inactive. Otherwise it applies trial-state label
        /// changes, then runs the active panel: the scoreboard panel polls Scoreboards.Update, the
        /// main panel reads input, and the options panel does nothing here.
        /// </summary>
        public void Update(GameTime game_time)
        {
            if (!AskMyAvatarGame.IsActive)
                return;

            if (mFirstTimeIn)
            {
                mFirstTimeIn = false;
            }

            Update_HasGameJustBeenBought();
            // Runs every frame, so the buy line disappears as soon as the game is no longer in
            // trial mode.
            if (!AskMyAvatarGame.IsTrialMode())
                mMainMenuStrings[mBuyGameMenuOptionIndex] = "";

            switch (mState)
            {
                case Actions.MENU_SUBMENU_SCOREBOARDS:
                    {
                        bool keep_scoreboard_open = mScoreboards.Update(game_time);
                        // When Scoreboards.Update returns false the panel closes, and
                        // ResetToFullMenu moves back to the main panel.
                        if (!keep_scoreboard_open)
                        {
                            ResetToFullMenu();
                            mCurrentFullMenuLineSelected = (int)DisplayedMenuOptions.MENU_SUBMENU_HIGHSCORES + 1;

                            // make sure High scores are selected instead of milestones
                            if (mMainMenuStrings[(int)DisplayedMenuOptions.MENU_SUBMENU_START_GAME] == "")
                            {
                                mCurrentFullMenuLineSelected = (int)DisplayedMenuOptions.MENU_SUBMENU_HIGHSCORES;
                            }
                        }
                    }
                    break;

                case Actions.MENU_MAIN_PANEL:
                    ProcessInput_MainMenuPanel(game_time);
                    break;
                case Actions.MENU_OPTIONS_PANEL:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Ping-pongs the selector alpha between 60 and 180. If the step from GetFrameBasedTimer is
        /// 8, then 176 becomes 184, which clamps to 180 and turns the speed to -8, so later frames
        /// fade down until 60 flips it back. While a confirmation or message dialog is open, the
        /// alpha is pinned at 60 and the direction is left unchanged.
        /// </summary>
        public void UpdateFESelectorTransparency(GameTime game_time)
        {
            if (AskMyAvatarGame.IsConfirmationDialogEnabled()
                || AskMyAvatarGame.IsMessageDialogEnabled())
            {
                mFESelectorTransparency = MIN_FE_SELECTOR_TRANSPARENCY;
                return;
            }

            mFESelectorTransparency += AskMyAvatarGame.GetFrameBasedTimer(game_time, mFE_SELECTOR_TRANSPARENCY_SPEED);
            if (mFESelectorTransparency > MAX_FE_SELECTOR_TRANSPARENCY)
            {
                mFESelectorTransparency = MAX_FE_SELECTOR_TRANSPARENCY;
                mFE_SELECTOR_TRANSPARENCY_SPEED = -mFE_SELECTOR_TRANSPARENCY_SPEED;
            }
            else if (mFESelectorTransparency < MIN_FE_SELECTOR_TRANSPARENCY)
            {
                mFESelectorTransparency = MIN_FE_SELECTOR_TRANSPARENCY;
                mFE_SELECTOR_TRANSPARENCY_SPEED = -mFE_SELECTOR_TRANSPARENCY_SPEED;
            }
        }

        public void Game_StartNew(GameTime game_time)
        {
            Game_StartNewOrResume(game_time);
        }

        public void Game_Resume(GameTime game_time)
        {
            Game_StartNewOrResume(game_time);
        }

        /// <summary>
        /// Starting and resuming share this path; both return to the main panel with the cursor on
        /// row 0.
        /// </summary>
        public void Game_StartNewOrResume(GameTime game_time)
        {
            mState = Actions.MENU_MAIN_PANEL;
            mCurrentFullMenuLineSelected = 0;
        }

        /// <summary>
        /// After a game ends, the full menu is rebuilt, the cursor is set to row 0 and mFirstTimeIn
        /// is raised again.
        /// </summary>
        public void Game_End(GameTime game_time)
        {
            ResetToFullMenu();

            mCurrentFullMenuLineSelected = (int)DisplayedMenuOptions.MENU_SUBMENU_START_GAME;
            mFirstTimeIn = true;
        }

        /// <summary>
        /// Ignores input while fading, in the free camera, under a dialog or before avatars load.
        /// The first press on a clean menu is consumed only to dismiss the prompt. After that, back
        /// returns to the press-start screen, up and down move within the seven rows, and Enter or
        /// A acts on the selected entry.
        /// </summary>
        private void ProcessInput_MainMenuPanel(GameTime game_time)
        {
            if (AskMyAvatarGame.IsFadingToBlack()
                || AskMyAvatarGame.IsDebugMenu_FreeCam()
                || AskMyAvatarGame.IsMessageDialogEnabled()
                || AskMyAvatarGame.IsConfirmationDialogEnabled())
            {
                return;
            }

            if (!AskMyAvatarGame.mAvatarManager.mAvatarLoader.mAvatarsHaveBeenLoaded)
                return;

            if (!mInitialButtonPressedOnCleanMenu)
            {
                bool is_music_playing = false;
                if (AskMyAvatarGame.IsUsersInputRequest_ANY_BUTTON() || is_music_playing)
                {
                    AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_OptionSelection, AskMyAvatarGame.GetAudioCameraObject());
                    mInitialButtonPressedOnCleanMenu = true;

                    // Flushing after the press keeps the same button from also counting as a menu
                    // action on the next frame.
                    AskMyAvatarGame.FlushKeyboardAndController();
                }

                return;
            }

            #region reset
            // check for 'back' cancel
            if (AskMyAvatarGame.KeyWasJustPressed(AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Back.mKey)
                || AskMyAvatarGame.ButtonWasJustPressed(AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Back.mButton))
            {
                // Back does nothing while the fade system is running.
                if (AskMyAvatarGame.IsFadeToBlackSystemActive())
                    return;

                AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_BackSelection, AskMyAvatarGame.GetAudioCameraObject());

                // Game options are saved before the transition back to the press-start screen.
                AskMyAvatarGame.SaveGameOptions();

                AskMyAvatarGame.mGameTransitioners.TransitionFromMainMenuToPressStartScreen(game_time);
            }
            #endregion

            if (AskMyAvatarGame.IsUsersInputRequest_DOWN())
            {
                // Row 6 is the last, so down stops there and plays no navigation sound.
                if (mCurrentFullMenuLineSelected < mTotalNumLines_FullMenu - 1)
                {
                    AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_OptionNavigation, AskMyAvatarGame.GetAudioCameraObject());
                    mCurrentFullMenuLineSelected++;
                }
            }
            else if (AskMyAvatarGame.IsUsersInputRequest_UP())
            {
                if (mCurrentFullMenuLineSelected > 0)
                {
                    AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_OptionNavigation, AskMyAvatarGame.GetAudioCameraObject());

                    mCurrentFullMenuLineSelected--;
                }
            }
            else if ((AskMyAvatarGame.KeyWasJustPressed(Keys.Enter))
                   || (AskMyAvatarGame.ButtonWasJustPressed(Buttons.A)))
            {
                if (AskMyAvatarGame.IsSignInRequired())
                    return;

                // Maps the cursor row to an entry index. With entry 0 blank, row 0 becomes 1
                // (scoreboard, which opens the scoreboards panel), row 4 becomes 5 (exit) and row
                // 5 becomes 6 (buy).
                int current_selection = mCurrentFullMenuLineSelected;
                if (mMainMenuStrings[0] == "")
                    ++current_selection; // remove the 'resume' option

                if (current_selection == 0)
                {
                    // this condition is only called if we're using this menu after a 'resume game' condition (otherwise, the game is already in play and therefore this menu remains hidden)
                    return;
                }
                else if (current_selection == (int)DisplayedMenuOptions.MENU_SUBMENU_HIGHSCORES)
                {
                    AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_OptionSelection, AskMyAvatarGame.GetAudioCameraObject());
                    // Switches panels and calls Scoreboards.Reset before the panel's first Update.
                    mState = Actions.MENU_SUBMENU_SCOREBOARDS;
                    mScoreboards.Reset();
                }
                else if (current_selection == 5)
                {
                    // Index 5 is the EXIT entry; quitting is handed to AskIfUserWantsToQuitGame
                    // rather than done here.
                    AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_OptionSelection, AskMyAvatarGame.GetAudioCameraObject());

                    AskMyAvatarGame.AskIfUserWantsToQuitGame();
                }
                else if (current_selection == mBuyGameMenuOptionIndex)
                {
                    // Buying applies only in trial mode; in the full version this entry does
                    // nothing.
                    if (AskMyAvatarGame.IsTrialMode())
                    {
                        bool can_user_buy_yet = AskMyAvatarGame.CanUserBuyGame();
                        if (can_user_buy_yet)
                        {
                            // The marketplace is shown only when the Guide is not already open,
                            // and the cursor is reset to row 0 first. If ShowMarketplace throws,
                            // the method returns before starting the sync manager.
                            if (!Guide.IsVisible)
                            {
                                mCurrentFullMenuLineSelected = 0;
                                try
                                {
                                    Guide.ShowMarketplace(AskMyAvatarGame.GetPlayerIndex());
                                }
                                catch (System.Exception)
                                {
                                    return;
                                }
                            }
                            // Also runs when the Guide was already visible and no marketplace call
                            // was made.
                            AskMyAvatarGame.InitiateSyncManagerToStart();
                        }
                        else
                        {
                            // When the user cannot buy yet, the buy label becomes a sign-in hint
                            // until ResetToPressStartScreen restores BUY GAME.
                            mMainMenuStrings[mBuyGameMenuOptionIndex] = "SIGN INTO LIVE";
                            return;
                        }
                    }

                }
            }
        }

        private void Update_HasGameJustBeenBought()
        {
        }

        /// <summary>
        /// Entry point from the confirmation prompt: it sets the rich presence mode and transitions
        /// from the main menu to the loading screen.
        /// </summary>
        public void StartNewGameAfterConfirmationPrompt(GameTime game_time)
        {
            StartNewGame(game_time);
        }

        private void StartNewGame(GameTime game_time)
        {
            AskMyAvatarGame.SetRichPresence((GamerPresenceMode)47);
            AskMyAvatarGame.mGameTransitioners.TransitionFromMainMenuToLoadingScreen(game_time);
        }

        /// <summary>
        /// Draws the scoreboard panel text when that panel is active, then draws the centred
        /// prompt, but only before the first button press. The prompt pulses with the same alpha as
        /// the selector, reads PRESS ENTER for keyboard players, and shows AVATARS LOADING... until
        /// avatars are ready.
        /// </summary>
        public void DrawText(GraphicsDeviceManager graphics, SpriteBatch sprite_batch)
        {
            switch (mState)
            {
                case MainMenu.Actions.MENU_SUBMENU_SCOREBOARDS:
                    DrawSubMenu_Scoreboards(sprite_batch);
                    break;
            }

            if (mInitialButtonPressedOnCleanMenu)
            {
                return;
            }

            Color text_color = Color.White;
            text_color.A = (byte)mFESelectorTransparency;

            string press_start = "PRESS START";
            if (AskMyAvatarGame.mUserIsEnteringGameWithKeyboard)
                press_start = "PRESS ENTER";
            if (!AskMyAvatarGame.mAvatarManager.mAvatarLoader.mAvatarsHaveBeenLoaded)
                press_start = "AVATARS LOADING...";

            // Centred horizontally at 90% of the height: on 1280x720, a 200-pixel-wide string
            // starts at (540, 648).
            float start_game_y = AskMyAvatarGame.gScreenSize_Height * PRESS_START_MESSAGE_POS_Y;
            float start_game_x = AskMyAvatarGame.gScreenSize_Width / 2.0f;

            Vector2 size = AskMyAvatarGame.mcFont_18.MeasureString(press_start);
            Vector2 start_position = new Vector2(start_game_x, start_game_y);
            start_position.X -= (size.X / 2.0f);
            AskMyAvatarGame.DrawStringWithShadow(sprite_batch, AskMyAvatarGame.mcFont_18, press_start, start_position, text_color);
        }

        public bool IsInitialButtonPressedOnCleanMenu()
        {
            return mInitialButtonPressedOnCleanMenu;
        }

        #region Main Menu Help Functions...
        /// <summary>
        /// Draws the scoreboards, then the header at 30% and 26.7% of the screen, using the larger
        /// font when hi-def text assets are chosen. The header text is entry 1 of mMainMenuStrings,
        /// SCOREBOARD.
        /// </summary>
        public void DrawSubMenu_Scoreboards(SpriteBatch sprite_batch)
        {
            mScoreboards.DrawText(sprite_batch);

            int header_text_x_pos = (int)(0 + AskMyAvatarGame.gScreenSize_Width * SCOREBOARD_MENU_TEXT_HEADER_X);
            int header_text_y_pos = (int)(0 + AskMyAvatarGame.gScreenSize_Height * SCOREBOARD_MENU_TEXT_HEADER_Y);

            SpriteFont current_font = AskMyAvatarGame.mcFont_18;

            if (AskMyAvatarGame.ShouldUseHiDefAssets_ForText())
                current_font = AskMyAvatarGame.mcFont_24;

            AskMyAvatarGame.DrawStringWithShadow(sprite_batch, current_font, mMainMenuStrings[(int)DisplayedMenuOptions.MENU_SUBMENU_HIGHSCORES], new Vector2(header_text_x_pos, header_text_y_pos), Color.White);
        }
        #endregion

        /// <summary>
        /// Returns false before Initialize has created the scoreboards; otherwise it defers to
        /// them.
        /// </summary>
        public bool IsUserInScoreboard(int listIndex_gameMode)
        {
            if (mScoreboards == null)
                return false;

            return mScoreboards.IsUserInScoreboard(listIndex_gameMode);
        }

        /// <summary>
        /// Draws the selector at the given top-left, with its size scaled for the current
        /// resolution and its alpha taken from the pulse.
        /// </summary>
        public void DrawFESelector(SpriteBatch sprite_batch, int x_pos, int y_pos)
        {
            Color highlight_color = Color.White;
            highlight_color.A = (byte)mFESelectorTransparency;
            int tex_height = AskMyAvatarGame.CalculateHeightBasedOnResolution_ForHighResTextures(mFE_Selector.Height);
            int tex_width = AskMyAvatarGame.CalculateWidthBasedOnResolution_ForHighResTextures(mFE_Selector.Width);
            sprite_batch.Draw(mFE_Selector,
                               new Rectangle(
                                                x_pos,
                                                y_pos,
                                                tex_width,
                                                tex_height
                                             ),
                                             null,
                               highlight_color);
        }

        /// <summary>
        /// Centres the scaled logo on screen, except in the main-menu game state, where it is drawn
        /// at the top-left corner.
        /// </summary>
        public void DrawGameLogo(SpriteBatch sprite_batch)
        {
            int tex_height = AskMyAvatarGame.CalculateHeightBasedOnResolution_ForHighResTextures(mGameLogo.Height);
            int tex_width = AskMyAvatarGame.CalculateWidthBasedOnResolution_ForHighResTextures(mGameLogo.Width);

            int x_pos = AskMyAvatarGame.SCREEN_WIDTH_CENTER - (tex_width / 2);
            int y_pos = AskMyAvatarGame.SCREEN_HEIGHT_CENTER - (tex_height / 2);

            if (AskMyAvatarGame.GetGameState() == AskMyAvatarGame.Actions.GAMESTATE_MAIN_MENU)
            {
                x_pos = 0;
                y_pos = 0;
            }

            sprite_batch.Draw(mGameLogo,
                               new Rectangle(
                                                x_pos,
                                                y_pos,
                                                tex_width,
                                                tex_height
                                             ),
                null,
                               Color.White);
        }

        /// <summary>
        /// Places the logo at 87% of the width and 70% of the height, giving (1113, 504) on
        /// 1280x720, with its size scaled for the resolution.
        /// </summary>
        private void DrawCompanyLogo(SpriteBatch sprite_batch)
        {
            int x_pos = (int)(0 + AskMyAvatarGame.gScreenSize_Width * COMPANY_LOGO_START_POSITION_X);
            int y_pos = (int)(0 + AskMyAvatarGame.gScreenSize_Height * COMPANY_LOGO_START_POSITION_Y);

            int tex_height = AskMyAvatarGame.CalculateHeightBasedOnResolution_ForHighResTextures(mFirebaseLogo.Height);
            int tex_width = AskMyAvatarGame.CalculateWidthBasedOnResolution_ForHighResTextures(mFirebaseLogo.Width);

            sprite_batch.Draw(mFirebaseLogo,
                               new Rectangle(
                                                x_pos,
                                                y_pos,
                                                tex_width,
                                                tex_height
                                             ),
                               null,
                               Color.White);
        }

        public void SetMainMenuFreshFromASaveGame(GameTime game_time)
        {
        }

        public Scoreboards GetScoreboards()
        {
            return mScoreboards;
        }

        public Texture2D GetScoreboardTexture()
        {
            // Forwards to the scoreboards, so Initialize must have run.
            return mScoreboards.GetScoreboardTexture();
        }

        /// <summary>
        /// Cleared by ResetToFullMenu.
        /// </summary>
        bool mStartingNewGameOverAnotherGame;
    }
}
