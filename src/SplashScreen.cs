/*
 * Shows a centered company logo while the game's global and in-game assets load, then hands off to
 * the press-start screen. Initialize stores the game and clears the flags. LoadContent builds a
 * private ContentManager, loads the logo and fonts, and lays out screen positions. Loading is
 * armed by the first DrawText call and runs on the following Update, blocking that frame, so the
 * logo is on screen before the load starts. Once the timer passes its minimum, the screen exits
 * when both asset sets report loaded or when any pad presses A or Start, and mDisplayComplete
 * latches so the transition is requested only once.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace AskMyAvatar
{
    //---------------------------------------------------
    class SplashScreen
    {
        //---------------------------------------------------
        public AskMyAvatarGame AskMyAvatarGame
        { get { return askmyavatar_game; } set { askmyavatar_game = value; } }

        //---------------------------------------------------
        // Constants.
        //---------------------------------------------------
        private const float SPLASH_SCREEN_MIN_TIME = 0.0f;
        private const float SPLASH_SCREEN_MAX_TIME = 1.0f;

        /// <summary>
        /// Measured with mcFont_18 in SetVarsBasedOnResolution to center its screen position
        /// horizontally.
        /// </summary>
        private const string mLoadingText = "LOADING...";



        //---------------------------------------------------
        // The game data needed by this game state.
        //---------------------------------------------------
        private AskMyAvatarGame askmyavatar_game;

        /// <summary>
        /// Created lazily by LoadContentManager_SPLASHSCREEN and set back to null on unload, so
        /// null means no splash content is held.
        /// </summary>
        public Microsoft.Xna.Framework.Content.ContentManager mContent_SplashScreen;

        //---------------------------------------------------
        private TimeSpan mSplashScreenTimer = TimeSpan.Zero;
        private bool mFirstTimeIn = true;
        /// <summary>
        /// Set by DrawText and consumed by UpdateSplashScreen, so the blocking load starts on the
        /// update after a frame that has already drawn the logo.
        /// </summary>
        private bool mLoadGameAssetsNextFrame;
        /// <summary>
        /// Becomes true when the load starts and is not cleared afterwards, which stops DrawText
        /// from re-arming the load and stops a second load.
        /// </summary>
        private bool mLoadingGameAssets;
        /// <summary>
        /// Latch read through DisplayComplete(), and it keeps ExitSplashScreen from requesting the
        /// transition more than once.
        /// </summary>
        private bool mDisplayComplete;

        //----------------------------------------------
        // Company Logo
        public Texture2D mCompanyLogoTexture;
        /// <summary>
        /// Gate for ProcessInput; it opens once the splash timer passes SPLASH_SCREEN_MIN_TIME.
        /// </summary>
        private bool mAllowUserToButtonThrough = false;


        //---------------------------------------------------
        int mCompanyLogoTexture_Height;
        int mCompanyLogoTexture_Width;
        int mCompanyLogoTexture_X;
        int mCompanyLogoTexture_Y;



        /// <summary>
        /// Fraction of screen height for the loading text; on a 720-pixel-high screen this gives y
        /// = 597.6.
        /// </summary>
        float PRESS_START_LOADING_MESSAGE_Y = 0.83f;

        Vector2 mLoadingText_ScreenPos = Vector2.Zero;
        //----------------------------------------------------
        float WHATS_LOADING_MESSAGE_Y = 0.92f;

        //---------------------------------------------------

        //---------------------------------------------------

        //---------------------------------------------------
        public void Initialize(AskMyAvatarGame askmyavatar)
        {
            // LoadContent reads AskMyAvatarGame, so Initialize must run first.
            AskMyAvatarGame = askmyavatar;

            // Dropping the reference here makes the next LoadContentManager_SPLASHSCREEN build a
            // fresh manager.
            mContent_SplashScreen = null;

            mLoadGameAssetsNextFrame = false;
            mLoadingGameAssets = false;
            mDisplayComplete = false;

            mSplashScreenTimer = System.TimeSpan.Zero;
            // mFirstTimeIn and mCompanyLogoTexture are left as they are; only the load, exit and
            // input flags and the timer are reset.
            mAllowUserToButtonThrough = false;
        }


        //---------------------------------------------------
        public void LoadContent()
        {
            // The manager must exist before the Load call below.
            LoadContentManager_SPLASHSCREEN();

            
            string company_logo_texture_filename = "Textures/CompanyLogo";
            if (AskMyAvatarGame.ShouldUseHiDefAssets())
            {
                // With hi-def assets the asset name becomes "Textures/CompanyLogo_HD"; otherwise
                // the base name is loaded.
                company_logo_texture_filename = company_logo_texture_filename + "_HD";
            }

            mCompanyLogoTexture = mContent_SplashScreen.Load<Texture2D>(company_logo_texture_filename);

            AskMyAvatarGame.DisplayWhatsBeingLoaded("Load the Fonts.");
            // The fonts must be loaded before SetVarsBasedOnResolution, which measures text with
            // mcFont_18.
            AskMyAvatarGame.LoadFonts();//not an incremental load, so no sense spending more than 1 frame loading this.

            SetVarsBasedOnResolution();
        }


        //---------------------------------------------------
        void SetVarsBasedOnResolution()
        {
            // The height goes through the game's resolution helper while the width keeps the
            // texture's raw pixel width, so the drawn logo can be stretched vertically.
            mCompanyLogoTexture_Height = AskMyAvatarGame.CalculateHeightBasedOnResolution_ForHighResTextures(mCompanyLogoTexture.Height);
            mCompanyLogoTexture_Width = mCompanyLogoTexture.Width;

            // Centers the logo on the screen; for example, a 400-pixel-wide logo with a screen
            // center X of 640 gives X = 440.
            mCompanyLogoTexture_X = AskMyAvatarGame.SCREEN_WIDTH_CENTER - (mCompanyLogoTexture_Width / 2);
            mCompanyLogoTexture_Y = AskMyAvatarGame.SCREEN_HEIGHT_CENTER - (mCompanyLogoTexture_Height / 2);



            float x = AskMyAvatarGame.gScreenSize_Width / 2.0f;
            float y = AskMyAvatarGame.gScreenSize_Height * PRESS_START_LOADING_MESSAGE_Y;
            Vector2 text_size = AskMyAvatarGame.mcFont_18.MeasureString(mLoadingText);
            mLoadingText_ScreenPos  = new Vector2(x, y);
            // Moves the anchor left by half the measured width so the text is centered on x; for
            // example, a 1280-wide screen and 120-wide text give X = 640 - 60 = 580.
            mLoadingText_ScreenPos.X = mLoadingText_ScreenPos.X - (text_size.X / 2.0f);

        }


        //---------------------------------------------------
        public void UnloadContent()
        {
            UnLoadContentManager_SPLASHSCREEN();
        }

        //---------------------------------------------------
        public void LoadContentManager_SPLASHSCREEN()
        {
            // Idempotent: an existing manager is kept, so repeated calls do not replace it.
            if (mContent_SplashScreen == null)
            {
                mContent_SplashScreen = new Microsoft.Xna.Framework.Content.ContentManager(AskMyAvatarGame.Services);
                mContent_SplashScreen.RootDirectory = AskMyAvatarGame.CONTENT_ROOT_DIRECTORY_FOR_SPLASHSCREEN;
            }
        }

        //---------------------------------------------------
        public void UnLoadContentManager_SPLASHSCREEN()
        {
            // Both references are nulled after release so a later LoadContent reloads everything.
            if (mContent_SplashScreen != null)
            {
                mContent_SplashScreen.Unload();
                mContent_SplashScreen = null;
            }

            if (mCompanyLogoTexture != null)
            {
                mCompanyLogoTexture.Dispose();
                mCompanyLogoTexture = null;
            }
        }

        //---------------------------------------------------
        public void Update(GameTime game_time)
        {
            if (mFirstTimeIn)
            {

                mFirstTimeIn = false;
            }

            UpdateSplashScreen(game_time);
        }

        //---------------------------------------------------
        private void UpdateSplashScreen(GameTime game_time)
        {
            // All four conditions together make the load run at most once: it must be armed by a
            // draw, not already started, and neither asset set may be loaded yet.
            if ( (mLoadGameAssetsNextFrame) && (!mLoadingGameAssets) && 
                    (!AskMyAvatarGame.AreGlobalAssetsLoaded()) && (!AskMyAvatarGame.AreInGameAssetsLoaded()))
            {
                mLoadGameAssetsNextFrame = false;

                mLoadingGameAssets = true;
                // The two Load calls run inside this frame, bracketed by the game's
                // background-loading thread setup and stop calls.
                AskMyAvatarGame.SetupBackgroundLoadingThread(game_time);
                AskMyAvatarGame.LoadGlobalAssets(game_time);
                AskMyAvatarGame.LoadInGameAssets(game_time);
                AskMyAvatarGame.StopBackgroundLoadingThread();

                // Resetting elapsed time right after the long load keeps that load's duration out
                // of the next frame's elapsed time.
                AskMyAvatarGame.ResetElapsedTime();
            }

            mSplashScreenTimer += game_time.ElapsedGameTime;

            // With a minimum of 0 seconds this passes on the first update with nonzero elapsed
            // time, because the comparison is strict.
            if (mSplashScreenTimer > System.TimeSpan.FromSeconds(SPLASH_SCREEN_MIN_TIME))
            {
                mAllowUserToButtonThrough = true;
                // The automatic exit needs both asset sets loaded; until then the screen stays up
                // unless a button is pressed.
                if ((AskMyAvatarGame.AreGlobalAssetsLoaded()) && (AskMyAvatarGame.AreInGameAssetsLoaded()))
                {
                    ExitSplashScreen(game_time);
                }
            }         

            // Input is checked after the automatic exit; a second exit request in the same frame
            // is ignored because of mDisplayComplete.
            ProcessInput(game_time);
        }


        //---------------------------------------------------
        private void ProcessInput(GameTime game_time)
        {
            if (!mAllowUserToButtonThrough)
            { return; }

            // Check to see if the player pressed the A or Start button on any of the controllers.
            // If so, leave the splash screen.
            for (PlayerIndex playerIndex = PlayerIndex.One; playerIndex <= PlayerIndex.Four; playerIndex++)
            {
                // Pads are checked from One to Four, and the first one with A or Start held
                // triggers the exit; the break stops the scan there.
                GamePadState padState = GamePad.GetState(playerIndex);

                bool a_button_pressed = (padState.Buttons.A == ButtonState.Pressed);
                bool start_button_pressed = (GamePad.GetState(playerIndex).Buttons.Start == ButtonState.Pressed);

                if (a_button_pressed || start_button_pressed)
                {
                    ExitSplashScreen(game_time);
                    break;
                }
            }
        }


        //---------------------------------------------------
        public void DrawCompanyFullscreenLogo(SpriteBatch sprite_batch)
        {
            if (mCompanyLogoTexture != null)
            {
                // Every channel is set to 255 (255 * 1), so the logo is drawn untinted and fully
                // opaque.
                Color render_color = Color.White;
                render_color.R = (byte)(255 * 1);
                render_color.G = (byte)(255 * 1);
                render_color.B = (byte)(255 * 1);
                render_color.A = (byte)(255 * 1);


                Rectangle company_rect = new Rectangle(mCompanyLogoTexture_X, mCompanyLogoTexture_Y, mCompanyLogoTexture_Width, mCompanyLogoTexture_Height);

                // The caller must have already begun sprite_batch.
                sprite_batch.Draw(mCompanyLogoTexture, company_rect, render_color);
            }
        }

        //---------------------------------------------------
        public void DrawText(GraphicsDeviceManager graphics, SpriteBatch sprite_batch)
        {
            AskMyAvatarGame.IsFadeToBlackSystemActive();

            DrawCompanyFullscreenLogo(sprite_batch);

            // Arms the asset load for the next Update, but only until loading has started.
            if (mLoadingGameAssets == false)
            {
                mLoadGameAssetsNextFrame = true;
            }

        }


        //---------------------------------------------------
        public bool DisplayComplete()
        {
            return mDisplayComplete;
        }

        //---------------------------------------------------
        // Private Helpers.
        //---------------------------------------------------
        private void ExitSplashScreen(GameTime game_time)
        {
            // While a fade is active the request is dropped, and a later update retries because
            // both the asset check and the button check run every frame.
            if (AskMyAvatarGame.IsFadeToBlackSystemActive())
            { return; }


            if (mDisplayComplete == false)
            {
                mDisplayComplete = true;

                // Requested only on the first successful exit; later calls see mDisplayComplete
                // set and do nothing.
                AskMyAvatarGame.mGameTransitioners.TransitionFromSplashScreenToPressStartScreen(game_time);
            }
        }

    }
}
