/*
 * A modal yes/no confirmation box for three requests: quitting the game, quitting to the main
 * menu, and starting over. A prompt method calls Enable with a request code, which dims the
 * screen, resets the selection and fills the NO/YES rows. While open, Update handles input and
 * pulses the selector's alpha, and DrawText draws the box, header, selector, rows and select
 * button. The draw pass also counts the visible rows that input uses as its wrap limit, so a draw
 * must happen before navigation works. Confirming runs the _YES or _NO handler for the selected
 * row and stored request, and each handler ends by calling Disable.
 */
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AskMyAvatar
{
    //======================================================================
    //
    //======================================================================
    public class ConfirmationDialog : IAudioEmitter
    {
        //--------------------------------------------------------------
        private const int MAX_CONFIRMATION_DIALOG_LINES = 2;

        //----------------------------
        private const int CONFIRMATION_DIALOG_OPTION__NONE            = 0;
        /// <summary>
        /// Request codes that Enable stores and that the confirm switch in ProcessInput tests. NONE
        /// (0) matches no case, so confirming with it only plays a sound and leaves the dialog
        /// open.
        /// </summary>
        private const int CONFIRMATION_DIALOG_OPTION__EXIT_TO_MAIN_MENU = 1;
        private const int CONFIRMATION_DIALOG_OPTION__EXIT_GAME         = 2;
        private const int CONFIRMATION_DIALOG_OPTION__START_OVER        = 3;

        //----------------------------
        private float mFE_DIALOG_SELECTOR_TRANSPARENCY_SPEED = 8.0f;
        /// <summary>
        /// Bounds of the selector's alpha pulse, in 0–255 byte units. The float is cast to a byte
        /// when drawn, so both bounds must stay in that range. The speed field above is not const
        /// because its sign flips at each bound.
        /// </summary>
        private const float MIN_FE_DIALOG_SELECTOR_TRANSPARENCY =  60;
        private const float MAX_FE_DIALOG_SELECTOR_TRANSPARENCY = 180;
        /// <summary>
        /// Starts at the maximum. Enable resets it there, so each opening begins at full
        /// brightness.
        /// </summary>
        private float mFEDialogSelectorTransparency = MAX_FE_DIALOG_SELECTOR_TRANSPARENCY;

        //----------------------------
        float TEXTURE_POSITION_X = 0.41f, TEXTURE_POSITION_Y = 0.255f;
        /// <summary>
        /// All layout values are fractions. TEXTURE_POSITION_* are fractions of the screen size.
        /// The TEXT, SELECTOR and SELECT_BUTTON values are fractions of the scaled dialog texture,
        /// measured from its top-left corner.
        /// </summary>
        float TEXT_POSITION_X    = 0.08f, TEXT_POSITION_Y    = 0.265f;
        /// <summary>
        /// The header's X is a fraction of the box width, but its Y is a fraction of the screen
        /// height, not of the box.
        /// </summary>
        float HEADER_POSITION_X  = 0.23f, HEADER_POSITION_Y  = 0.26f; 
        float SELECTOR_POSITION_Y = 0.245f;
        /// <summary>
        /// Vertical step between rows, as a fraction of box height. Text rows sit at 0.265 and
        /// 0.425, and the selector at 0.245 and 0.405, so the highlight starts 0.02 of the box
        /// height above each row.
        /// </summary>
        float TEXT_LINE_CARRIAGE = 0.16f;
        float SELECT_BUTTON_POSITION_X = 0.20f, SELECT_BUTTON_POSITION_Y = 0.82f;

        /// <summary>
        /// Nothing in this class assigns it, so it keeps the default 0 and the selector is drawn at
        /// the box's left edge (posX).
        /// </summary>
        private float SELECTOR_POSITION_X;


        //--------------------------------------------------------------
        private AskMyAvatarGame askmyavatar_game;

        //----------------------------
        private Vector3 position;
        /// <summary>
        /// Position, Forward, Up and Velocity fill the IAudioEmitter contract. This class never
        /// writes them after construction, so they remain Vector3.Zero unless set through the
        /// properties.
        /// </summary>
        private Vector3 forward;
        private Vector3 up;
        private Vector3 velocity;

        /// <summary>
        /// Game instance used for loading, input, audio, the screen dim and the menu calls.
        /// Initialize sets it, and every other method needs it.
        /// </summary>
        public AskMyAvatarGame AskMyAvatarGame { get { return askmyavatar_game; } set { askmyavatar_game = value; } }


        public Vector3 Position { get { return position; } set { position = value; } }
        public Vector3 Forward { get { return forward; } set { forward = value; } }
        public Vector3 Up { get { return up; } set { up = value; } }
        public Vector3 Velocity { get { return velocity; } protected set { velocity = value; } }
        //--------------------------------------------------------------


        //--------------------------------------------------------------
        private bool mConfirmationDialogEnabled;
        /// <summary>
        /// Text for each dialog row. Null or empty entries are skipped when drawing and are not
        /// counted as rows.
        /// </summary>
        private string[] mConfirmationDialogBoxStrings;
        /// <summary>
        /// Index of the highlighted row. With the labels Enable writes, 0 is NO and 1 is YES. It is
        /// public, so other code can read or change it.
        /// </summary>
        public int mCurrentConfirmationDialogLineSelected;
        /// <summary>
        /// Recomputed on every draw as the number of non-empty rows. ProcessInput uses it as the
        /// wrap limit for up/down navigation.
        /// </summary>
        private int mTotalNumLinesForConfirmationDialog;
        /// <summary>
        /// Which action a confirmation runs. It holds one of the CONFIRMATION_DIALOG_OPTION__ codes
        /// passed to Enable.
        /// </summary>
        private int mConfirmationDialogOptionRequest;

        /// <summary>
        /// Loaded through the game in LoadTexturesBasedOnResolution and disposed and nulled in
        /// UnloadContent.
        /// </summary>
        private Texture2D mConfirmationDialogBackground;

        //----------------------------
        private bool mEnableDimScreenWhenExiting;
        //--------------------------------------------------------------

        //----------------------------
        private Texture2D mFE_DialogSelector;
        //--------------------------------------------------------------


        //======================================================================
        // Initialize()
        //======================================================================
        public void Initialize( AskMyAvatarGame askmyavatar )
        {
            this.AskMyAvatarGame = askmyavatar;

            //--------------------------------------------------------------
            mConfirmationDialogEnabled       = false;
            // Initialize leaves the dialog closed with no request, so nothing is drawn or read
            // until a prompt method calls Enable.
            mCurrentConfirmationDialogLineSelected = 0;
            mTotalNumLinesForConfirmationDialog    = 0;
            mConfirmationDialogOptionRequest       = CONFIRMATION_DIALOG_OPTION__NONE;
            //----------------------------
            mEnableDimScreenWhenExiting = false;
            //--------------------------------------------------------------

            //--------------------------------------------------------------
            mConfirmationDialogBoxStrings = new string[MAX_CONFIRMATION_DIALOG_LINES];
            // Both rows start as empty strings, so the draw loop counts zero rows until Enable
            // writes the NO/YES labels.
            for (int i = 0; i < MAX_CONFIRMATION_DIALOG_LINES; i++)
            {
                mConfirmationDialogBoxStrings[i] = "";
            }
            //--------------------------------------------------------------
        }


        //======================================================================
        //
        //======================================================================
        #region DRAWING RELATED FUNCS
        //======================================================================
        // LoadContent ()
        //   - loads the dialog textures
        //======================================================================
        public void LoadContent ()
        {
            // Shares its loading with VideoResolutionChanged, so both paths fetch the same two
            // textures: the box background and the selector.
            LoadTexturesBasedOnResolution();
        }


        //======================================================================
        // LoadTexturesBasedOnResolution
        //  - since many textures are of non-square resolution, this way we CAN have
        //    people running at non-square resolutions (instead of just 1280x720 progressive!).
        //  - just had to adjust vars accordingly 
        //======================================================================
        public void LoadTexturesBasedOnResolution ()
        {
            //--------------------------------------------------------------
            this.AskMyAvatarGame.JustLoadObjectProperly(ref mConfirmationDialogBackground, "Textures/DialogBoxes/ConfirmationDialog");
            //--------------------------------------------------------------

            //--------------------------------------------------------------
            this.AskMyAvatarGame.JustLoadObjectProperly(ref mFE_DialogSelector, "Textures/DialogBoxes/DialogSelector");
            //--------------------------------------------------------------
        }

        //======================================================================
        // Ultimately, everything just does a "basic" LoadContent() and gets stuff again from eStorage
        //======================================================================
        public void VideoResolutionChanged (bool is_swapping_hi_low_res_textures)
        {
            // Whatever the flag's value, this reloads the same two textures through the game's
            // loader.
            LoadTexturesBasedOnResolution();
        }


        //======================================================================
        // UnloadContent()
        //  - called on exit of game
        //======================================================================
        public void UnloadContent ()
        {
            //--------------------------------------------------------------
            if (mConfirmationDialogBackground != null) 
            { mConfirmationDialogBackground.Dispose(); mConfirmationDialogBackground = null; }
            //--------------------------------------------------------------

            //--------------------------------------------------------------
            if (mFE_DialogSelector != null) 
            { mFE_DialogSelector.Dispose(); mFE_DialogSelector = null; }
            //--------------------------------------------------------------
        }
        #endregion
        //======================================================================



        //--------------------------------------------------------------
        // Update()
        //--------------------------------------------------------------
        public void Update (GameTime game_time)
        {
            //--------------------------------------------------------------
            // KEEP!  NEEDED to move selector!
            //--------------------------------------------------------------
            if (mConfirmationDialogEnabled)
            {
                // Only an open dialog reads input or animates, so a closed dialog does no work per
                // frame.
                UpdateDialogBox(game_time);
                // Runs after input handling. A frame whose input closes the dialog still advances
                // the pulse once.
                UpdateFEDialogSelectorTransparency(game_time);
            }
            //--------------------------------------------------------------
        }


        //--------------------------------------------------------------
        // UpdateFEDialogSelectorTransparency()
        //--------------------------------------------------------------
        public void UpdateFEDialogSelectorTransparency(GameTime game_time)
        {
            //--------------------------------------------------------------
            mFEDialogSelectorTransparency += AskMyAvatarGame.GetFrameBasedTimer(game_time, mFE_DIALOG_SELECTOR_TRANSPARENCY_SPEED);

            // The alpha bounces between the bounds: on overshoot it is clamped and the step's sign
            // flipped. If a frame's step comes out as 8 with alpha at 178, it becomes 186, is
            // clamped to 180, and the following frames move it down toward 60.
            if (mFEDialogSelectorTransparency > MAX_FE_DIALOG_SELECTOR_TRANSPARENCY)
            {
                mFEDialogSelectorTransparency = MAX_FE_DIALOG_SELECTOR_TRANSPARENCY;
                mFE_DIALOG_SELECTOR_TRANSPARENCY_SPEED = -mFE_DIALOG_SELECTOR_TRANSPARENCY_SPEED;
            }
            else
            if (mFEDialogSelectorTransparency < MIN_FE_DIALOG_SELECTOR_TRANSPARENCY)
            {
                // At the low end, the same clamp-and-flip turns the pulse back upward from 60.
                mFEDialogSelectorTransparency = MIN_FE_DIALOG_SELECTOR_TRANSPARENCY;
                mFE_DIALOG_SELECTOR_TRANSPARENCY_SPEED = -mFE_DIALOG_SELECTOR_TRANSPARENCY_SPEED;
            }
            //--------------------------------------------------------------
        }


        //--------------------------------------------------------------
        // UpdateDialogBox()
        //--------------------------------------------------------------
        private void UpdateDialogBox(GameTime game_time)
        {
            // All per-frame dialog logic is input handling. Drawing and the row count are handled
            // separately in DrawConfirmationDialogInfo.
            ProcessInput(game_time);
        }
        //--------------------------------------------------------------



        //======================================================================
        //
        //======================================================================
        #region ENABLE/DISABLE FUNCTIONALITY
        //--------------------------------------------------------------
        // Enable
        //--------------------------------------------------------------
        public void Enable(int request_type)
        {
            //--------------------------------------------------------------
            // If dimscreen was already enabled, then don't turn it off when exiting this guy out!
            //--------------------------------------------------------------
            mEnableDimScreenWhenExiting = false;
            // Records whether the dim was already on before this dialog opened, so Disable leaves
            // it on for the screen underneath.
            if (AskMyAvatarGame.IsDimScreenEnabled())
            {
                mEnableDimScreenWhenExiting = true;
            }

            //----------------------------
            AskMyAvatarGame.EnableDimScreen();
            //--------------------------------------------------------------

            //--------------------------------------------------------------
            mConfirmationDialogEnabled = true;
            // Stores the request for ProcessInput's switch and starts on row 0. With the labels
            // written below, row 0 is NO, so an immediate confirm declines.
            mConfirmationDialogOptionRequest = request_type;
            mCurrentConfirmationDialogLineSelected = 0;
            // Restarts the pulse at full brightness. The step keeps whatever sign it had when the
            // dialog last closed.
            mFEDialogSelectorTransparency = MAX_FE_DIALOG_SELECTOR_TRANSPARENCY;
            //--------------------------------------------------------------
            mConfirmationDialogBoxStrings[0] = "NO";
            // Row order matters: ProcessInput sends index 0 to the _NO handlers and index 1 to the
            // _YES handlers, whatever text is written here.
            mConfirmationDialogBoxStrings[1] = "YES";
            //--------------------------------------------------------------
        }


        //--------------------------------------------------------------
        // Disable
        //--------------------------------------------------------------
        public void Disable()
        {
            //--------------------------------------------------------------
            mConfirmationDialogEnabled = false;

            //----------------------------
            if (mEnableDimScreenWhenExiting == false)
            {
                // Turns the dim off only if Enable found it off, restoring the dim state from
                // before the dialog opened.
                AskMyAvatarGame.DisableDimScreen();
            }
            //--------------------------------------------------------------

            //--------------------------------------------------------------
            AskMyAvatarGame.FlushKeyboardAndController();
            //--------------------------------------------------------------
        }


        //--------------------------------------------------------------
        // IsEnabled
        //--------------------------------------------------------------
        public bool IsEnabled()
        {
            return mConfirmationDialogEnabled;
        }
        #endregion
        //======================================================================



        //======================================================================
        //
        //======================================================================
        #region DRAWING RELATED FUNCS
        //--------------------------------------------------------------
        // DrawText
        //--------------------------------------------------------------
        public void DrawText(GraphicsDeviceManager graphics, SpriteBatch sprite_batch)
        {
            //--------------------------------------------------------------
            if (mConfirmationDialogEnabled)
            {
                // Drawing only happens while the dialog is open. This call also refreshes
                // mTotalNumLinesForConfirmationDialog, which navigation depends on.
                DrawConfirmationDialogInfo(graphics, sprite_batch);
            }
            //--------------------------------------------------------------
        }



        //--------------------------------------------------------------
        // DrawConfirmationDialogInfo()
        //--------------------------------------------------------------
        public void DrawConfirmationDialogInfo (GraphicsDeviceManager graphics, SpriteBatch sprite_batch)
        {
            //--------------------------------------------------------------
            float ALPHA_VALUE = 255;
            // An opaque white tint, so the box texture is drawn in its own colours.
            Color c = new Color(255, 255, 255, (int)ALPHA_VALUE);
            //--------------------------------------------------------------

            //----------------------------
            int tex_h = AskMyAvatarGame.CalculateHeightBasedOnResolution_ForHighResTextures(mConfirmationDialogBackground.Height);
            // The game scales the texture size for the current resolution. Every offset below is a
            // fraction of this scaled box, so the layout follows it.
            int tex_w = AskMyAvatarGame.CalculateWidthBasedOnResolution_ForHighResTextures(mConfirmationDialogBackground.Width);
            //----------------------------
            int posX = (int)(0 + (AskMyAvatarGame.gScreenSize_Width * TEXTURE_POSITION_X));
            // Top-left corner of the box. At 1280x720 this is (int)(1280*0.41)=524 and
            // (int)(720*0.255)=183.
            int posY = (int)(0 + (AskMyAvatarGame.gScreenSize_Height * TEXTURE_POSITION_Y));
            //--------------------------------------------------------------

            //--------------------------------------------------------------
            // Draw Dialog Box
            //--------------------------------------------------------------
            sprite_batch.Draw(mConfirmationDialogBackground, new Rectangle(posX, posY, tex_w, tex_h), null, c);
            //--------------------------------------------------------------

            //----------------------------
            SpriteFont font = AskMyAvatarGame.mcFont_18;
            //----------------------------
            int textPosX = (int)(posX + tex_w * HEADER_POSITION_X);
            // Measured from the screen top, not the box. At 720 lines it is (int)(720*0.26)=187,
            // four pixels below a box top of 183.
            int textPosY = (int)(0    + (AskMyAvatarGame.gScreenSize_Height * HEADER_POSITION_Y));
            //--------------------------------------------------------------
            AskMyAvatarGame.DrawStringWithShadow(sprite_batch, font, "CONFIRM", 
                         new Vector2(textPosX, textPosY), Color.Black);
            //--------------------------------------------------------------

            //--------------------------------------------------------------
            // DialogSelector
            //--------------------------------------------------------------
            textPosX = (int)(posX + tex_w * (SELECTOR_POSITION_X));
            // The highlight row follows the selected index. Index 1 gives 0.245+0.16=0.405 of the
            // box height.
            float tempPos = SELECTOR_POSITION_Y + (mCurrentConfirmationDialogLineSelected * TEXT_LINE_CARRIAGE);
            // Offset from the box top. With a 300-pixel-tall scaled box and index 1, it is
            // 183+300*0.405=304.5, truncated to 304.
            textPosY = (int)(posY + tex_h * tempPos);
            // Drawn before the row text, so in a batch that draws in call order the labels appear
            // on top of the highlight.
            DrawFEDialogSelector(sprite_batch, textPosX, textPosY);
            //--------------------------------------------------------------


            //--------------------------------------------------------------
            // Draw Messages
            //--------------------------------------------------------------
            textPosX = (int)(posX + tex_w * TEXT_POSITION_X);
            //----------
            textPosY = (int)(posY + tex_h * TEXT_POSITION_Y);
            //--------------------------------------------------------------
            tempPos = 0.00f;
            // The count restarts at zero on each draw and ends as the number of non-empty rows.
            // With both labels set, it ends at 2.
            mTotalNumLinesForConfirmationDialog = 0;
            //--------------------------------------------------------------
            for (int i = 0; i < MAX_CONFIRMATION_DIALOG_LINES; i++)
            {
                // Null or empty rows are skipped without advancing Y, so the rows that are shown
                // stay packed together from the first position.
                if (mConfirmationDialogBoxStrings[i] != null && mConfirmationDialogBoxStrings[i] != "")
                {
                    AskMyAvatarGame.DrawStringWithShadow(sprite_batch, font, mConfirmationDialogBoxStrings[i], 
                                            new Vector2(textPosX, textPosY), Color.Black);

                    // The next row's Y comes from the count drawn so far. After one row, it is
                    // 0.265+0.16=0.425 of the box height.
                    mTotalNumLinesForConfirmationDialog++;
                    tempPos = TEXT_POSITION_Y + (mTotalNumLinesForConfirmationDialog * TEXT_LINE_CARRIAGE);
                    textPosY = (int)(posY + tex_h * tempPos);
                }
            }
            //--------------------------------------------------------------

            //--------------------------------------------------------------
            // Button Icon A for SELECT at bottom of dialog
            //--------------------------------------------------------------
            textPosX = (int)(posX + tex_w * SELECT_BUTTON_POSITION_X);
            //----------
            textPosY = (int)(posY + tex_h * SELECT_BUTTON_POSITION_Y);
            //--------------------------------------------------------------
            AskMyAvatarGame.mFeaturesInterface.DrawButton(sprite_batch, AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Select, 
                                                          textPosX, textPosY, Color.White);
            //--------------------------------------------------------------
        }


        //--------------------------------------------------------------
        // DrawFEDialogSelector
        //--------------------------------------------------------------
        public void DrawFEDialogSelector(SpriteBatch sprite_batch, float x_pos, float y_pos)
        {
            //--------------------------------------------------------------
            Color c = Color.White;
            // Alpha comes from the pulse, which stays between 60 and 180, so the byte cast only
            // drops the fraction.
            c.A = (byte)mFEDialogSelectorTransparency;
            //--------------------------------------------------------------

            //--------------------------------------------------------------
            int tex_h = AskMyAvatarGame.CalculateHeightBasedOnResolution_ForHighResTextures(mFE_DialogSelector.Height);
            // Scaled for the resolution in the same way as the box, so the highlight keeps its
            // size relative to the dialog.
            int tex_w = AskMyAvatarGame.CalculateWidthBasedOnResolution_ForHighResTextures(mFE_DialogSelector.Width);
            //--------------------------------------------------------------


            //--------------------------------------------------------------
            sprite_batch.Draw(mFE_DialogSelector, 
                          new Rectangle((int)x_pos, (int)y_pos, tex_w, tex_h), 
                          null, c);
            //--------------------------------------------------------------
        }
        #endregion
        //======================================================================



        //======================================================================
        // ProcessInput()
        //======================================================================
        private void ProcessInput(GameTime game_time)
        {
            //--------------------------------------------------------------
            // Don't allow player to interface with anything when it's fading out
            //--------------------------------------------------------------
            if (AskMyAvatarGame.IsFadingToBlack())
            {
                // Ignores all input while the screen fades to black, so no choice can be made or
                // changed during the fade.
                return;
            }
            //--------------------------------------------------------------

            //--------------------------------------------------------------
            if(   AskMyAvatarGame.KeyWasJustPressed(AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Back.mKey) 
               || AskMyAvatarGame.ButtonWasJustPressed(AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Back.mButton)
               || AskMyAvatarGame.ButtonWasJustPressed(Buttons.Start))
            {
                // The Back key, the Back button or Start cancel the dialog. This plays the back
                // sound and closes without running either handler.
                AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_BackSelection, AskMyAvatarGame.GetAudioCameraObject());
                Disable();
                // Returning here skips the confirm check below, so a frame with both Back and A
                // pressed only cancels.
                return;
            }
                        //------------------------------
            else if (AskMyAvatarGame.IsLeftStickInDeadZone() == false 
                     && AskMyAvatarGame.IsUsersInputRequest_DOWN())
            {
                //--------------------------------------------------------------
                AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_OptionNavigation, AskMyAvatarGame.GetAudioCameraObject());
                //--------------------------------------------------------------
                if (mCurrentConfirmationDialogLineSelected < (mTotalNumLinesForConfirmationDialog - 1))
                {
                    // Down needs the left stick outside its dead zone together with a down
                    // request. It moves the selection while rows remain below, using the count
                    // from the last draw.
                    mCurrentConfirmationDialogLineSelected++;
                }
                else
                {
                    // Past the last row the selection wraps to the top. With 2 rows, down from
                    // index 1 goes to 0.
                    mCurrentConfirmationDialogLineSelected = 0; 
                }
            }
                        //------------------------------
            else if (AskMyAvatarGame.IsLeftStickInDeadZone() == false 
                     && AskMyAvatarGame.IsUsersInputRequest_UP())
            {
                //--------------------------------------------------------------
                AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_OptionNavigation, AskMyAvatarGame.GetAudioCameraObject());
                //--------------------------------------------------------------
                if (mCurrentConfirmationDialogLineSelected > 0)
                {
                    // Up uses the same dead-zone condition and moves the selection while it is
                    // above row 0.
                    mCurrentConfirmationDialogLineSelected--;
                }
                else
                {
                    // From row 0 the selection wraps to the last row; with 2 rows that is index 1.
                    // The confirm check below is a separate if, so it runs in the same frame,
                    // after any move.
                    mCurrentConfirmationDialogLineSelected = (mTotalNumLinesForConfirmationDialog - 1);
                }
            }
            //--------------------------------------------------------------

            //--------------------------------------------------------------
            // A Button, Enter
            //--------------------------------------------------------------
            if(AskMyAvatarGame.KeyWasJustPressed(Keys.Enter)
               || AskMyAvatarGame.ButtonWasJustPressed(Buttons.A))
            {
                //--------------------------
                AskMyAvatarGame.FlushKeyboardAndController();
                //--------------------------

                //--------------------------
                if (mCurrentConfirmationDialogLineSelected == 0)
                {
                    //--------------------------------------------------------------
                    AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_BackSelection, AskMyAvatarGame.GetAudioCameraObject());
                    //----------------------------
                    switch (mConfirmationDialogOptionRequest)
                    {
                        // On row 0, each request's _NO handler only closes the dialog. The request
                        // code picks which handler runs.
                        case CONFIRMATION_DIALOG_OPTION__EXIT_TO_MAIN_MENU:
                            AskIfUserWantsToQuitToMainMenu_NO();
                            break;

                        case CONFIRMATION_DIALOG_OPTION__EXIT_GAME:
                            AskIfUserWantsToQuitGame_NO();
                            break;

                        case CONFIRMATION_DIALOG_OPTION__START_OVER:
                            AskIfUserWantsToStartOver_NO();
                            break;

                        // NONE or any unknown code matches nothing, so after the sound the dialog
                        // stays open.
                        default:
                            break;
                    }
                }
                //--------------------------
                else
                if (mCurrentConfirmationDialogLineSelected == 1)
                {
                    //--------------------------------------------------------------
                    AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_OptionSelection, AskMyAvatarGame.GetAudioCameraObject());
                    //----------------------------
                    switch (mConfirmationDialogOptionRequest)
                    {
                        // On row 1, the _YES handler for the stored request runs its action. Each
                        // handler also closes the dialog itself.
                        case CONFIRMATION_DIALOG_OPTION__EXIT_TO_MAIN_MENU:
                            AskIfUserWantsToQuitToMainMenu_YES(game_time);
                            break;

                        case CONFIRMATION_DIALOG_OPTION__EXIT_GAME:
                            AskIfUserWantsToQuitGame_YES(game_time);
                            break;

                        case CONFIRMATION_DIALOG_OPTION__START_OVER:
                            AskIfUserWantsToStartOver_YES(game_time);
                            break;

                        // Unknown codes do nothing here either, which leaves the dialog enabled.
                        default:
                            break;
                    }
                }
                //--------------------------
            }
            //--------------------------------------------------------------
            //--------------------------------------------------------------
        }
        //--------------------------------------------------------------



        //======================================================================
        // ConfirmationDialog_1
        //======================================================================
        #region CONFIRMATION_DIALOG #1 -- Used when quitting game
        //--------------------------------------------------------------
        // AskIfUserWantsToQuitGame_PROMPT
        //--------------------------------------------------------------
        public void AskIfUserWantsToQuitGame_PROMPT()
        {
            // Opens the dialog for the quit-game request. Nothing else happens until ProcessInput
            // sees a confirm.
            Enable(CONFIRMATION_DIALOG_OPTION__EXIT_GAME);
        }
        
        
        //--------------------------------------------------------------
        // AskIfUserWantsToQuitGame_YES
        //--------------------------------------------------------------
        public void AskIfUserWantsToQuitGame_YES(GameTime game_time)
        {
            //--------------------------------------------------------------
            Disable();
            // Closes the dialog first, then toggles the pause menu, then asks the game to exit.
            AskMyAvatarGame.TogglePauseMenu(game_time);
            //----------------------------
            AskMyAvatarGame.EXIT_GAME();
            //--------------------------------------------------------------
        }


        //--------------------------------------------------------------
        // AskIfUserWantsToQuitGame_NO
        //--------------------------------------------------------------
        public void AskIfUserWantsToQuitGame_NO()
        {
            //--------------------------------------------------------------
            Disable();
            //--------------------------------------------------------------
        }
        #endregion
        //======================================================================


        //======================================================================
        // ConfirmationDialog_2
        //======================================================================
        #region CONFIRMATION_DIALOG #2 -- Used when exiting to main menu
        //--------------------------------------------------------------
        // AskIfUserWantsToQuitToMainMenu_PROMPT
        //--------------------------------------------------------------
        public void AskIfUserWantsToQuitToMainMenu_PROMPT()
        {
            // Opens the dialog for the quit-to-main-menu request.
            Enable(CONFIRMATION_DIALOG_OPTION__EXIT_TO_MAIN_MENU);
        }
        

        //--------------------------------------------------------------
        // AskIfUserWantsToQuitToMainMenu_YES
        //--------------------------------------------------------------
        public void AskIfUserWantsToQuitToMainMenu_YES(GameTime game_time)
        {
            //--------------------------------------------------------------
            // NEED TO EXIT BEFORE SAVING, OTHERWISE H/S IS NOT SAVED
            //--------------------------------------------------------------
            AskMyAvatarGame.mbIsExitingToMainMenu = true;

            // The save runs with mbIsExitingToMainMenu already set. Afterwards the dialog closes,
            // the pause menu toggles and the game returns to the main menu, in that order.
            AskMyAvatarGame.SaveGame(game_time);
            //----------------------------
            Disable();
            AskMyAvatarGame.TogglePauseMenu(game_time);
            //----------------------------
            AskMyAvatarGame.QuitToMainMenu(game_time);
            //--------------------------------------------------------------
        }


        //--------------------------------------------------------------
        // AskIfUserWantsToQuitToMainMenu_NO
        //--------------------------------------------------------------
        public void AskIfUserWantsToQuitToMainMenu_NO()
        {
            //--------------------------------------------------------------
            Disable();
            //--------------------------------------------------------------
        }
        #endregion
        //======================================================================



        //======================================================================
        // ConfirmationDialog_3
        //======================================================================
        #region CONFIRMATION_DIALOG #3 -- Used when user wants to "Start Over"
        //--------------------------------------------------------------
        // AskIfUserWantsToStartOver_PROMPT
        //--------------------------------------------------------------
        public void AskIfUserWantsToStartOver_PROMPT()
        {
            // Opens the dialog for the start-over request.
            Enable(CONFIRMATION_DIALOG_OPTION__START_OVER);
        }
        
        
        //--------------------------------------------------------------
        // AskIfUserWantsToStartOver_YES
        //--------------------------------------------------------------
        private void AskIfUserWantsToStartOver_YES(GameTime game_time)
        {
            //--------------------------------------------------------------
            // START OVER
            //   - make all questions available
            //--------------------------------------------------------------
            AskMyAvatarGame.mPlayField.mQuestionManager.ResetAndMakeAllQuestionsAvailable();
            
            // The question reset runs before the dialog and pause menu close, so by the time both
            // are closed every question is available again.
            Disable();
            AskMyAvatarGame.TogglePauseMenu(game_time);
            //--------------------------------------------------------------
        }


        //--------------------------------------------------------------
        // AskIfUserWantsToStartOver_NO
        //--------------------------------------------------------------
        private void AskIfUserWantsToStartOver_NO()
        {
            //--------------------------------------------------------------
            Disable();
            //--------------------------------------------------------------
        }
        #endregion
        //======================================================================
    }
}
