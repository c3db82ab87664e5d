/*
 * Shows one avatar's question in a dialog box and turns the player's Yes or No press into a
 * recorded answer. Enable stores the message, picks a vertical start from its line count and
 * restarts a typewriter animation. While the dialog is enabled, Update waits out a short input
 * block, then either finishes the animation or records the answer with QuestionManager, updates
 * and periodically saves scores, and opens the stats dialog. DrawText draws the scaled background,
 * the avatar name, the revealed part of the message and the two button prompts, each placed as a
 * fraction of the background's drawn size. Initialize must run before Enable, and LoadContent
 * before drawing, because Enable uses the stored game reference and drawing reads the background
 * texture's size.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;
using EasyStorage;
using Microsoft.Xna.Framework.Net;

namespace AskMyAvatar
{
    public class AvatarDialog : IAudioEmitter
    {
        /// <summary>
        /// Message being shown, with non-breaking spaces already replaced; its length is the end
        /// point of the text animation.
        /// </summary>
        string mCurrentMessageText = "";
        /// <summary>
        /// Index of the avatar whose question is shown; -1 until Enable sets it.
        /// </summary>
        public int mAvatarIndex = -1;
        /// <summary>
        /// Milliseconds during which Yes and No presses are ignored, after Enable and after each
        /// answer; 30 ms is under two updates at 60 updates a second.
        /// </summary>
        private float PROCESS_INPUT_TIME_BLOCKAGE = 30.0f;
        private TimeSpan mProcessInputTimer = TimeSpan.Zero;
        /// <summary>
        /// Count of '\n'-separated lines in the current message; Enable uses it to choose
        /// mStartMessageYPos.
        /// </summary>
        private int mNumLinesInMessage = 1;

        /// <summary>
        /// Top of the dialog box as a fraction of screen height; for example, a 720-pixel-high
        /// screen puts the box's top at row 486.
        /// </summary>
        private float MESSAGE_DIALOG_Y = 0.675f;
        /// <summary>
        /// The position constants below are fractions of the drawn background's width or height,
        /// added to its top-left corner, so the layout scales with the background.
        /// </summary>
        private float GAMERTAG_POSITION_X = 0.055f;
        private float GAMERTAG_POSITION_Y = 0.02f;
        private float MESSAGE_POSITION_X = 0.08f;
        /// <summary>
        /// Start heights for one, two and three lines, as fractions of the box height; more lines
        /// start higher, 0.3 for one line versus 0.21 for three.
        /// </summary>
        private float MESSAGE_POSITION_Y_1_LINE = 0.3f;
        private float MESSAGE_POSITION_Y_2_LINES = 0.25f;
        private float MESSAGE_POSITION_Y_3_LINES = 0.21f;
        private float MESSAGE_DIALOG__YES_BUTTON_POSITION_X = 0.61f;
        private float MESSAGE_DIALOG__YES_BUTTON_POSITION_Y = 0.53f;
        private float MESSAGE_DIALOG__NO_BUTTON_POSITION_X = 0.81f;
        private float MESSAGE_DIALOG__NO_BUTTON_POSITION_Y = 0.53f;

        // this is how many lines are supported/tested during development
        public const int MIN_LINES_SUPPORTED = 1;
        public const int MAX_LINES_SUPPORTED = 3;
        /// <summary>
        /// Number of answers after which the score file is written, instead of only flagging that a
        /// save is pending.
        /// </summary>
        private const int MAX_QUESTIONS_BEFORE_SAVING_FILE = 5;

        private AskMyAvatarGame askmyavatar_game;
        private Vector3 position;
        private Vector3 forward;
        private Vector3 up;
        private Vector3 velocity;

        #region Properties
        public AskMyAvatarGame AskMyAvatarGame
        {
            get { return askmyavatar_game; }
            set { askmyavatar_game = value; }
        }

        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Vector3 Forward
        {
            get { return forward; }
            set { forward = value; }
        }

        public Vector3 Up
        {
            get { return up; }
            set { up = value; }
        }

        /// <summary>
        /// Only this class or a subclass can set Velocity, and this class never does, so it stays
        /// zero.
        /// </summary>
        public Vector3 Velocity
        {
            get { return velocity; }
            protected set { velocity = value; }
        }
        #endregion

        /// <summary>
        /// Cached from the play field in Initialize; answers are recorded through it.
        /// </summary>
        QuestionManager mQuestionManager = null;

        private bool mAvatarDialogEnabled;
        /// <summary>
        /// QuestionManager also word-wraps question text with this font, so wrapping and drawing
        /// use the same measurements.
        /// </summary>
        public SpriteFont mMessageFont;

        /// <summary>
        /// Answers counted since the last save; reset to 0 when it reaches five, and by
        /// QuestionManager.ShowAchievement after a milestone save.
        /// </summary>
        public int mQuestionsAnswered = 0;

        #region Animated Text
        private Texture2D mAvatarDialogBackground = null;
        private float mStartMessageYPos = 0f;
        /// <summary>
        /// Typewriter state: how many characters of the message are revealed, the countdown to the
        /// next character, and whether the whole text is showing.
        /// </summary>
        private struct tAnimatedTextInfo
        {
            /// <summary>
            /// Delay in milliseconds between characters; any update longer than 0.5 ms drives the
            /// timer below zero, so in practice one character is revealed per update.
            /// </summary>
            public const float ANIMATION_DELAY_SPEED = 0.5f;
            public bool mAnimationComplete;
            public int mCharacterCount;
            public TimeSpan mTimer;
            public void Init()
            {
                mAnimationComplete = false;
                mCharacterCount = 0;
                mTimer = TimeSpan.Zero;
            }
        }
        private tAnimatedTextInfo mAnimatedText;


        #endregion

        /// <summary>
        /// Resets all dialog state and caches the play field's QuestionManager, so that manager
        /// must already exist.
        /// </summary>
        public void Initialize(AskMyAvatarGame askmyavatar)
        {
            this.AskMyAvatarGame = askmyavatar;
            mQuestionManager = this.AskMyAvatarGame.mPlayField.mQuestionManager;

            mAvatarDialogEnabled = false;
            mCurrentMessageText = "";
            mAvatarIndex = -1;
            mMessageFont = AskMyAvatarGame.mcFont_12;
            mProcessInputTimer = TimeSpan.Zero;
            mQuestionsAnswered = 0;

            mAnimatedText.Init();
        }

        public void LoadContent()
        {
            LoadTexturesBasedOnResolution();
        }

        /// <summary>
        /// Fills mAvatarDialogBackground through the ref argument; VideoResolutionChanged repeats
        /// this load and does not use its flag.
        /// </summary>
        public void LoadTexturesBasedOnResolution()
        {
            this.AskMyAvatarGame.JustLoadObjectProperly(ref mAvatarDialogBackground, "Textures/DialogBoxes/AvatarDialog");
        }
        public void VideoResolutionChanged(bool is_swapping_hi_low_res_textures)
        {
            LoadTexturesBasedOnResolution();
        }

        /// <summary>
        /// DrawMessageDialogInfo reads this texture's size, so LoadContent must run again before
        /// the dialog is drawn after an unload.
        /// </summary>
        public void UnloadContent()
        {
            if (mAvatarDialogBackground != null)
            {
                mAvatarDialogBackground.Dispose();
                mAvatarDialogBackground = null;
            }
        }

        /// <summary>
        /// While the pause menu or the stats dialog is up, neither input nor the text animation
        /// advances, so the dialog stays frozen under those overlays.
        /// </summary>
        public void Update(GameTime game_time)
        {
            if (this.AskMyAvatarGame.IsPauseMenuEnabled() ||
                this.AskMyAvatarGame.IsStatsDialogEnabled())
            {
                return;
            }

            if (mAvatarDialogEnabled)
            {
                UpdateDialogBox(game_time);
                UpdateAnimatedTextTimer(game_time);
            }
        }

        private void UpdateDialogBox(GameTime game_time)
        {
            ProcessInput(game_time);
        }

        /// <summary>
        /// Example with "Hi" (length 2): the count goes to 1, then 2, then 3; 3 exceeds 2, so
        /// CompleteAnimatedText sets it back to 2, and Substring in drawing never reads past the
        /// end.
        /// </summary>
        private void UpdateAnimatedTextTimer(GameTime game_time)
        {
            if (mAnimatedText.mAnimationComplete)
            {
                return;
            }

            mAnimatedText.mTimer -= game_time.ElapsedGameTime;
            if (mAnimatedText.mTimer < TimeSpan.Zero)
            {
                mAnimatedText.mTimer = TimeSpan.FromMilliseconds(tAnimatedTextInfo.ANIMATION_DELAY_SPEED);

                mAnimatedText.mCharacterCount++;
                if (mAnimatedText.mCharacterCount > mCurrentMessageText.Length)
                {
                    CompleteAnimatedText();
                }
            }
        }

        /// <summary>
        /// Shows the full text at once; the first Yes or No press while the text is still animating
        /// calls this instead of answering.
        /// </summary>
        public void CompleteAnimatedText()
        {
            mAnimatedText.mCharacterCount = mCurrentMessageText.Length;
            mAnimatedText.mAnimationComplete = true;
        }

        /// <summary>
        /// When a scene editor is attached, returns before playing the sound or changing any state,
        /// so the dialog stays closed.
        /// </summary>
        public void Enable(string message_text, int avatar_index)
        {
            if (this.AskMyAvatarGame.mSceneInterface.Editor != null &&
                this.AskMyAvatarGame.mSceneInterface.Editor.EditorAttached)
            {
                return;
            }

            this.AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_QuestionEnabled, this.AskMyAvatarGame.GetAudioCameraObject());

            mAvatarDialogEnabled = true;
            mCurrentMessageText = message_text;

            if (mCurrentMessageText.Contains("\u00A0"))   // remove non-breaking spaces
            {
                mCurrentMessageText = mCurrentMessageText.Replace("\u00A0", " ");
            }

            mAvatarIndex = avatar_index;

            mProcessInputTimer = TimeSpan.FromMilliseconds(PROCESS_INPUT_TIME_BLOCKAGE);

            // Example: "Hi,\nWhat is up?" splits into 2 lines and gets start height 0.25; four or
            // more lines use the three-line height.
            mNumLinesInMessage = mCurrentMessageText.Split('\n').Length;
            if (mNumLinesInMessage == 1)
            {
                mStartMessageYPos = MESSAGE_POSITION_Y_1_LINE;
            }
            else if (mNumLinesInMessage == 2)
            {
                mStartMessageYPos = MESSAGE_POSITION_Y_2_LINES;
            }
            else if (mNumLinesInMessage == 3)
            {
                mStartMessageYPos = MESSAGE_POSITION_Y_3_LINES;
            }
            else
            {
                mStartMessageYPos = MESSAGE_POSITION_Y_3_LINES;
            }

            // Restarts from zero characters with a zero timer, so the first update with any
            // elapsed time reveals the first character.
            mAnimatedText.Init();

        }

        /// <summary>
        /// Does not clear the message or the animation state; the next Enable resets them.
        /// </summary>
        public void Disable()
        {
            mAvatarDialogEnabled = false;

            this.AskMyAvatarGame.FlushKeyboardAndController();
        }

        public bool IsEnabled()
        {
            return mAvatarDialogEnabled;
        }

        public void DrawText(SpriteBatch sprite_batch)
        {
            if (mAvatarDialogEnabled)
            {
                DrawMessageDialogInfo(sprite_batch);
            }
        }

        /// <summary>
        /// Draws the background, name, message, Yes prompt and No prompt in that order, so the text
        /// and buttons paint over the background.
        /// </summary>
        public void DrawMessageDialogInfo(SpriteBatch sprite_batch)
        {
            // Byte 255 is full opacity; under the pause menu or stats dialog, every part is drawn
            // with Globals.BUTTON_DISABLED_TRANSPARENCY as its alpha instead.
            float alpha_percentage = 255.0f;
            if (this.AskMyAvatarGame.IsPauseMenuEnabled() ||
                this.AskMyAvatarGame.IsStatsDialogEnabled())
            {
                alpha_percentage = Globals.BUTTON_DISABLED_TRANSPARENCY;
            }

            Color color = Color.White;
            color.A = (byte)alpha_percentage;

            Color text_color = Color.Black;
            text_color.A = (byte)alpha_percentage;

            // Background size is scaled for the resolution, then centred: a screen centre of 640
            // and a width of 800 give x = 240.
            int new_height = this.AskMyAvatarGame.CalculateHeightBasedOnResolution_ForHighResTextures(mAvatarDialogBackground.Height);
            int new_width = this.AskMyAvatarGame.CalculateWidthBasedOnResolution_ForHighResTextures(mAvatarDialogBackground.Width);
            int display_background_x_position = (this.AskMyAvatarGame.SCREEN_WIDTH_CENTER - new_width / 2);
            int display_background_y_position = (int)(this.AskMyAvatarGame.gScreenSize_Height * MESSAGE_DIALOG_Y);
            sprite_batch.Draw(mAvatarDialogBackground,
                new Rectangle(display_background_x_position, display_background_y_position, new_width, new_height), null, color);

            // Example: a width of 800 times 0.055 puts the name 44 pixels to the right of the
            // box's left edge.
            int display_x_position = (int)(display_background_x_position + (new_width * GAMERTAG_POSITION_X));
            int display_y_position = (int)(display_background_y_position + (new_height * GAMERTAG_POSITION_Y));
            // If looking up the avatar's name or drawing it throws, the name is skipped for this
            // frame and drawing continues.
            try
            {
                string avatar_name = this.AskMyAvatarGame.mAvatarManager.mAvatars[mAvatarIndex].mSunburnsAvatarObject.Name;
                this.AskMyAvatarGame.DrawStringWithShadow(sprite_batch, this.AskMyAvatarGame.mcFont_18, avatar_name,
                    new Vector2(display_x_position, display_y_position), text_color);
            }
            catch { }

            display_x_position = (int)(display_background_x_position + (new_width * MESSAGE_POSITION_X));
            display_y_position = (int)(display_background_y_position + (new_height * mStartMessageYPos));
            try
            {
                // Draws only the revealed prefix of the message; an exception here skips the
                // message for this frame.
                string message_text = mCurrentMessageText.Substring(0, mAnimatedText.mCharacterCount);
                this.AskMyAvatarGame.DrawStringWithShadow(sprite_batch, mMessageFont, message_text,
                    new Vector2(display_x_position, display_y_position), text_color);
            }
            catch { }


            // Both prompts use the features interface's Yes and No button graphics, with the same
            // alpha as the background.
            display_x_position = (int)(display_background_x_position + (new_width * MESSAGE_DIALOG__YES_BUTTON_POSITION_X));
            display_y_position = (int)(display_background_y_position + (new_height * MESSAGE_DIALOG__YES_BUTTON_POSITION_Y));
            this.AskMyAvatarGame.mFeaturesInterface.DrawButton(sprite_batch,
                this.AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Yes, display_x_position, display_y_position, color);

            display_x_position = (int)(display_background_x_position + (new_width * MESSAGE_DIALOG__NO_BUTTON_POSITION_X));
            display_y_position = (int)(display_background_y_position + (new_height * MESSAGE_DIALOG__NO_BUTTON_POSITION_Y));
            this.AskMyAvatarGame.mFeaturesInterface.DrawButton(sprite_batch,
                this.AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_No, display_x_position, display_y_position, color);
        }

        /// <summary>
        /// During a fade to black, returns before counting down, so the input block does not run
        /// out while fading.
        /// </summary>
        private void ProcessInput(GameTime game_time)
        {
            if (this.AskMyAvatarGame.IsFadingToBlack())
            {
                return;
            }

            mProcessInputTimer -= game_time.ElapsedGameTime;
            if (mProcessInputTimer > TimeSpan.Zero)
            {
                return;
            }
            mProcessInputTimer = TimeSpan.Zero;

            ProcessInput_ForMessage(game_time);
        }

        /// <summary>
        /// Yes is checked before No, so a frame with both pressed counts as Yes. A press while the
        /// text is still animating only completes it; a press with the full text showing records
        /// the answer.
        /// </summary>
        private void ProcessInput_ForMessage(GameTime game_time)
        {
            bool quit_dialog = false;
            bool player_responded_yes = false;

            // Question currently shown by this avatar; both branches record the answer against
            // this index.
            int question_index = this.AskMyAvatarGame.mAvatarManager.mAvatars[mAvatarIndex].mQuestionIndex;
            if (this.AskMyAvatarGame.KeyWasJustPressed(this.AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Yes.mKey) ||
                this.AskMyAvatarGame.ButtonWasJustPressed(this.AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Yes.mButton))
            {
                if (!mAnimatedText.mAnimationComplete)
                {
                    CompleteAnimatedText();
                }
                else
                {
                    this.AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_YES_Button, this.AskMyAvatarGame.GetAudioCameraObject());
                    quit_dialog = true;
                    player_responded_yes = true;
                    mQuestionManager.SetQuestionState(question_index, QuestionManager.eQuestionState.QUESTION_STATE__RESPONSE_YES);
                }
            }
            else if (this.AskMyAvatarGame.KeyWasJustPressed(this.AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_No.mKey) ||
                    this.AskMyAvatarGame.ButtonWasJustPressed(this.AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_No.mButton))
            {
                if (!mAnimatedText.mAnimationComplete)
                {
                    CompleteAnimatedText();
                }
                else
                {
                    this.AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_NO_Button, this.AskMyAvatarGame.GetAudioCameraObject());
                    quit_dialog = true;
                    player_responded_yes = false;
                    mQuestionManager.SetQuestionState(question_index, QuestionManager.eQuestionState.QUESTION_STATE__RESPONSE_NO);
                }
            }

            // Example: answers one to four only flag that scores need saving, and the fifth saves
            // and resets the counter. The dialog is not disabled here; the stats dialog opens with
            // the answer given.
            if (quit_dialog)
            {
                // Re-arms the 30 ms block for the next time this dialog accepts input.
                mProcessInputTimer = TimeSpan.FromMilliseconds(PROCESS_INPUT_TIME_BLOCKAGE);

                this.AskMyAvatarGame.AddScoreToList();
                mQuestionsAnswered++;
                if (mQuestionsAnswered >= MAX_QUESTIONS_BEFORE_SAVING_FILE)
                {
                    mQuestionsAnswered = 0;
                    this.AskMyAvatarGame.SaveScore();
                }
                else
                {
                    this.AskMyAvatarGame.SetGameNeedsToSaveScores(true);
                }

                this.AskMyAvatarGame.EnableStatsDialog(mAvatarIndex, player_responded_yes);
            }
        }

        public string GetCurrentMessage()
        {
            return mCurrentMessageText;
        }

        public Texture2D GetmMessageDialogTexture()
        {
            return mAvatarDialogBackground;
        }
    }
}
