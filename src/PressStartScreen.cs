/*
 * Runs the press start screen as a two-state machine driven by the game's Update and DrawText
 * calls. Initialize stores the game reference, picks a font for the current resolution and resets
 * to PRESS_START. In PRESS_START, each Update pulses the prompt's alpha and polls the four
 * gamepads. A press plays a 3D cue and raises a flag, and the same Update call turns that flag
 * into the LOADING_GAME state. From then on, every Update hands control to the game's
 * transitioner. DrawText follows the state: it draws the pulsing prompt and, once mFirstTimeIn is
 * false, a quit button.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using SynapseGaming.LightingSystem.Core;    // Needed for ISceneState

namespace AskMyAvatar
{
    public class PressStartScreen : IAudioEmitter
    {
        #region Constants
        /// <summary>
        /// Alpha bounds for the pulsing prompt, in byte units. Keeping the value between them lets
        /// DrawSubMenu_PressStart cast it to a byte without overflow.
        /// </summary>
        private const float PRESS_START_MIN_TRANSPARENCY = 70;
        private const float PRESS_START_MAX_TRANSPARENCY = 255;
        /// <summary>
        /// Not const because UpdateTransparency flips its sign at each bound. The sign survives
        /// ResetToPressStartScreen, so a reset may start with a falling step that is at once
        /// clamped back to the minimum and flipped.
        /// </summary>
        private float PRESS_START_TRANSPARENCY_SPEED = 8;
        /// <summary>
        /// Fraction of screen width at which the quit button is drawn.
        /// </summary>
        private float BACK_BUTTON_POSITION_X = 0.455f;
        /// <summary>
        /// Screen-height fraction for the prompt when mFirstTimeIn is false, placing it above the
        /// 0.88 row that the quit button then uses.
        /// </summary>
        private float LOADING_TEXT_POSITION_WHEN_NOT_FIRST_TIME_IN = 0.82f;
        #endregion

        #region Variables - Reference Pointers
        private AskMyAvatarGame askmyavatar_game;     // Reference Pointer to current game
        #endregion

        #region Variables - Coordinate System
        #region IAudioEmitter Variables
        private Vector3 position;
        private Vector3 forward;
        private Vector3 up;
        private Vector3 velocity;
        #endregion
        #endregion

        #region Variables - States
        /// <summary>
        /// Update and DrawText both branch on this. Only Update moves it from PRESS_START to
        /// LOADING_GAME, and ResetToPressStartScreen moves it back.
        /// </summary>
        public Actions mState;
        public enum Actions
        {
            PRESS_START,
            LOADING_GAME,
            Count
        }
        #endregion

        #region Variables - Optimization Related
        /// <summary>
        /// Initialize sets this true. While it is true, the prompt sits lower at 0.88 of screen
        /// height, and neither the quit button nor the quit input is active.
        /// </summary>
        public bool mFirstTimeIn;
        #endregion

        #region Variables - User Input (Pulsating Effect When There are no Selected Characters)
        private SpriteFont mFontToUse;               // it will either be .mcFont_18 or .mcFont_24
        /// <summary>
        /// Current alpha of the prompt, held between the min and max constants by
        /// UpdateTransparency.
        /// </summary>
        float mPressStartTransparency;
        #endregion

        #region Variables - Miscellaneous
        /// <summary>
        /// Set by ProcessInput_PressStart when a gamepad press is accepted. It blocks further input
        /// and hides the prompt in drawing. The post-switch check in Update clears it in that same
        /// call.
        /// </summary>
        bool mWaitUntilAudioIsCompleteBeforeMovingOnToLoadGame;
        #endregion

        #region Reference Pointer COMPONENT
        public AskMyAvatarGame AskMyAvatarGame
        {
            get { return askmyavatar_game; }
            set { askmyavatar_game = value; }
        }
        #endregion

        #region IAudioEmitter
        public Vector3 Position
        {
            get { return this.position; }
            set { this.position = value; }
        }

        public Vector3 Forward
        {
            get { return this.forward; }
            set { this.forward = value; }
        }

        public Vector3 Up
        {
            get { return this.up; }
            set { this.up = value; }
        }

        public Vector3 Velocity
        {
            get { return this.velocity; }
            protected set { this.velocity = value; }
        }
        #endregion 

        /// <summary>
        /// Must run before Update or DrawText, since both use the game reference stored here and
        /// the font picked by SetVarsBasedOnResolution.
        /// </summary>
        public void Initialize(AskMyAvatarGame askmyavatar)
        {
            #region Initialize Variables
            AskMyAvatarGame = askmyavatar;
            mFirstTimeIn = true;
            SetVarsBasedOnResolution();
            ResetToPressStartScreen();
            #endregion 
        }
        #region Functions - Per Scene
        private void SetVarsBasedOnResolution()
        {
            // Hi-def text assets get mcFont_24, otherwise mcFont_18. This runs again after a
            // resolution change, so the prompt is measured with the font in use.
            if (AskMyAvatarGame.ShouldUseHiDefAssets_ForText() == true)
            {
                mFontToUse = AskMyAvatarGame.mcFont_24;
            }
            else
            {
                mFontToUse = AskMyAvatarGame.mcFont_18;
            }
        }
        #endregion
        #region Functions - Per Start
        /// <summary>
        /// Returns to the prompt with the dimmest alpha and the press flag cleared, but leaves
        /// mFirstTimeIn and the pulse direction unchanged.
        /// </summary>
        public void ResetToPressStartScreen()
        {
            mState = Actions.PRESS_START;

            mPressStartTransparency = PRESS_START_MIN_TRANSPARENCY;
            mWaitUntilAudioIsCompleteBeforeMovingOnToLoadGame = false;
        }
        #endregion

        #region Load / Unload
        public void LoadContent()
        {
            LoadContentBasedOnResolution();               
        }
        #region Functions - Content Loading
        private void LoadContentBasedOnResolution()
        {
        }
        #endregion

        #region Functions - Content Reloading When Resolution Changes
        /// <summary>
        /// Content is reloaded first and the font choice refreshed after, so the variables are set
        /// from the assets of the new resolution.
        /// </summary>
        public void VideoResolutionChanged(bool is_swapping_hi_low_res_textures)
        {
            // -------------------------------------------------------
            // --- Make sure font and textures are of the right size -
            // -------------------------------------------------------              
            LoadContentBasedOnResolution();

            // ---------------------------------------------------
            // --- Set Vars after Hi/Low Res Textures are Loaded -
            // ---------------------------------------------------
            SetVarsBasedOnResolution();
        }
        #endregion

        public void UnloadContent()
        {

        }
        #endregion

        #region Update
        public void Update(GameTime game_time)
        {            
            // In PRESS_START the alpha pulse runs before input polling. In LOADING_GAME the
            // transitioner is called again on every frame.
            switch (mState)
            {
                case Actions.PRESS_START:
                    {
                        UpdateTransparency(game_time);
                        ProcessInput_PressStart(game_time);
                        break;
                    }
                case Actions.LOADING_GAME:
                    {
                        AskMyAvatarGame.mGameTransitioners.TransitionFromPressStartScreenToLoadingGame(game_time);
                        break;
                    }
            }

            // ----------------------------------------------------------
            //  - Transition into next state only after audi is completed
            // ----------------------------------------------------------
            if (mState == Actions.PRESS_START)
            {
                // This check runs after the switch, so a press detected by ProcessInput_PressStart
                // in this same call moves the screen to LOADING_GAME at once. The screen is
                // cleared to black and the transitioner is called here first, then from the switch
                // on later frames.
                if (mWaitUntilAudioIsCompleteBeforeMovingOnToLoadGame == true)
                {
                    mWaitUntilAudioIsCompleteBeforeMovingOnToLoadGame = false;
                    mState = Actions.LOADING_GAME;                    
                    AskMyAvatarGame.GraphicsDevice.Clear(Color.Black);
                    AskMyAvatarGame.mGameTransitioners.TransitionFromPressStartScreenToLoadingGame(game_time);
                }
            }
        }
        private void UpdateTransparency(GameTime game_time)
        {
            // No pulse runs while the fade-to-black system is active, so the alpha holds its value
            // through the fade.
            if (AskMyAvatarGame.IsFadeToBlackSystemActive() == true)
            {
                return;
            }

            // Adds the step GetFrameBasedTimer returns for the signed speed, and on overshoot
            // clamps the alpha and negates the speed. For example, with speed 8 and a step of 8,
            // 250 becomes 258, is clamped to 255, and the speed turns to -8, so later frames fall
            // toward 70.
            float fValueToChange = AskMyAvatarGame.GetFrameBasedTimer(game_time, PRESS_START_TRANSPARENCY_SPEED);
            mPressStartTransparency += fValueToChange;

            if (mPressStartTransparency > PRESS_START_MAX_TRANSPARENCY)
            {
                mPressStartTransparency = PRESS_START_MAX_TRANSPARENCY;
                PRESS_START_TRANSPARENCY_SPEED = -PRESS_START_TRANSPARENCY_SPEED;
            }
            else if (mPressStartTransparency < PRESS_START_MIN_TRANSPARENCY)
            {
                mPressStartTransparency = PRESS_START_MIN_TRANSPARENCY;
                PRESS_START_TRANSPARENCY_SPEED = -PRESS_START_TRANSPARENCY_SPEED;
            }
        }
        private void ProcessInput_PressStart(GameTime game_time)
        {
            // Input is ignored during a fade, in free-camera debug mode, and once a press has been
            // accepted, so the start cue cannot be replayed.
            if (AskMyAvatarGame.IsFadingToBlack() == true ||
                AskMyAvatarGame.IsDebugMenu_FreeCam() == true)
            {
                return;
            }
            if (mWaitUntilAudioIsCompleteBeforeMovingOnToLoadGame == true)
            {
                return;
            }

            // ---------------------------------
            // --- Check Controllers for Input -
            // ---------------------------------
            bool pressStartCheck = false;

            // Polls pads One to Four in order. The first pad with A or Start pressed marks
            // keyboard entry false, is passed to PressStartActivated and stops the loop, so a
            // later pad pressed in the same frame is ignored.
            for (PlayerIndex player = PlayerIndex.One; player <= PlayerIndex.Four; player++)
            {
                GamePadState state = GamePad.GetState( player );
                GamePadButtons buttons = state.Buttons;
                if ((buttons.A == ButtonState.Pressed) || (GamePad.GetState(player).Buttons.Start == ButtonState.Pressed))
                {
                    pressStartCheck = true;
                    AskMyAvatarGame.mUserIsEnteringGameWithKeyboard = false;
                    AskMyAvatarGame.PressStartActivated(player);
                    break;
                }
            }
            // -------------------------------------
            // --- Press Start Audio And Animation -
            // -------------------------------------
            if (pressStartCheck == true)
            {
                // The cue is played at the game's audio camera object, not at this screen's
                // emitter position.
                AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_PressStart, AskMyAvatarGame.GetAudioCameraObject());                
                mWaitUntilAudioIsCompleteBeforeMovingOnToLoadGame = true;
            }

            // --------------------------
            // --- Quit With Back Button 
            // --------------------------
            if (mFirstTimeIn == false)
            {
                // Quit is checked separately from the start press, and only when mFirstTimeIn is
                // false, using the key and button of the Quit entry in mFeaturesInterface.
                if ((AskMyAvatarGame.KeyWasJustPressed( AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Quit.mKey) == true) ||
                    (AskMyAvatarGame.ButtonWasJustPressed(AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Quit.mButton) == true))
                {
                    AskMyAvatarGame.EXIT_GAME();
                }
            }
        }
        #endregion

        #region Drawing
        public void DrawText(GraphicsDeviceManager graphics, SpriteBatch sprite_batch)
        {
            switch (mState)
            {
                case Actions.PRESS_START:
                    {
                        DrawSubMenu_PressStart(graphics, sprite_batch);
                        break;
                    }
                case Actions.LOADING_GAME:
                    {
                        DrawText_LoadingArcade(graphics, sprite_batch);
                        break;
                    }
            }
        }
        private void DrawSubMenu_PressStart(GraphicsDeviceManager graphics, SpriteBatch sprite_batch)
        {
            // -------------------
            // - Set Background -
            // -------------------
            AskMyAvatarGame.GraphicsDevice.Clear(Color.Black);
            // The screen is cleared before this test, so only black is drawn during a fade. After
            // a press, the logo still draws but the prompt and quit button are hidden.
            if (AskMyAvatarGame.IsFadeToBlackSystemActive() == true)
            {
                return;
            }
            // -------------
            // - Game Logo -
            // -------------
            AskMyAvatarGame.DrawGameLogo(sprite_batch);

            if (mWaitUntilAudioIsCompleteBeforeMovingOnToLoadGame == true)
            {
                return;
            }
            // -----------------------------
            // - Draw Text for Press Start - 
            // -----------------------------  
            Color use_this_color = Color.White;
            // checked makes the byte cast throw OverflowException outside 0 to 255.
            // UpdateTransparency and ResetToPressStartScreen keep the value within 70 to 255, and
            // any fraction is truncated.
            use_this_color.A = checked((byte)(mPressStartTransparency));

            string font_msg = "PRESS START";
            int player_1_start_x = AskMyAvatarGame.gScreenSize_Width / 2; 
            int player_1_start_y = 0;
            if( mFirstTimeIn )
            {
                // On first entry the prompt sits at 0.88 of screen height. Later entries use 0.82
                // so the quit button can take the 0.88 row.
                player_1_start_y = (int)(0 + AskMyAvatarGame.gScreenSize_Height * 0.88f);
            }
            else
            {
                player_1_start_y = (int)(0 + AskMyAvatarGame.gScreenSize_Height * LOADING_TEXT_POSITION_WHEN_NOT_FIRST_TIME_IN);
            }
            Vector2 stringPosition = new Vector2( player_1_start_x, player_1_start_y);
            Vector2 stringWidth = mFontToUse.MeasureString( font_msg );
            // Subtracting half the measured size centers the text horizontally, and Y is then
            // restored so the text's top sits on the chosen row. For example, on a 1280 by 720
            // screen at first entry, x is 640 minus half the text width and y is 633.
            stringPosition -= (stringWidth / 2.0f);
            stringPosition.Y = player_1_start_y;
            AskMyAvatarGame.DrawStringWithShadow(sprite_batch, mFontToUse, font_msg, stringPosition, use_this_color); 

            // ---------------
            // - Back Button -
            // ---------------
            if (mFirstTimeIn == false)
            {
                // The quit button shares the prompt's pulsing color and sits at 0.455 of screen
                // width on the 0.88 row.
                int back_button_x = (int)(AskMyAvatarGame.gScreenSize_Width * BACK_BUTTON_POSITION_X);
                int back_button_y = (int)(AskMyAvatarGame.gScreenSize_Height * 0.88f);
                AskMyAvatarGame.mFeaturesInterface.DrawButton(sprite_batch,
                                                              AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Quit,
                                                              back_button_x, back_button_y, use_this_color);
            }
        }

        /// <summary>
        /// Drawn for LOADING_GAME: only the black background and the logo, with no text.
        /// </summary>
        public void DrawText_LoadingArcade(GraphicsDeviceManager graphics, SpriteBatch sprite_batch)
        {         
            // -------------------
            // - Set Background -
            // -------------------
            AskMyAvatarGame.GraphicsDevice.Clear(Color.Black);
            // -------------
            // - Game Logo -
            // -------------
            AskMyAvatarGame.DrawGameLogo(sprite_batch);
        }
        #endregion
    }
}
