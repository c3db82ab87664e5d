/*
 * Builds a fixed set of input prompts, each pairing a gamepad button and a keyboard key with the
 * texture choice, message strings and label used to show that action on screen. Drawing and
 * texture loading are handed to one ButtonsUI instance owned by this class. Initialize must run
 * first: it stores the game, creates and loads the ButtonsUI, then fills every prompt field.
 * LoadContent, the resolution-change handler, UnloadContent and DrawButton only forward to that
 * ButtonsUI, which stays null until Initialize has run. Callers pick one of the public prompt
 * fields and pass it to DrawButton with a position and color.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AskMyAvatar
{
    /// <summary>
    /// Holds one public descriptor per on-screen action, so screens read fixed fields rather than
    /// looking prompts up by key or index.
    /// </summary>
    public class FeaturesInterface
    {
        /// <summary>
        /// Backing store for the AskMyAvatarGame property; set in Initialize and passed on to the
        /// ButtonsUI.
        /// </summary>
        private AskMyAvatarGame askmyavatar_game;

        /// <summary>
        /// Every load, unload and draw call in this class goes through this instance, so it must
        /// exist before any of them runs.
        /// </summary>
        private ButtonsUI mButtonsUI;

        /// <summary>
        /// A value type: reading one of the public fields or passing it to DrawButton hands over a
        /// copy, and changing that copy leaves the stored prompt unchanged.
        /// </summary>
        public struct tFeaturesInterfaceInfo
        {
            // Button
            public Buttons      mButton;
            /// <summary>
            /// Keyboard key for the same action as mButton; several prompts share a key, for
            /// example Back and MainMenu both use Escape.
            /// </summary>
            public Keys         mKey;
            /// <summary>
            /// Chooses which controller button texture ButtonsUI draws; it can differ from mButton,
            /// as the navigate prompts use a combined two-direction texture.
            /// </summary>
            public ButtonsUI.eButtons             mButtonTextureEnum; // as per ButtonsUI.eButtons
            /// <summary>
            /// Full wording of the gamepad control, such as "A Button", for use in sentences.
            /// </summary>
            public string mControllerMessageString;
            /// <summary>
            /// Size of key texture; set per prompt and not derived from mKeyString, since "F" uses
            /// small while "Y" uses medium.
            /// </summary>
            public ButtonsUI.eKeyTextureSize    mKeyTextureSize;
            /// <summary>
            /// Short label for the key cap; left empty for Enter and the arrow keys, set to text
            /// such as "ESC" or "Q" otherwise.
            /// </summary>
            public string mKeyString;
            /// <summary>
            /// Full wording of the keyboard control, such as "ENTER Key", the keyboard counterpart
            /// of mControllerMessageString.
            /// </summary>
            public string mKeyboardMessageString;
            /// <summary>
            /// Action label shown beside the prompt, taken from the BUTTON_FEATURE_TEXT__ constants
            /// below.
            /// </summary>
            public string     mFeatureText;
        }

        // Feature Icons
        public FeaturesInterface.tFeaturesInterfaceInfo mFeaturesInterface_Continue;
        /// <summary>
        /// Same button, key, texture and messages as Continue; only mFeatureText differs, being the
        /// empty-text constant.
        /// </summary>
        public FeaturesInterface.tFeaturesInterfaceInfo mFeaturesInterface_Continue_NoText;
        /// <summary>
        /// OK and Select use the same A button and Enter key as Continue and differ only in label.
        /// </summary>
        public FeaturesInterface.tFeaturesInterfaceInfo mFeaturesInterface_OK;
        public FeaturesInterface.tFeaturesInterfaceInfo mFeaturesInterface_Back;
        public FeaturesInterface.tFeaturesInterfaceInfo mFeaturesInterface_Select;
        public FeaturesInterface.tFeaturesInterfaceInfo mFeaturesInterface_NavigateUpDown;
        public FeaturesInterface.tFeaturesInterfaceInfo mFeaturesInterface_NavigateLeftRight;
        public FeaturesInterface.tFeaturesInterfaceInfo mFeaturesInterface_FilterScoreboards;
        public FeaturesInterface.tFeaturesInterfaceInfo mFeaturesInterface_MainMenu;
        public FeaturesInterface.tFeaturesInterfaceInfo mFeaturesInterface_Yes;
        public FeaturesInterface.tFeaturesInterfaceInfo mFeaturesInterface_No;
        public FeaturesInterface.tFeaturesInterfaceInfo mFeaturesInterface_AskQuestion;
        public FeaturesInterface.tFeaturesInterfaceInfo mFeaturesInterface_Quit;
        public FeaturesInterface.tFeaturesInterfaceInfo mFeaturesInterface_Buy;

        /// <summary>
        /// Assigned only to the NoText prompt, giving it an empty label.
        /// </summary>
        public const string BUTTON_FEATURE_TEXT__NO_TEXT            = "";
        public const string BUTTON_FEATURE_TEXT__SELECT             = "SELECT";
        public const string BUTTON_FEATURE_TEXT__BACK               = "BACK";
        public const string BUTTON_FEATURE_TEXT__CONTINUE           = "CONTINUE";
        /// <summary>
        /// Both navigate labels read "NAVIGATE"; the up/down and left/right prompts are told apart
        /// only by their button texture and message strings.
        /// </summary>
        public const string BUTTON_FEATURE_TEXT__NAVIGATE_UP_DOWN   = "NAVIGATE";
        public const string BUTTON_FEATURE_TEXT__NAVIGATE_LEFT_RIGHT   = "NAVIGATE";
        public const string BUTTON_FEATURE_TEXT__SCOREBOARD_FILTER  = "FILTER";
        public const string BUTTON_FEATURE_TEXT__MAIN_MENU          = "MAIN MENU";
        public const string BUTTON_FEATURE_TEXT__YES                = "YES";
        public const string BUTTON_FEATURE_TEXT__NO                 = "NO";
        public const string BUTTON_FEATURE_TEXT__ASK_QUESTION       = "ASK QUESTION";
        public const string BUTTON_FEATURE_TEXT__QUIT               = "QUIT";
        public const string BUTTON_FEATURE_TEXT__BUY                = "BUY!";
        public const string BUTTON_FEATURE_TEXT__OK                 = "OK";

        /// <summary>
        /// Set by Initialize; read back there to pass the game on to ButtonsUI.Initialize.
        /// </summary>
        public AskMyAvatarGame AskMyAvatarGame
        {
            get { return this.askmyavatar_game; }
            set { this.askmyavatar_game = value; }
        }

        //--------------------------------------------------
        // Called when the AskMyAvatarGame recreates this class.
        public void Initialize(AskMyAvatarGame askmyavatar)
        {
            // The game is stored first because ButtonsUI.Initialize is given it through this
            // property on the lines below.
            this.AskMyAvatarGame = askmyavatar;
            // Each call creates a new ButtonsUI and replaces the previous reference.
            mButtonsUI = new ButtonsUI();
            mButtonsUI.Initialize(this.AskMyAvatarGame);
            // Content is loaded here already, so a later LoadContent call makes ButtonsUI load a
            // second time.
            mButtonsUI.LoadContent();

            // The prompts are struct fields, so assigning members in place writes straight into
            // the stored field; no copy is involved.
            mFeaturesInterface_Continue.mButton = Buttons.A;
            mFeaturesInterface_Continue.mKey = Keys.Enter;
            mFeaturesInterface_Continue.mButtonTextureEnum = ButtonsUI.eButtons.BUTTON_A;
            mFeaturesInterface_Continue.mControllerMessageString = "A Button";
            mFeaturesInterface_Continue.mKeyTextureSize = ButtonsUI.eKeyTextureSize.KEY_TEXTURE_SIZE__SMALL;
            // Enter gets no key-cap text, matching the small key texture chosen above.
            mFeaturesInterface_Continue.mKeyString = "";
            mFeaturesInterface_Continue.mKeyboardMessageString = "ENTER Key";
            mFeaturesInterface_Continue.mFeatureText = BUTTON_FEATURE_TEXT__CONTINUE;

            mFeaturesInterface_Continue_NoText.mButton = Buttons.A;
            mFeaturesInterface_Continue_NoText.mKey = Keys.Enter;
            mFeaturesInterface_Continue_NoText.mButtonTextureEnum = ButtonsUI.eButtons.BUTTON_A;
            mFeaturesInterface_Continue_NoText.mControllerMessageString = "A Button";
            mFeaturesInterface_Continue_NoText.mKeyTextureSize = ButtonsUI.eKeyTextureSize.KEY_TEXTURE_SIZE__SMALL;
            mFeaturesInterface_Continue_NoText.mKeyString = "";
            mFeaturesInterface_Continue_NoText.mKeyboardMessageString = "ENTER Key";
            mFeaturesInterface_Continue_NoText.mFeatureText = BUTTON_FEATURE_TEXT__NO_TEXT;

            mFeaturesInterface_OK.mButton = Buttons.A;
            mFeaturesInterface_OK.mKey = Keys.Enter;
            mFeaturesInterface_OK.mButtonTextureEnum = ButtonsUI.eButtons.BUTTON_A;
            mFeaturesInterface_OK.mControllerMessageString = "A Button";
            mFeaturesInterface_OK.mKeyTextureSize = ButtonsUI.eKeyTextureSize.KEY_TEXTURE_SIZE__SMALL;
            mFeaturesInterface_OK.mKeyString = "";
            mFeaturesInterface_OK.mKeyboardMessageString = "ENTER Key";
            mFeaturesInterface_OK.mFeatureText = BUTTON_FEATURE_TEXT__OK;

            mFeaturesInterface_Back.mButton = Buttons.B;
            mFeaturesInterface_Back.mKey = Keys.Escape;
            mFeaturesInterface_Back.mButtonTextureEnum = ButtonsUI.eButtons.BUTTON_B;
            mFeaturesInterface_Back.mControllerMessageString = "B Button";
            // Back shows "ESC" on a medium key texture, unlike the small texture used for Enter.
            mFeaturesInterface_Back.mKeyTextureSize = ButtonsUI.eKeyTextureSize.KEY_TEXTURE_SIZE__MEDIUM;
            mFeaturesInterface_Back.mKeyString = "ESC";
            mFeaturesInterface_Back.mKeyboardMessageString = "ESCAPE Key";
            mFeaturesInterface_Back.mFeatureText = BUTTON_FEATURE_TEXT__BACK;

            mFeaturesInterface_Select.mButton = Buttons.A;
            mFeaturesInterface_Select.mKey = Keys.Enter;
            mFeaturesInterface_Select.mButtonTextureEnum = ButtonsUI.eButtons.BUTTON_A;
            mFeaturesInterface_Select.mControllerMessageString = "A Button";
            mFeaturesInterface_Select.mKeyTextureSize = ButtonsUI.eKeyTextureSize.KEY_TEXTURE_SIZE__SMALL;
            mFeaturesInterface_Select.mKeyString = "";
            mFeaturesInterface_Select.mKeyboardMessageString = "ENTER Key";
            mFeaturesInterface_Select.mFeatureText = BUTTON_FEATURE_TEXT__SELECT;

            // mButton and mKey hold the up direction only; the combined up/down texture and the
            // "UP or DOWN" messages carry the two-direction display.
            mFeaturesInterface_NavigateUpDown.mButton = Buttons.DPadUp;
            mFeaturesInterface_NavigateUpDown.mKey = Keys.Up;
            mFeaturesInterface_NavigateUpDown.mButtonTextureEnum = ButtonsUI.eButtons.BUTTON_UpDown;
            mFeaturesInterface_NavigateUpDown.mControllerMessageString = "UP or DOWN Buttons";
            mFeaturesInterface_NavigateUpDown.mKeyTextureSize = ButtonsUI.eKeyTextureSize.KEY_TEXTURE_SIZE__SMALL;
            mFeaturesInterface_NavigateUpDown.mKeyString = "";
            mFeaturesInterface_NavigateUpDown.mKeyboardMessageString = "UP or DOWN Keys";
            mFeaturesInterface_NavigateUpDown.mFeatureText = BUTTON_FEATURE_TEXT__NAVIGATE_UP_DOWN;

            // Same pattern as up/down: only the left button and key are stored, with the combined
            // texture and messages covering both directions.
            mFeaturesInterface_NavigateLeftRight.mButton = Buttons.DPadLeft;
            mFeaturesInterface_NavigateLeftRight.mKey = Keys.Left;
            mFeaturesInterface_NavigateLeftRight.mButtonTextureEnum = ButtonsUI.eButtons.BUTTON_LeftRight;
            mFeaturesInterface_NavigateLeftRight.mControllerMessageString = "LEFT or RIGHT Buttons";
            mFeaturesInterface_NavigateLeftRight.mKeyTextureSize = ButtonsUI.eKeyTextureSize.KEY_TEXTURE_SIZE__SMALL;
            mFeaturesInterface_NavigateLeftRight.mKeyString = "";
            mFeaturesInterface_NavigateLeftRight.mKeyboardMessageString = "LEFT or RIGHT Keys";
            mFeaturesInterface_NavigateLeftRight.mFeatureText = BUTTON_FEATURE_TEXT__NAVIGATE_LEFT_RIGHT;

            // Filter uses the X button with the F key, drawn on a small key texture even though it
            // has key-cap text.
            mFeaturesInterface_FilterScoreboards.mButton = Buttons.X;
            mFeaturesInterface_FilterScoreboards.mKey = Keys.F;
            mFeaturesInterface_FilterScoreboards.mButtonTextureEnum = ButtonsUI.eButtons.BUTTON_X;
            mFeaturesInterface_FilterScoreboards.mControllerMessageString = "X Button";
            mFeaturesInterface_FilterScoreboards.mKeyTextureSize = ButtonsUI.eKeyTextureSize.KEY_TEXTURE_SIZE__SMALL;
            mFeaturesInterface_FilterScoreboards.mKeyString = "F";
            mFeaturesInterface_FilterScoreboards.mKeyboardMessageString = "F Key";
            mFeaturesInterface_FilterScoreboards.mFeatureText = BUTTON_FEATURE_TEXT__SCOREBOARD_FILTER;

            // MainMenu uses Start on the gamepad but the same Escape key, "ESC" label and medium
            // texture as Back.
            mFeaturesInterface_MainMenu.mButton = Buttons.Start;
            mFeaturesInterface_MainMenu.mKey = Keys.Escape;
            mFeaturesInterface_MainMenu.mButtonTextureEnum = ButtonsUI.eButtons.BUTTON_Start;
            mFeaturesInterface_MainMenu.mControllerMessageString = "START Button";
            mFeaturesInterface_MainMenu.mKeyTextureSize = ButtonsUI.eKeyTextureSize.KEY_TEXTURE_SIZE__MEDIUM;
            mFeaturesInterface_MainMenu.mKeyString = "ESC";
            mFeaturesInterface_MainMenu.mKeyboardMessageString = "ESCAPE Key";
            mFeaturesInterface_MainMenu.mFeatureText = BUTTON_FEATURE_TEXT__MAIN_MENU;

            // Yes shares the A button with Continue but uses the Y key, with "Y" shown on a medium
            // key texture.
            mFeaturesInterface_Yes.mButton = Buttons.A;
            mFeaturesInterface_Yes.mKey = Keys.Y;
            mFeaturesInterface_Yes.mButtonTextureEnum = ButtonsUI.eButtons.BUTTON_A;
            mFeaturesInterface_Yes.mControllerMessageString = "A Button";
            mFeaturesInterface_Yes.mKeyTextureSize = ButtonsUI.eKeyTextureSize.KEY_TEXTURE_SIZE__MEDIUM;
            mFeaturesInterface_Yes.mKeyString = "Y";
            mFeaturesInterface_Yes.mKeyboardMessageString = "Y Key";
            mFeaturesInterface_Yes.mFeatureText = BUTTON_FEATURE_TEXT__YES;

            // No mirrors Back on the gamepad with the B button, but uses the N key instead of
            // Escape.
            mFeaturesInterface_No.mButton = Buttons.B;
            mFeaturesInterface_No.mKey = Keys.N;
            mFeaturesInterface_No.mButtonTextureEnum = ButtonsUI.eButtons.BUTTON_B;
            mFeaturesInterface_No.mControllerMessageString = "B Button";
            mFeaturesInterface_No.mKeyTextureSize = ButtonsUI.eKeyTextureSize.KEY_TEXTURE_SIZE__MEDIUM;
            mFeaturesInterface_No.mKeyString = "N";
            mFeaturesInterface_No.mKeyboardMessageString = "N Key";
            mFeaturesInterface_No.mFeatureText = BUTTON_FEATURE_TEXT__NO;

            // AskQuestion and Quit both use the Q key and "Q" label; on the gamepad they differ, Y
            // for AskQuestion and B for Quit.
            mFeaturesInterface_AskQuestion.mButton = Buttons.Y;
            mFeaturesInterface_AskQuestion.mKey = Keys.Q;
            mFeaturesInterface_AskQuestion.mButtonTextureEnum = ButtonsUI.eButtons.BUTTON_Y;
            mFeaturesInterface_AskQuestion.mControllerMessageString = "Y Button";
            mFeaturesInterface_AskQuestion.mKeyTextureSize = ButtonsUI.eKeyTextureSize.KEY_TEXTURE_SIZE__MEDIUM;
            mFeaturesInterface_AskQuestion.mKeyString = "Q";
            mFeaturesInterface_AskQuestion.mKeyboardMessageString = "Q Key";
            mFeaturesInterface_AskQuestion.mFeatureText = BUTTON_FEATURE_TEXT__ASK_QUESTION;

            mFeaturesInterface_Quit.mButton = Buttons.B;
            mFeaturesInterface_Quit.mKey = Keys.Q;
            mFeaturesInterface_Quit.mButtonTextureEnum = ButtonsUI.eButtons.BUTTON_B;
            mFeaturesInterface_Quit.mControllerMessageString = "B Button";
            mFeaturesInterface_Quit.mKeyTextureSize = ButtonsUI.eKeyTextureSize.KEY_TEXTURE_SIZE__MEDIUM;
            mFeaturesInterface_Quit.mKeyString = "Q";
            mFeaturesInterface_Quit.mKeyboardMessageString = "Q Key";
            mFeaturesInterface_Quit.mFeatureText = BUTTON_FEATURE_TEXT__QUIT;

            // Buy shares the X button with the scoreboard filter but uses the B key.
            mFeaturesInterface_Buy.mButton = Buttons.X;
            mFeaturesInterface_Buy.mKey = Keys.B;
            mFeaturesInterface_Buy.mButtonTextureEnum = ButtonsUI.eButtons.BUTTON_X;
            mFeaturesInterface_Buy.mControllerMessageString = "X Button";
            mFeaturesInterface_Buy.mKeyTextureSize = ButtonsUI.eKeyTextureSize.KEY_TEXTURE_SIZE__MEDIUM;
            mFeaturesInterface_Buy.mKeyString = "B";
            mFeaturesInterface_Buy.mKeyboardMessageString = "B Key";
            mFeaturesInterface_Buy.mFeatureText = BUTTON_FEATURE_TEXT__BUY;
        }

        //--------------------------------------------------
        // Called when the AskMyAvatarGame recreates this class.
        public void LoadContent()
        {
            // Routed through LoadContentBasedOnResolution so a first load and a resolution reload
            // run the same code.
            LoadContentBasedOnResolution();
        }

        //--------------------------------------------------
        // Called when the AskMyAvatarGame recreates this class.
        public void LoadContentBasedOnResolution()
        {
            // Reloads the ButtonsUI textures; mButtonsUI must already have been created by
            // Initialize.
            mButtonsUI.LoadContent();
        }

	    //--------------------------------------------------
	    // Called when the video resolution has changed
	    public void VideoResolutionChanged(bool is_swapping_hi_low_res_textures)
	    {
		    // Reload the low or hi res button textures
            LoadContentBasedOnResolution();
	    }

        //--------------------------------------------------
        public void UnloadContent()
        {
            // Releases the ButtonsUI content; the prompt fields keep their values, so after a
            // reload they can be drawn again without calling Initialize.
            mButtonsUI.UnloadContent();
        }

        //--------------------------------------------------
        //--------------------------------------------------
        public void DrawButton(SpriteBatch sprite_batch, FeaturesInterface.tFeaturesInterfaceInfo feature, int x_pos, int y_pos, Color color)
        {
            // The prompt arrives by value, so ButtonsUI works on a copy and cannot alter the
            // stored field.
            mButtonsUI.DrawButton(sprite_batch, feature, x_pos, y_pos, color);
        }
    }
}
