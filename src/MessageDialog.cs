/*
 * Shows a modal message box with a header, a multi-line body and an OK button, and exposes
 * settable position vectors through IAudioEmitter. Enable stores the text, counts its lines to
 * pick the body's vertical start, forces the dim screen on while remembering its earlier state,
 * and blocks input for 300 ms. Update passes to ProcessInput, which waits out that block and then
 * closes the dialog through the game when Continue or Back is pressed. Disable restores the dim
 * state and flushes input. Drawing lays everything out as fractions of the resolution-scaled
 * background, which is centered on screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AskMyAvatar
{
    public class MessageDialog : IAudioEmitter
    {
        private AskMyAvatarGame askmyavatar_game;
        /// <summary>
        /// These backing fields change only through the properties below, and Velocity's setter is
        /// protected.
        /// </summary>
        private Vector3 position;
        private Vector3 forward;
        private Vector3 up;
        private Vector3 velocity;

        private string mCurrentMessageText = "";
        private string mCurrentHeader = "";

        private bool mMessageDialogEnabled;
        /// <summary>
        /// Milliseconds during which input is ignored after Enable.
        /// </summary>
        private float PROCESS_INPUT_TIME_BLOCKAGE = 300;
        private TimeSpan mProcessInputTimer = TimeSpan.Zero;
        
        private Texture2D mMessageDialogBackground;

        /// <summary>
        /// Layout values are fractions of the scaled background's width or height, measured from
        /// its top-left corner; the header's Y is the exception and is a fraction of the full
        /// screen height.
        /// </summary>
        private float TEXT_POSITION_X = .48f;
        /// <summary>
        /// Bodies with more lines start higher. Two and three lines share 0.35.
        /// </summary>
        private float TEXT_POSITION_FOR_1_LINE_Y = .40f;
        private float TEXT_POSITION_FOR_2_LINES_Y = .35f;
        private float TEXT_POSITION_FOR_3_LINES_Y = .35f;
        private float TEXT_POSITION_FOR_4_LINES_Y = .32f;
        private float TEXT_POSITION_FOR_5_LINES_Y = .30f;

        private float HEADER_POSITION_X = .18f;
        private float HEADER_POSITION_Y = .329f;

        private float OK_BUTTON_POSITION_X = .35f;
        private float OK_BUTTON_POSITION_Y = .82f;

        /// <summary>
        /// True when the dim screen was already on before Enable, so Disable leaves it on.
        /// </summary>
        private bool mEnableDimScreenWhenExiting = false;

        // Number of lines in the text that we shall display:
        private int mNumLinesInText = 0;

        // Updated with mTextPositionStartY
        private float mTextPositionStartY;

        public AskMyAvatarGame AskMyAvatarGame
        {
            get { return askmyavatar_game; }
            set { askmyavatar_game = value; }
        }

        public Microsoft.Xna.Framework.Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Microsoft.Xna.Framework.Vector3 Forward
        {
            get { return forward; }
            set { forward = value; }
        }

        public Microsoft.Xna.Framework.Vector3 Up
        {
            get { return up; }
            set { up = value; }
        }

        public Microsoft.Xna.Framework.Vector3 Velocity
        {
            get { return velocity; }
            protected set { velocity = value; }
        }

        public void Initialize(AskMyAvatarGame askmyavatar)
        {
            this.AskMyAvatarGame = askmyavatar;
            mMessageDialogEnabled = false;
            mCurrentMessageText = "";

            mEnableDimScreenWhenExiting = false;

            mProcessInputTimer = TimeSpan.Zero;

            mNumLinesInText = 0;
            mTextPositionStartY = TEXT_POSITION_FOR_1_LINE_Y;
        }

        public void LoadContent()
        {
            LoadTexturesBasedOnResolution();
        }

        public void LoadTexturesBasedOnResolution()
        {
            // Loads the background through the game's helper. VideoResolutionChanged calls this
            // again and ignores its argument.
            this.AskMyAvatarGame.JustLoadObjectProperly(ref mMessageDialogBackground, @"Textures/DialogBoxes/MessageDialog"); 
        }

        public void VideoResolutionChanged(bool is_swapping_hi_low_res_textures)
        {
            LoadTexturesBasedOnResolution();
        }

        public void UnloadContent()
        {
            if (mMessageDialogBackground != null)
            {
                mMessageDialogBackground.Dispose();
                mMessageDialogBackground = null;
            }     
        }

        public void Update(GameTime game_time)
        {
            if (mMessageDialogEnabled)
            {
                UpdateDialogBox(game_time);
            }
        }

        private void UpdateDialogBox(GameTime game_time)
        {
            ProcessInput(game_time);
        }

        public void Enable(string message_text, string header_text)
        {
            // While the editor is attached, Enable returns without showing anything or touching
            // the dim screen.
            if (AskMyAvatarGame.mSceneInterface.Editor != null &&
                AskMyAvatarGame.mSceneInterface.Editor.EditorAttached == true)
            {
                return;
            }
        
            mEnableDimScreenWhenExiting = false;
            // Records the earlier dim state before forcing the dim screen on.
            if (this.AskMyAvatarGame.IsDimScreenEnabled())
            {
                mEnableDimScreenWhenExiting = true;
            }

            this.AskMyAvatarGame.EnableDimScreen();

            mMessageDialogEnabled = true;
            mCurrentMessageText = message_text;
            mCurrentHeader = header_text;

            // Calculate the number of lines in text:
            mNumLinesInText = 1;
            int startIndex = 0;
            // Counts newline characters: each '\n' found adds a line, and the search restarts just
            // past it. "A\nB\nC" gives 3 lines and a start of 0.35. A null message throws here
            // after the dialog has already been marked enabled.
            while ((startIndex = message_text.IndexOf('\n', startIndex)) != -1)
            {
                mNumLinesInText++;
                startIndex++;
            }

            // Automatically determine position of text based upon number of lines:
            if(mNumLinesInText == 1)
            {
                mTextPositionStartY = TEXT_POSITION_FOR_1_LINE_Y;
            }
            else if (mNumLinesInText == 2)
            {
                mTextPositionStartY = TEXT_POSITION_FOR_2_LINES_Y;
            }
            else if (mNumLinesInText == 3)
            {
                mTextPositionStartY = TEXT_POSITION_FOR_3_LINES_Y;
            }
            else if (mNumLinesInText == 4)
            {
                mTextPositionStartY = TEXT_POSITION_FOR_4_LINES_Y;
            }
            else if (mNumLinesInText == 5)
            {
                mTextPositionStartY = TEXT_POSITION_FOR_5_LINES_Y;
            }
            else
            {
                // Default to 5 lines for now.
                mTextPositionStartY = TEXT_POSITION_FOR_5_LINES_Y;
            }

            // Take into account time for initializing system upon entere message dialog
            mProcessInputTimer = TimeSpan.FromMilliseconds(PROCESS_INPUT_TIME_BLOCKAGE);
        }

        public void Disable()
        {
            mMessageDialogEnabled = false;
            // Turns the dim screen off only if this dialog turned it on.
            if (mEnableDimScreenWhenExiting == false)
            {
                this.AskMyAvatarGame.DisableDimScreen();
            }

            // Flushes input state through the game every time the dialog closes.
            this.AskMyAvatarGame.FlushKeyboardAndController();
        }

        public bool IsEnabled()
        {
            return mMessageDialogEnabled;
        }

        public void DrawText(SpriteBatch sprite_batch)
        {
            if (mMessageDialogEnabled)
            {
                DrawMessageDialogInfo(sprite_batch);      
            }
        }

        public void DrawMessageDialogInfo(SpriteBatch sprite_batch)
        {
            // Define color:
            float transparency = 255;
            // While the pause menu is open, the background, text and button are all drawn at the
            // disabled-button alpha instead of 255.
            if (this.AskMyAvatarGame.IsPauseMenuEnabled())
            {
                transparency = Globals.BUTTON_DISABLED_TRANSPARENCY;
            }

            Color use_color_text = Color.White;
            use_color_text.A = (byte)(transparency);
            Color use_color_text_border = Color.Black;
            use_color_text_border.A = (byte)(transparency);

            // Calculate positions:
            int background_height = this.AskMyAvatarGame.CalculateHeightBasedOnResolution_ForHighResTextures(mMessageDialogBackground.Height);
            // Worked example: a background scaled to 800x400 on a screen centered at (640,360)
            // starts at (240,160).
            int background_width = this.AskMyAvatarGame.CalculateWidthBasedOnResolution_ForHighResTextures(mMessageDialogBackground.Width);

            int start_x = this.AskMyAvatarGame.SCREEN_WIDTH_CENTER - (background_width / 2);
            int start_y = this.AskMyAvatarGame.SCREEN_HEIGHT_CENTER - (background_height / 2);

            // Draw background:
            sprite_batch.Draw(mMessageDialogBackground,
                              new Rectangle(start_x, start_y, background_width, background_height),
                              null, use_color_text);                                   

            // Draw header:
            int header_text_position_x = (int)(start_x + (background_width * HEADER_POSITION_X));
            // Unlike the body and the button, the header's Y comes from the screen height, not
            // from start_y.
            int header_text_position_y = (int)(0 + (this.AskMyAvatarGame.gScreenSize_Height * HEADER_POSITION_Y));
            this.AskMyAvatarGame.DrawStringWithShadow(sprite_batch, this.AskMyAvatarGame.mcFont_18,
                                                      mCurrentHeader, new Vector2(header_text_position_x, header_text_position_y),
                                                      use_color_text_border);

            // Draw text:
            int text_position_x = (int)(start_x + (background_width * TEXT_POSITION_X));
            int text_position_y = (int)(start_y + (background_height * mTextPositionStartY));

            Vector2 text_to_display_size = this.AskMyAvatarGame.mcFont_12.MeasureString(mCurrentMessageText);
            // In the example, X is 240 + 800*0.48 = 624 minus half the measured text width, so the
            // body is centered on that point. One line puts Y at 160 + 400*0.40 = 320.
            text_position_x = text_position_x - (((int)text_to_display_size.X) / 2);    // Center horizontal
            Vector2 text_draw_position = new Vector2(text_position_x, text_position_y);
            
            // Draw:
            try
            {
            // Any exception while drawing the body is swallowed, so the OK button is still drawn.
            this.AskMyAvatarGame.DrawStringWithShadow(sprite_batch, this.AskMyAvatarGame.mcFont_12,
                                                      mCurrentMessageText, text_draw_position, 
                                                      use_color_text_border);
            }
            catch
            {
            }
            
            // Draw selections:
            int button_position_x = (int)(start_x + (background_width * OK_BUTTON_POSITION_X));
            // In the example, the OK button goes at (240 + 280, 160 + 328) = (520, 488).
            int button_position_y = (int)(start_y + (background_height * OK_BUTTON_POSITION_Y));
            this.AskMyAvatarGame.mFeaturesInterface.DrawButton(sprite_batch,
                                                               this.AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_OK, 
                                                               button_position_x, button_position_y, use_color_text);
        }

        private void ProcessInput(GameTime game_time)
        {
            // Don't process during fading, it'll show up after.
            if (this.AskMyAvatarGame.IsFadingToBlack() == true)
            {
                return;
            }

            // The input block counts down only on frames that are not fading to black. With frames
            // of about 16.7 ms, 300 ms lasts about 18 frames.
            mProcessInputTimer = mProcessInputTimer - game_time.ElapsedGameTime;

            if (mProcessInputTimer > TimeSpan.Zero)
            {
                return;
            }

            // Clamped so the timer does not keep going negative.
            mProcessInputTimer = TimeSpan.Zero;

            if (this.AskMyAvatarGame.KeyWasJustPressed(this.AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Continue.mKey) ||
                this.AskMyAvatarGame.ButtonWasJustPressed(this.AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Continue.mButton) || 
                this.AskMyAvatarGame.KeyWasJustPressed(this.AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Back.mKey) ||
                this.AskMyAvatarGame.ButtonWasJustPressed(this.AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Back.mButton))
            {
                // Continue and Back, on keyboard or controller, both play the back-selection cue
                // and close the dialog through the game's DisableMessageDialog.
                this.AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_BackSelection, this.AskMyAvatarGame.GetAudioCameraObject());
                this.AskMyAvatarGame.DisableMessageDialog(game_time);
            }
        }

        public string GetCurrentMessage()
        {
            return mCurrentMessageText;
        }

        public Texture2D GetmMessageDialogTexture()
        {
            return mMessageDialogBackground;
        }
    }
}
