/*
 * Runs the in-game pause menu overlay. Initialize fills a fixed four-slot list of option strings,
 * LoadContent loads the panel texture, and Toggle switches between Enable and Disable, which also
 * adjust camera field of view, hidden scene objects, rich presence and score saving. While
 * enabled, Update drives the player and then either reads menu input or hands control to the main
 * menu's scoreboards, and DrawText draws either the menu panel or those scoreboards.
 * DrawPauseMenuInfo recounts the non-empty option lines on every draw, and ProcessInput wraps the
 * selection with that count, so it reflects the last drawn frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SynapseGaming.LightingSystem.Rendering;

namespace AskMyAvatar
{
    public class PauseMenu : IAudioEmitter
    {
        /// <summary>
        /// Layout values are fractions. TEXTURE_POSITION_* scale the screen size to place the
        /// panel, and the header, info, text, selector and select-button values scale the panel's
        /// scaled size and are added to its top-left corner. For example, on a 1280 by 720 screen
        /// the panel corner lands at (89, 72).
        /// </summary>
        float TEXTURE_POSITION_X = 0.07f;
        float TEXTURE_POSITION_Y = 0.10f;

        float HEADER_POSITION_X = 0.40f;
        float HEADER_POSITION_Y = 0.01f;

        float INFO_POSITION_X = 0.41f;
        float INFO_POSITION_Y = 0.16f;

        float TEXT_POSITION_X = 0.08f;
        float TEXT_POSITION_Y = 0.27f;

        float SELECTOR_POSITION_Y = 0.26f;

        /// <summary>
        /// Vertical step between option lines, as a fraction of panel height; the drawn text and
        /// the selector both advance by it per line.
        /// </summary>
        float TEXT_LINE_CARRIAGE = 0.08f;

        float SELECTOR_POSITION_X;

        float SELECT_BUTTON_POSITION_X = 0.295f;
        float SELECT_BUTTON_POSITION_Y = 0.91f;

        //DEV SIGNATURE-----------------
        float VERSION_TEXT_X = 0.95f;
        /// <summary>
        /// Version text uses screen fractions rather than panel fractions, so it is placed near the
        /// bottom-right of the screen independent of the panel.
        /// </summary>
        float VERSION_TEXT_Y = 0.93f;

        /// <summary>
        /// Sizes the option array and bounds the draw loop; Initialize writes slots 0 through 3, so
        /// a value below 4 would put those writes out of range.
        /// </summary>
        const int MAX_PAUSE_MENU_LINES = 4; //NOTE: IF YOU CHANGE THIS PLEASE CHANGE THE MAIN MENU'S EQUIVALENT CONST ALSO!

        AskMyAvatarGame askmyavatar_game;
       public AskMyAvatarGame AskMyAvatarGame
        {
            get { return askmyavatar_game; }
            set { askmyavatar_game = value; }
        }

        #region IAudioEmitter Members
        /// <summary>
        /// Position, Forward, Up and Velocity satisfy IAudioEmitter; nothing in this class sets
        /// them, so they hold whatever callers assign, starting as zero vectors.
        /// </summary>
        Vector3 position;
        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        Vector3 forward;
        public Vector3 Forward
        {
            get { return forward; }
            set { forward = value; }
        }

        Vector3 up;
        public Vector3 Up
        {
            get { return up; }
            set { up = value; }
        }

        Vector3 velocity;
        public Vector3 Velocity
        {
            get { return velocity; }
            protected set { velocity = value; }
        }
        #endregion

        /// <summary>
        /// Gates Update and DrawText; only Enable and Disable change it.
        /// </summary>
        bool mPauseMenuEnabled;

        string[] mPauseMenuStrings;
        /// <summary>
        /// Highlighted option index; ProcessInput wraps it between 0 and mTotalNumLinesForPauseMenu
        /// minus 1, and Enable, Toggle and the buy option reset it to 0.
        /// </summary>
        public int mCurrentPauseMenuLineSelected;
        /// <summary>
        /// Count of non-empty option strings from the last DrawPauseMenuInfo call: 4 in trial mode,
        /// 3 once UpdatePauseMenu has blanked the buy slot.
        /// </summary>
        int mTotalNumLinesForPauseMenu;

        Texture2D mPauseMenuBackground;

        /// <summary>
        /// When true, Update and DrawText hand the screen to the main menu's scoreboards and
        /// ProcessInput takes no menu input; cleared on Enable or when the scoreboards report they
        /// are done.
        /// </summary>
        bool mDEBUG_ScoreboardsEnabled;
        
        /// <summary>
        /// The buy option sits in the last slot, so blanking it leaves no gap in the drawn list.
        /// </summary>
        int mBuyGameMenuOptionIndex;

        /// <summary>
        /// True until the first opening has passed through Toggle; see Enable and Toggle for what
        /// it suppresses.
        /// </summary>
        public bool mFirstTimeIn;

        public void Initialize(AskMyAvatarGame askmyavatar)
        {
            this.AskMyAvatarGame = askmyavatar;

            mFirstTimeIn = true;

            mPauseMenuEnabled = false;

            mCurrentPauseMenuLineSelected = 0;
            mTotalNumLinesForPauseMenu = 0;

            mPauseMenuStrings = new string[MAX_PAUSE_MENU_LINES];
            for (int i = 0; i < MAX_PAUSE_MENU_LINES; i++)
            {
                mPauseMenuStrings[i] = "";
            }

            mBuyGameMenuOptionIndex = 3;

            mPauseMenuStrings[0] = "ANSWER QUESTIONS!";
            mPauseMenuStrings[1] = "RESET MY ANSWERS";
            mPauseMenuStrings[2] = "QUIT";
            // The buy text is always written here; UpdatePauseMenu blanks it on each update
            // outside trial mode, so it then drops out of the drawn list.
            mPauseMenuStrings[mBuyGameMenuOptionIndex] = "BUY GAME!";

            mDEBUG_ScoreboardsEnabled = false;
        }

        public void LoadContent()
        {
            LoadTexturesBasedOnResolution();
        }

        public void LoadTexturesBasedOnResolution()
        {
            // The draw code reads this texture's size, so it must be loaded before the menu is
            // drawn.
            AskMyAvatarGame.JustLoadObjectProperly(ref mPauseMenuBackground, "Textures/PauseMenu/PauseMenuPanel");
        }

        public void VideoResolutionChanged(bool is_swapping_hi_low_res_textures)
        {
            LoadTexturesBasedOnResolution();
        }

        public void UnloadContent()
        {
            // Nulling after Dispose lets a repeated UnloadContent call pass the null check.
            if (mPauseMenuBackground != null)
            {
                mPauseMenuBackground.Dispose();
                mPauseMenuBackground = null;
            }
        }

        public void Update(GameTime game_time)
        {
            if (mPauseMenuEnabled)
            {

                //if the free cam is currently active, dont allow any sort of pause menu updates
                if (AskMyAvatarGame.IsFreeCamActive())
                    return;

                // Runs after the free-camera early return, so while the free camera is active
                // neither the player nor the menu updates.
                AskMyAvatarGame.mPlayField.UpdatePlayer(game_time);


                if (!mDEBUG_ScoreboardsEnabled)
                {
                    UpdatePauseMenu(game_time);
                }
                else if (mDEBUG_ScoreboardsEnabled)
                {
                    // Scoreboards.Update returns false once they should close; clearing the flag
                    // shows the menu again on the next frame.
                    bool scoreboards_are_still_active = AskMyAvatarGame.mMainMenu.mScoreboards.Update(game_time);
                    if (scoreboards_are_still_active == false)
                    {
                        mDEBUG_ScoreboardsEnabled = false;
                    }
                }
            }
        }

        void UpdatePauseMenu(GameTime game_time)
        {
            if (AskMyAvatarGame.IsTrialMode() == false)
            {
                // Blanking the buy slot removes it from the draw loop, which lowers the line count
                // used for wrapping from 4 to 3.
                mPauseMenuStrings[mBuyGameMenuOptionIndex] = "";
            }


            ProcessInput(game_time);
        }

        public void Enable(GameTime game_time)
        {
            //we are enabling it
            mPauseMenuEnabled = true;
            // Every opening starts on the first option.
            mCurrentPauseMenuLineSelected = 0;


            // When a question or stats dialog is open the object is already hidden, so hiding
            // happens only otherwise; Disable shows it again only when neither dialog is open.
            if ((AskMyAvatarGame.IsAvatarDialogEnabled() == true) || (AskMyAvatarGame.IsStatsDialogEnabled() == true))
            {
                /*don't do anything since it was hid earlier for the question*/
            }
            else
            {
                AskMyAvatarGame.mPlayField.HideObjectIfItsInTheWay();
            }

            // Rich presence gets one mode value here and another in Disable. The steps after this
            // start the sync manager only when it is not yet running and the player may connect to
            // servers, and play the idle animation and turn the avatar to the camera only when a
            // signed-in player index exists and at least one avatar is loaded.
            AskMyAvatarGame.SetRichPresence((Microsoft.Xna.Framework.GamerServices.GamerPresenceMode)48);

            //let's force it to start itself
            if (AskMyAvatarGame.IsSyncManagerEnabled() == false)
            {
                //let's check to make sure that he is actually allowed to attempt to connect to servers, to see the leaderboards info
                if (AskMyAvatarGame.mOnlineManager.IsPlayerAllowedToConnectToServers())
                {
                    //we have a user that is allowed to connect to servers, but the feature was disabled, means it doesn't want to connect to servers, but instead wants to connect to self only.
                    //initiate syncmanager connecting to self only, for leaderboards
                    AskMyAvatarGame.InitiateSyncManagerToStart();
                }
            }

            //let's make the player animate ONLY if we have avatars fully loaded AND the user has signed in
            //first check to see if an avatar exist for the user that's signed in
            if (AskMyAvatarGame.mAvatarManager.mSignedInPlayerIndex != -1 && AskMyAvatarGame.mAvatarManager.mAvatars != null && AskMyAvatarGame.mAvatarManager.mAvatars.Count > 0)
            {

                //ok play the animation
                AskMyAvatarGame.mAvatarManager.mAvatarAnimator.PlayAnimation(
                    AskMyAvatarGame.mAvatarManager.mSignedInPlayerIndex,
                    AskMyAvatarGame.mAvatarManager.mAvatarAnimator.GetIdleAnimForPlayer(),
                    true);

                //we need to also rotate the avatar to face the camera about here
                AskMyAvatarGame.mPlayField.RotatePlayerAvatarToFaceTheCamera();
            }





            // Opening always shows the menu, not the scoreboards.
            mDEBUG_ScoreboardsEnabled = false;



            // On the first opening this is still true, because Toggle clears mFirstTimeIn only
            // after Enable returns and only when the enabled cue is not already playing.
            if (mFirstTimeIn)
                AskMyAvatarGame.camera.mPlayerOutOfCameraBounds = false;


            // Disable switches back to the in-game field of view unless an avatar dialog is open.
            AskMyAvatarGame.SetCameraFOVToReach_PAUSE_MENU(game_time);


            //if the game just loaded the first time, if all we did was go to the options menu and exited, then we don't actually want to save the scores, but if the user answered any questions before pausing, we do, so only in the situation we need to save the scores, then we do it
            if (AskMyAvatarGame.DoesGameNeedToSaveScores() == true)
            {
                // Scores are saved only when flagged as needing it, and the answered-question
                // count is set back to 0 after that save.
                AskMyAvatarGame.SaveScore();
                AskMyAvatarGame.mAvatarDialog.mQuestionsAnswered = 0;
            }
        }

        public void Disable(GameTime game_time)
        {
            //we are disabling it
            mPauseMenuEnabled = false;

            AskMyAvatarGame.SetRichPresence((Microsoft.Xna.Framework.GamerServices.GamerPresenceMode)12);

            // While an avatar dialog is open the field of view stays at the pause setting.
            if (AskMyAvatarGame.IsAvatarDialogEnabled() == false)
            {
                AskMyAvatarGame.SetCameraFOVToReach_IN_GAME(game_time);
            }

            // Same dialog test as the hide in Enable, so the object is restored only when no
            // dialog still needs it hidden.
            if ((AskMyAvatarGame.IsAvatarDialogEnabled() == false) && (AskMyAvatarGame.IsStatsDialogEnabled() == false))
            {
                AskMyAvatarGame.mPlayField.ShowObjectThatWeHidDuringQuestion();
            }

        }

        public void Toggle(GameTime game_time)
        {
            if (mPauseMenuEnabled == false)
            {
                Enable(game_time);
            }
            else
            {
                // The disabled cue plays before Disable and only when closing through Toggle;
                // calling Disable directly plays nothing.
                AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_PauseDisabled, AskMyAvatarGame.GetAudioCameraObject());
                Disable(game_time);
            }

            // After Enable, the enabled cue is skipped if it is already playing, and on the first
            // opening it is skipped once while mFirstTimeIn is cleared.
            if (mPauseMenuEnabled)
            {
                if (AskMyAvatarGame.mcAudioManager.IsPlaying(AskMyAvatarGame.AUDIO_STRING__SND_PauseEnabled) == false)
                {
                    if (mFirstTimeIn)
                    {
                        //do not play, we kick off the play when the pressstart cue plays during the transition
                        mFirstTimeIn = false;
                    }
                    else
                    {
                        AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_PauseEnabled, AskMyAvatarGame.GetAudioCameraObject());
                    }
                }

                mCurrentPauseMenuLineSelected = 0;
            }
        }

        public bool IsEnabled()
        {
            return mPauseMenuEnabled;
        }

        public void DrawText(GraphicsDeviceManager graphics, SpriteBatch sprite_batch)
        {
            if (mPauseMenuEnabled)
            {
                // While the scoreboard flag is set they replace the whole panel, including the
                // version text.
                if (mDEBUG_ScoreboardsEnabled == false)
                {
                    DrawPauseMenuInfo(sprite_batch);

                    //DEV SIGNATURE----------
                    DrawVersionNumber(sprite_batch);
                }
                else if (mDEBUG_ScoreboardsEnabled)
                {
                    AskMyAvatarGame.mMainMenu.DrawSubMenu_Scoreboards(sprite_batch);
                }
            }
        }

        public void DrawPauseMenuInfo(SpriteBatch sprite_batch)
        {
            // Alpha is 255 normally and drops to the disabled-button transparency while a
            // confirmation dialog is open, so panel, text and select button dim together; the
            // float is truncated to a byte.
            float alpha_fade = 255.0f;
            if (AskMyAvatarGame.IsConfirmationDialogEnabled())
                alpha_fade = Globals.BUTTON_DISABLED_TRANSPARENCY;
            Color white = Color.White;
            white.A = (byte)alpha_fade;
            Color black = Color.Black;
            black.A = (byte)alpha_fade;


            // Needs mPauseMenuBackground loaded; its pixel size is scaled for the current
            // resolution and every later position is relative to this scaled panel.
            int tex_height_scaled = AskMyAvatarGame.CalculateHeightBasedOnResolution_ForHighResTextures(mPauseMenuBackground.Height);
            int tex_width_scaled = AskMyAvatarGame.CalculateWidthBasedOnResolution_ForHighResTextures(mPauseMenuBackground.Width);
            int width_position = (int)(0.0f + (AskMyAvatarGame.gScreenSize_Width * TEXTURE_POSITION_X));
            int height_position = (int)(0.0f + (AskMyAvatarGame.gScreenSize_Height * TEXTURE_POSITION_Y));
            sprite_batch.Draw(mPauseMenuBackground, new Rectangle(width_position, height_position, tex_width_scaled, tex_height_scaled), white);



            //let's draw the menu header
            SpriteFont font_to_use_for_header = AskMyAvatarGame.mcFont_18;
            // Header x and y are panel-relative fractions; half the measured text width is then
            // subtracted so the x becomes the text's centre.
            int header_position_x = (int)(width_position + (tex_width_scaled * HEADER_POSITION_X));
            int header_position_y = (int)(height_position + (tex_height_scaled * HEADER_POSITION_Y));
            string header_text = "MENU";
            Vector2 header_position = new Vector2(header_position_x, header_position_y);
            //measure the string that we are drawing so that we can center it
            Vector2 size = AskMyAvatarGame.mcFont_12.MeasureString(header_text);
            header_position.X -= (size.X / 2);
            AskMyAvatarGame.DrawStringWithShadow(sprite_batch, font_to_use_for_header, header_text, header_position, black);



            //let's draw the menu header
            header_position_x = (int)(width_position + (tex_width_scaled * INFO_POSITION_X));
            header_position_y = (int)(height_position + (tex_height_scaled * INFO_POSITION_Y));
            header_text = "What would you like to do?"; 
            header_position = new Vector2(header_position_x, header_position_y);
            //measure the string that we are drawing so that we can center it
            size = AskMyAvatarGame.mcFont_12.MeasureString(header_text);
            header_position.X -= (size.X / 2);
            AskMyAvatarGame.DrawStringWithShadow(sprite_batch, AskMyAvatarGame.mcFont_12,
                header_text, header_position, black);





            int x_position = (int)(width_position + (tex_width_scaled * SELECTOR_POSITION_X));
            // The selector row follows the selected index: for index 2 the fraction is 0.26 + 2 ×
            // 0.08 = 0.42 of the panel height, one hundredth above where that option's text
            // starts.
            float y_position = SELECTOR_POSITION_Y + (mCurrentPauseMenuLineSelected * TEXT_LINE_CARRIAGE);
            int selector_position_y = (int)(height_position + (tex_height_scaled * y_position));

            AskMyAvatarGame.DrawFESelector_MainMenu(
                sprite_batch,
                x_position,
                selector_position_y);



            //let's draw the main menu text
            int position_x = (int)(width_position + (tex_width_scaled * TEXT_POSITION_X));
            int position_y = (int)(height_position + (tex_height_scaled * TEXT_POSITION_Y));

            // The count restarts each draw, and empty or null strings are skipped without
            // advancing y, so the remaining options stay packed.
            y_position = 0.0f;
            mTotalNumLinesForPauseMenu = 0;
            for (int i = 0; i < MAX_PAUSE_MENU_LINES; i++)
            {
                if ((mPauseMenuStrings[i] != null) && (mPauseMenuStrings[i] != ""))
                {
                    AskMyAvatarGame.DrawStringWithShadow(sprite_batch, AskMyAvatarGame.mcFont_18, mPauseMenuStrings[i], new Vector2(position_x, position_y), black);
                    mTotalNumLinesForPauseMenu++;

                    
                    // The next line's y comes from the lines drawn so far: after two lines it is
                    // 0.27 + 2 × 0.08 = 0.43 of the panel height.
                    y_position = TEXT_POSITION_Y + (mTotalNumLinesForPauseMenu * TEXT_LINE_CARRIAGE);
                    position_y = (int)(height_position + (tex_height_scaled * y_position));
                }

            }
            // Select button sits at fixed panel fractions and uses the same alpha as the panel.
            position_x = (int)(width_position + (tex_width_scaled * SELECT_BUTTON_POSITION_X));
            position_y = (int)(height_position + (tex_height_scaled * SELECT_BUTTON_POSITION_Y));

            AskMyAvatarGame.mFeaturesInterface.DrawButton(sprite_batch, AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Select, position_x, position_y, white);
        }



        void DrawVersionNumber(SpriteBatch sprite_batch)
        {
            int width_position = (int)(AskMyAvatarGame.gScreenSize_Width * VERSION_TEXT_X);
            int height_position = (int)(AskMyAvatarGame.gScreenSize_Height * VERSION_TEXT_Y);
            // Shows major.minor from the game's version values, in white with no dimming.
            string version_string = AskMyAvatarGame.ASK_MY_AVATAR_MAJOR_VERSION.ToString() + "." + AskMyAvatarGame.ASK_MY_AVATAR_MINOR_VERSION.ToString();
            AskMyAvatarGame.DrawStringWithShadow(sprite_batch, AskMyAvatarGame.mcFont_12,
                version_string,
                new Vector2(width_position, height_position), Color.White);
        }

        void ProcessInput(GameTime game_time)
        {
            // Input is ignored during a fade or while a confirmation dialog is open.
            if ((AskMyAvatarGame.IsFadingToBlack()) || (AskMyAvatarGame.IsConfirmationDialogEnabled()))
                return;

            //if the scoreboards are enabled, then don't process any input except to allow the user to cancel/back on out of the scoreboards
            if (mDEBUG_ScoreboardsEnabled)
            {
                // While scoreboards are shown this method reads nothing; the scoreboards' own
                // Update decides when they close.
                return;
            }

            // The branches form one chain, so at most one action runs per frame, and closing with
            // Back or Start wins over navigation and selection.
            if (AskMyAvatarGame.KeyWasJustPressed(AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Back.mKey)
                || AskMyAvatarGame.ButtonWasJustPressed(AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Back.mButton)
                || AskMyAvatarGame.ButtonWasJustPressed(Buttons.Start))
            {
                Toggle(game_time);
            }
            else if (!AskMyAvatarGame.IsLeftStickInDeadZone() && AskMyAvatarGame.IsUsersInputRequest_DOWN())
            {
                // Taken only when the stick is outside its dead zone and a down request is seen.
                AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_OptionNavigation, AskMyAvatarGame.GetAudioCameraObject());

                // Wraps at the bottom: with 3 lines, down from index 2 goes to 0; with 4 in trial
                // mode, down from 3 goes to 0.
                if (mCurrentPauseMenuLineSelected < (mTotalNumLinesForPauseMenu - 1))
                    mCurrentPauseMenuLineSelected++;
                else
                    mCurrentPauseMenuLineSelected = 0;

            }
            else if (!AskMyAvatarGame.IsLeftStickInDeadZone() && AskMyAvatarGame.IsUsersInputRequest_UP())
            {
                AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_OptionNavigation, AskMyAvatarGame.GetAudioCameraObject());

                // Up from 0 wraps to the last drawn line, index 2 or 3 depending on whether the
                // buy option is shown.
                if (mCurrentPauseMenuLineSelected > 0)
                    mCurrentPauseMenuLineSelected--;
                else
                    mCurrentPauseMenuLineSelected = (mTotalNumLinesForPauseMenu - 1);
            }
            else if ((AskMyAvatarGame.KeyWasJustPressed(Keys.Enter)) || (AskMyAvatarGame.ButtonWasJustPressed(Buttons.A)))
            {
                //kill the keyboard and controller buffer
                AskMyAvatarGame.FlushKeyboardAndController();

                //let's determine what the user selected
                if (mCurrentPauseMenuLineSelected == 0)
                {
                    // Index 0 resumes play: the menu is enabled, so Toggle closes it.
                    AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_OptionSelection, AskMyAvatarGame.GetAudioCameraObject());
                    Toggle(game_time);
                }
                else if (mCurrentPauseMenuLineSelected == 1)
                {
                    AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_OptionSelection, AskMyAvatarGame.GetAudioCameraObject());
                    // Opens the game's confirmation flow; while that dialog is open ProcessInput
                    // returns early and the panel dims.
                    AskMyAvatarGame.AskIfUserWantsToStartOver();
                }
                else if (mCurrentPauseMenuLineSelected == 2)
                {
                    AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_OptionSelection, AskMyAvatarGame.GetAudioCameraObject());

                    // While the screen is not yet fully black this call only starts the fade and
                    // returns, so the cleanup below runs in this same frame, before the switch to
                    // the press start screen completes.
                    AskMyAvatarGame.mGameTransitioners.TransitionFromGameToPressStartScreen(game_time);

 


                    // Open question and stats dialogs are closed first so the hidden object can be
                    // shown again unconditionally just below.
                    if (AskMyAvatarGame.IsAvatarDialogEnabled())
                    {
                        AskMyAvatarGame.DisableAvatarDialog();
                    }
                    if (AskMyAvatarGame.IsStatsDialogEnabled())
                    {
                        AskMyAvatarGame.DisableStatsDialog();
                    }
                    AskMyAvatarGame.mPlayField.ShowObjectThatWeHidDuringQuestion();

                    AskMyAvatarGame.DisableWeather();

                    //did we load, but never activate the effect, in this situation we want to signal to perform the activation after the FX are done loading
                    if (AskMyAvatarGame.mAvatarManager.mAvatarLoader.mAvatarLoadingState
                        != AvatarLoaderBase.eAvatarLoadingState.AVATAR_LOADING_STATE__DONE)
                    {
                        // Flags that avatars still need loading when the loader had not reached
                        // its done state.
                        AskMyAvatarGame.mAvatarsNeedToBeLoaded = true;
                    }

                    
                    // Quitting saves scores unconditionally, unlike the flagged save in Enable,
                    // then Toggle closes the menu.
                    AskMyAvatarGame.SaveScore();
                    AskMyAvatarGame.mAvatarDialog.mQuestionsAnswered = 0;
                    Toggle(game_time);

                }

                //if the user is in trial mode, and the option to allow him to buy the game is available, let's give him that option
                else if ((mCurrentPauseMenuLineSelected == 3) && (AskMyAvatarGame.IsTrialMode() == true) && (AskMyAvatarGame.CanUserBuyGame() == true))
                {
                    // Reached only for index 3 in trial mode when buying is allowed; otherwise
                    // pressing A on index 3 does nothing. Selection returns to 0 before the
                    // purchase starts.
                    AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_OptionSelection, AskMyAvatarGame.GetAudioCameraObject());
                    mCurrentPauseMenuLineSelected = 0;
                    AskMyAvatarGame.BuyGame();
                }


           }
            else if (AskMyAvatarGame.Get_IsPlayerAllowedToSeeDetailedOnlineInfo() == true)
            {

                // Tab, or both shoulder buttons newly pressed in the same frame; only players
                // allowed detailed online info get here, and only when no earlier branch fired.
                if (AskMyAvatarGame.KeyWasJustPressed(Keys.Tab)
                    || ((AskMyAvatarGame.ButtonWasJustPressed(Buttons.LeftShoulder)) && (AskMyAvatarGame.ButtonWasJustPressed(Buttons.RightShoulder))))
                {
                    AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_OptionSelection, AskMyAvatarGame.GetAudioCameraObject());
                    //scoreboard features
                    mDEBUG_ScoreboardsEnabled = true;
                    // Scoreboards are reset each time they are opened from this menu.
                    AskMyAvatarGame.mMainMenu.mScoreboards.Reset();
                  
                }
            }
            
       }
    }
}
