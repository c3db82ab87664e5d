/*
 * Shows a results dialog for one avatar's answered question: bars and percentages for YES and NO,
 * the number of answers, a Continue button, and in trial mode a Buy button with a notice. Enable
 * resets the state, computes the percentages with BuildStats, blocks input briefly and starts a
 * fading yes/no splash. While the dialog is enabled, Update counts the input block and the graph
 * timer down and advances the splash. The draw methods grow the bars in steps that the graph timer
 * gates. Initialize must run before LoadContent, because it nulls the splash textures that
 * LoadContent then loads.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;
using EasyStorage;
using Microsoft.Xna.Framework.Net;

namespace AskMyAvatar
{
    /// <summary>
    /// Implementing IAudioEmitter lets this dialog be passed where XNA expects a 3D sound source,
    /// through the Position, Forward, Up and Velocity properties below.
    /// </summary>
    public class StatsDialog : IAudioEmitter
    {
   
        /// <summary>
        /// Read by Enable through TimeSpan.FromMilliseconds, so input is ignored for 300 ms after
        /// the dialog opens.
        /// </summary>
        float PROCESS_INPUT_TIME_BLOCKAGE = 300.0f;//in milliseconds
            TimeSpan mProcessInputTimer = TimeSpan.Zero;


        /// <summary>
        /// MESSAGE_DIALOG_X/Y are fractions of the screen size that place the background's top-left
        /// corner; the other *_X/_Y values are fractions of the scaled background size, added to
        /// that corner. For example, on a 1280-wide screen the background starts at x = 768.
        /// </summary>
        float MESSAGE_DIALOG_X = 0.6f;
            float MESSAGE_DIALOG_Y = 0.1f;
        float HEADER_TEXT_X = 0.42f;
            float HEADER_TEXT_Y = 0.01f;
        float YES_TEXT_X = 0.1f;
            float YES_TEXT_Y = 0.08f;
        float NO_TEXT_X = 0.57f;
            float NO_TEXT_Y = 0.08f;
        float NUM_ANSWERS_TEXT_X = 0.42f;
            float NUM_ANSWERS_TEXT_Y = 0.2f;
        float CONTINUE_BUTTON_X = 0.25f;
            float CONTINUE_BUTTON_Y = 0.91f;
        float CONTINUE_BUTTON_TRIAL_MODE_X = 0.12f;
            float CONTINUE_BUTTON_TRIAL_MODE_Y = 0.91f;
        float BUY_BUTTON_X = 0.525f;
            float BUY_BUTTON_Y = 0.903f;
        float TRIAL_INFO_TEXT_X = 0.42f;
            float TRIAL_INFO_TEXT_Y = 0.25f;
            /// <summary>
            /// The embedded newlines make this a three-line block, and it is centred horizontally
            /// on TRIAL_INFO_TEXT_X by its measured width.
            /// </summary>
            string TRIAL_MESSAGE = "See how your answers stack up\nwith others when you buy the game\nand sign in with XBox Live Gold!";
        /// <summary>
        /// The graph Y values mark the bottom edge of each bar, because the draw code subtracts the
        /// bar height from them.
        /// </summary>
        float YES_GRAPH_POS_X = 0.13f;
        float YES_GRAPH_POS_Y = 0.76f;
        float YES_PERCENTAGE_POS_X = 0.15f;
        float YES_PERCENTAGE_POS_Y = 0.74f;
        float NO_GRAPH_POS_X = 0.58f;
        float NO_GRAPH_POS_Y = 0.76f;
        float NO_PERCENTAGE_POS_X = 0.6f;
        float NO_PERCENTAGE_POS_Y = 0.74f;

        AskMyAvatarGame askmyavatar_game;
        /// <summary>
        /// Stays -1 until Enable stores a real index; BuildStats and the input handlers use it as
        /// an index, so they rely on Enable having run first.
        /// </summary>
        public int mAvatarIndex = -1;
        //Audio
        Microsoft.Xna.Framework.Vector3 position;
        Microsoft.Xna.Framework.Vector3 forward;
        Microsoft.Xna.Framework.Vector3 up;
        Microsoft.Xna.Framework.Vector3 velocity;


        QuestionManager mQuestionManager;

        /// <summary>
        /// Gates both Update and DrawText, so while this is false the dialog neither reacts nor
        /// draws.
        /// </summary>
        bool mStatsDialogEnabled = false;
        /// <summary>
        /// Chooses only which splash texture is shown. The YES/NO percentages come from the
        /// question's stored state in BuildStats.
        /// </summary>
        bool mPlayerRespondedYes = false;

        Texture2D mStatsDialogBackground;
        Texture2D mYES_GraphTexture;
        Texture2D mNO_GraphTexture;

        /// <summary>
        /// All five statistics are zeroed in Enable and then filled by BuildStats.
        /// </summary>
        int mNumberOfPeopleWhoRespondedToThisQuestion = 0;
        int mNumberOfFriendsWhoRespondedTheSame = 0;
        int mNumberOfPeopleWithTheSameResponse = 0;
        float mYesPercentage = 0.0f;
        float mNoPercentage = 0.0f;


        /// <summary>
        /// Held as a struct field, so calls like mAnimatedGraph.Init() change this stored copy in
        /// place.
        /// </summary>
        private tAnimatedGraphInfo mAnimatedGraph;

        /// <summary>
        /// Bar growth state: each bar grows INCREMENT_AMOUNT pixels per step, and a step only
        /// happens on a draw where mTimer is exactly zero.
        /// </summary>
        struct tAnimatedGraphInfo
        {
            /// <summary>
            /// DrawMessageDialogInfo passes this to TimeSpan.FromMilliseconds, so the re-armed
            /// delay is 0.07 ms.
            /// </summary>
            public const float ANIMATION_DELAY = 0.07f;
            public const int INCREMENT_AMOUNT = 10;

            public int mYES_CurrentIncrement;
            public int mNO_CurrentIncrement;
            public TimeSpan mTimer;

            /// <summary>
            /// Clears only the bar heights; mTimer keeps its value, and UpdateAnimatedGraphTimer
            /// brings it back to zero.
            /// </summary>
            public void Init()
            {
                mYES_CurrentIncrement = 0;
                mNO_CurrentIncrement = 0;
            }
        }



        private tAnimatedResponseInfo mAnimatedResponse;
        /// <summary>
        /// Splash state: each Update grows the scale by 0.25 and lowers the alpha by 10 from 255.
        /// On the 26th step the alpha reaches -5 and Reset turns the splash off, so it is drawn for
        /// at most about 25 updates.
        /// </summary>
        struct tAnimatedResponseInfo
        {
            public const float SCALE_SPEED = 0.25f;
            public const float MIN_TRANSPARENCY = 0.0f;
            public const float MAX_TRANSPARENCY = 255.0f;
            public const float TRANSPARENCY_SPEED = 10.0f;// subtract off


            public bool mEnabled;

            public float mWaveHUDScale;
            public float mWaveHUDTransparency;

            
            public Texture2D mYES_Texture;
            public Texture2D mNO_Texture;

            public Texture2D mAnimatedResponseTextureToUse;
            

            /// <summary>
            /// Unlike Reset, this also drops the texture references without disposing them. Calling
            /// it after LoadContent would leave the splash textures null.
            /// </summary>
            public void Init()
            {
                Reset();

                mYES_Texture = null;
                mNO_Texture = null;
                mAnimatedResponseTextureToUse = null;
            }

            /// <summary>
            /// Leaves the textures loaded so that the splash can be replayed on the next Enable.
            /// </summary>
            public void Reset()
            {
                mEnabled = false;
                mWaveHUDScale = 0.0f;
                mWaveHUDTransparency = MAX_TRANSPARENCY;
            }
        };




        public AskMyAvatarGame AskMyAvatarGame
        {
            get { return askmyavatar_game; }   
            set { askmyavatar_game = value; } 
        }



        #region Audio

        //XNA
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

        #endregion



        /// <summary>
        /// The game's play field and its question manager must already exist, since their manager
        /// is cached here for BuildStats and the input handlers.
        /// </summary>
        public void Initialize(AskMyAvatarGame askmyavatar)
        {
            this.AskMyAvatarGame = askmyavatar;

            mQuestionManager = AskMyAvatarGame.mPlayField.mQuestionManager;



            mProcessInputTimer = TimeSpan.Zero;

            mAvatarIndex = -1;

            mAnimatedGraph.Init();
            mAnimatedResponse.Init();
        }

        public void LoadContent()
        {
            LoadTexturesBasedOnResolution();
        }


        /// <summary>
        /// Each texture goes by ref, so the loader can replace the field (or the field inside
        /// mAnimatedResponse) directly.
        /// </summary>
        public void LoadTexturesBasedOnResolution()
        {
            AskMyAvatarGame.JustLoadObjectProperly(ref mStatsDialogBackground, "Textures/DialogBoxes/StatsDialog");
            AskMyAvatarGame.JustLoadObjectProperly(ref mYES_GraphTexture, "Textures/DialogBoxes/YES_Graph");
            AskMyAvatarGame.JustLoadObjectProperly(ref mNO_GraphTexture, "Textures/DialogBoxes/NO_Graph");

            AskMyAvatarGame.JustLoadObjectProperly(ref mAnimatedResponse.mYES_Texture, "Textures/HUD/Yes");
            AskMyAvatarGame.JustLoadObjectProperly(ref mAnimatedResponse.mNO_Texture, "Textures/HUD/No");
        }

        /// <summary>
        /// The flag is ignored; every resolution change reloads all five textures.
        /// </summary>
        public void VideoResolutionChanged(bool is_swapping_hi_low_res_textures)
        {
            // We do this because the textures need to match the "scaling"
            LoadTexturesBasedOnResolution();
        }

        /// <summary>
        /// Each texture is disposed and then nulled, so a second call, or a call before
        /// LoadContent, skips what is already null.
        /// </summary>
        public void UnloadContent()
        {
            if (mStatsDialogBackground != null)
            {
                mStatsDialogBackground.Dispose();
                mStatsDialogBackground = null;
            }

            if (mYES_GraphTexture != null)
            {
                mYES_GraphTexture.Dispose();
                mYES_GraphTexture = null;
            }

            if (mNO_GraphTexture != null)
            {
                mNO_GraphTexture.Dispose();
                mNO_GraphTexture = null;
            }

            if (mAnimatedResponse.mYES_Texture != null)
            {
                mAnimatedResponse.mYES_Texture.Dispose();
                mAnimatedResponse.mYES_Texture = null;
            }
            if (mAnimatedResponse.mNO_Texture != null)
            {
                mAnimatedResponse.mNO_Texture.Dispose();
                mAnimatedResponse.mNO_Texture = null;
            }
        }


        /// <summary>
        /// Returning early while the pause menu is up freezes the input block, the graph timer and
        /// the splash until the game resumes.
        /// </summary>
        public void Update(GameTime game_time)
        {
            if (AskMyAvatarGame.IsPauseMenuEnabled())
            {
                return;
            }

            if (mStatsDialogEnabled)
            {
                UpdateDialogBox(game_time);

                UpdateAnimatedGraphTimer(game_time);
                UpdateAnimatedResponse();
            }
        }

        /// <summary>
        /// Steps by fixed amounts per update rather than by elapsed time, so the splash's length in
        /// seconds depends on the update rate.
        /// </summary>
        private void UpdateAnimatedResponse()
        {
            if (mAnimatedResponse.mEnabled)
            {
                mAnimatedResponse.mWaveHUDScale += tAnimatedResponseInfo.SCALE_SPEED;
                mAnimatedResponse.mWaveHUDTransparency -= tAnimatedResponseInfo.TRANSPARENCY_SPEED;


                if (mAnimatedResponse.mWaveHUDTransparency < tAnimatedResponseInfo.MIN_TRANSPARENCY)
                {
                    mAnimatedResponse.Reset();
                }
            }
        }

        private void UpdateDialogBox(GameTime game_time)
        {
            ProcessInput(game_time);
        }



        /// <summary>
        /// Clamping at zero makes the exact TimeSpan.Zero tests in the draw methods reliable once
        /// the delay has passed.
        /// </summary>
        private void UpdateAnimatedGraphTimer(GameTime game_time)
        {
            mAnimatedGraph.mTimer -= game_time.ElapsedGameTime;


            if (mAnimatedGraph.mTimer < TimeSpan.Zero)
            {
                mAnimatedGraph.mTimer = TimeSpan.Zero;
            }
        }



        /// <summary>
        /// With an attached editor the call returns before anything is set, so the dialog stays
        /// disabled.
        /// </summary>
        public void Enable(int avatar_index, bool player_responded_yes)
        {
            // If we are using the content editor, then pull out no matter what
            if ( (AskMyAvatarGame.mSceneInterface.Editor != null) &&
                  (AskMyAvatarGame.mSceneInterface.Editor.EditorAttached))
            {
                return;
            }

            mStatsDialogEnabled = true;
            mAvatarIndex = avatar_index;
            mPlayerRespondedYes = player_responded_yes;


            // Cleared before BuildStats, so a question state that is neither YES nor NO leaves
            // both percentages at zero and no bars drawn.
            mNumberOfPeopleWhoRespondedToThisQuestion = 0;
            mNumberOfFriendsWhoRespondedTheSame = 0;
            mNumberOfPeopleWithTheSameResponse = 0;
            mYesPercentage = 0.0f;
            mNoPercentage = 0.0f;

            mAnimatedGraph.Init();

            mAnimatedResponse.Reset();


            // Needs mAvatarIndex set just above, because it indexes the avatar list with it.
            BuildStats();



            // Make sure the player can't accidently hit ENTER
            mProcessInputTimer = TimeSpan.FromMilliseconds(PROCESS_INPUT_TIME_BLOCKAGE);

            // Set up wave change
            if (mPlayerRespondedYes)
                mAnimatedResponse.mAnimatedResponseTextureToUse = mAnimatedResponse.mYES_Texture;
            else
                mAnimatedResponse.mAnimatedResponseTextureToUse = mAnimatedResponse.mNO_Texture;

            // Turned on last, after the texture has been chosen, so the splash always draws with
            // the texture for the current answer.
            mAnimatedResponse.mEnabled = true;
        }

        /// <summary>
        /// Clears the shared keyboard and controller state through the game when the dialog closes.
        /// </summary>
        public void Disable()
        {
            mStatsDialogEnabled = false;

            AskMyAvatarGame.FlushKeyboardAndController();
        }


        public bool IsEnabled()
        {
            return mStatsDialogEnabled;
        }

        public void DrawText(SpriteBatch sprite_batch)
        {
            if (mStatsDialogEnabled)
            {
                DrawMessageDialogInfo(sprite_batch);

                DrawWaveChange(sprite_batch);
            }
        }



        /// <summary>
        /// The additive blend state is set directly on the graphics device and the saved state is
        /// restored afterwards, so later drawing is not left in additive mode.
        /// </summary>
        private void DrawWaveChange(SpriteBatch sprite_batch)
        {
            if (mAnimatedResponse.mEnabled)
            {
                BlendState original_blend = AskMyAvatarGame.mGraphics.GraphicsDevice.BlendState;
                AskMyAvatarGame.mGraphics.GraphicsDevice.BlendState = BlendState.Additive;


                int tex_width = mAnimatedResponse.mAnimatedResponseTextureToUse.Width;
                int tex_height = mAnimatedResponse.mAnimatedResponseTextureToUse.Height;

                // Integer division halves the texture size before centring, so odd sizes lose half
                // a pixel.
                float tex_x_center = AskMyAvatarGame.SCREEN_WIDTH_CENTER - tex_width / 2;
                float tex_y_center = AskMyAvatarGame.SCREEN_HEIGHT_CENTER - tex_height / 2;


                // The alpha stays between 255 and 5 while the splash is enabled, because Update
                // resets it once it drops below zero; the byte cast therefore stays in range.
                Color draw_color = new Color(255, 255, 255, (int)(byte)mAnimatedResponse.mWaveHUDTransparency);
                // Drawn with origin (0,0) at scale 1 + s. The shift of 130·s left and 75·s up
                // keeps the growing image roughly centred. For example, with s = 1 it is drawn at
                // double size, 130 px left and 75 px up of its centred spot.
                sprite_batch.Draw(mAnimatedResponse.mAnimatedResponseTextureToUse, new Vector2((tex_x_center - (mAnimatedResponse.mWaveHUDScale * 130.0f)), (tex_y_center - (mAnimatedResponse.mWaveHUDScale * 75.0f))), null, draw_color, 0, new Vector2(), 1.0f + mAnimatedResponse.mWaveHUDScale, 0, 0);

                AskMyAvatarGame.mGraphics.GraphicsDevice.BlendState = original_blend;
            }
        }

        /// <summary>
        /// While the pause menu is up, everything is drawn with the faded button alpha instead of
        /// fully opaque, though it is still drawn.
        /// </summary>
        public void DrawMessageDialogInfo(SpriteBatch sprite_batch)
        {
            float dialog_transparency = 255.0f;

            if (AskMyAvatarGame.IsPauseMenuEnabled())
            {
                dialog_transparency = Globals.BUTTON_DISABLED_TRANSPARENCY;
            }


            Color color_white = Color.White;
            color_white.A = (byte)dialog_transparency;
            Color color_black = Color.Black;
            color_black.A = (byte)dialog_transparency;


            // The background's size comes from the game's resolution scaling of the high-res
            // texture size. Every later offset is a fraction of this scaled size.
            int background_image_height = AskMyAvatarGame.CalculateHeightBasedOnResolution_ForHighResTextures(mStatsDialogBackground.Height);
            int background_image_width = AskMyAvatarGame.CalculateWidthBasedOnResolution_ForHighResTextures(mStatsDialogBackground.Width);
            int texture_start_X_pos = (int)(AskMyAvatarGame.gScreenSize_Width * MESSAGE_DIALOG_X);
            int texture_start_Y_pos = (int)(AskMyAvatarGame.gScreenSize_Height * MESSAGE_DIALOG_Y);

            sprite_batch.Draw(mStatsDialogBackground, new Rectangle(texture_start_X_pos, texture_start_Y_pos, background_image_width, background_image_height), null, color_white);



            // ***Render the Text***
            int text_start_X_pos = (int)(texture_start_X_pos + (background_image_width * HEADER_TEXT_X));
            int text_start_Y_pos = (int)(texture_start_Y_pos + (background_image_height * HEADER_TEXT_Y));

            string text = "RESULTS!";
            Vector2 text_position = new Vector2(text_start_X_pos, text_start_Y_pos);
            Vector2 font_size = AskMyAvatarGame.mcFont_18.MeasureString(text);
            text_position.X -= font_size.X / 2;
            AskMyAvatarGame.DrawStringWithShadow(sprite_batch, AskMyAvatarGame.mcFont_18, text, text_position, color_black);


            text_start_X_pos = (int)(texture_start_X_pos + (background_image_width * YES_TEXT_X));
            text_start_Y_pos = (int)(texture_start_Y_pos + (background_image_height * YES_TEXT_Y));
            AskMyAvatarGame.DrawStringWithShadow(sprite_batch, AskMyAvatarGame.mcFont_36, "YES", new Vector2(text_start_X_pos, text_start_Y_pos), color_black);

            text_start_X_pos = (int)(texture_start_X_pos + (background_image_width * NO_TEXT_X));
            text_start_Y_pos = (int)(texture_start_Y_pos + (background_image_height * NO_TEXT_Y));
            AskMyAvatarGame.DrawStringWithShadow(sprite_batch, AskMyAvatarGame.mcFont_36, "NO", new Vector2(text_start_X_pos, text_start_Y_pos), color_black);


            
            text_start_X_pos = (int)(texture_start_X_pos + (background_image_width * NUM_ANSWERS_TEXT_X));
            text_start_Y_pos = (int)(texture_start_Y_pos + (background_image_height * NUM_ANSWERS_TEXT_Y));

            // The plural is added only above one, so both 0 and 1 read "ANSWER".
            text = mNumberOfPeopleWhoRespondedToThisQuestion.ToString() + " ANSWER";
            if (mNumberOfPeopleWhoRespondedToThisQuestion > 1)
                text += "S";

            
            text_position = new Vector2(text_start_X_pos, text_start_Y_pos);
            font_size = AskMyAvatarGame.mcFont_12.MeasureString(text);
            text_position.X -= font_size.X / 2;
            AskMyAvatarGame.DrawStringWithShadow(sprite_batch, AskMyAvatarGame.mcFont_12, text, text_position, color_black);

            
            DrawYesGraph(texture_start_X_pos, texture_start_Y_pos, background_image_width, background_image_height, color_white, color_black, sprite_batch);
            DrawNoGraph(texture_start_X_pos, texture_start_Y_pos, background_image_width, background_image_height, color_white, color_black, sprite_batch);


            // This re-arms the timer only after both graphs are drawn, so on a step frame the YES
            // and NO bars grow together before the next delay starts.
            if (mAnimatedGraph.mTimer == TimeSpan.Zero)
            {
                mAnimatedGraph.mTimer = TimeSpan.FromMilliseconds(tAnimatedGraphInfo.ANIMATION_DELAY);
            }

            

            // ***Draw the FeaturesInterface BUTTONS***
            if (AskMyAvatarGame.IsTrialMode() && AskMyAvatarGame.CanUserBuyGame())
            {
                text_start_X_pos = (int)(texture_start_X_pos + (background_image_width * CONTINUE_BUTTON_TRIAL_MODE_X));
                text_start_Y_pos = (int)(texture_start_Y_pos + (background_image_height * CONTINUE_BUTTON_TRIAL_MODE_Y));
            }
            else
            {
                text_start_X_pos = (int)(texture_start_X_pos + (background_image_width * CONTINUE_BUTTON_X));
                text_start_Y_pos = (int)(texture_start_Y_pos + (background_image_height * CONTINUE_BUTTON_Y));
            }
            AskMyAvatarGame.mFeaturesInterface.DrawButton(sprite_batch, AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Continue, text_start_X_pos, text_start_Y_pos, color_white);



            if (AskMyAvatarGame.IsTrialMode() && AskMyAvatarGame.CanUserBuyGame())
            {
                // Draw BUY
                text_start_X_pos = (int)(texture_start_X_pos + (background_image_width * BUY_BUTTON_X));
                text_start_Y_pos = (int)(texture_start_Y_pos + (background_image_height * BUY_BUTTON_Y));
                AskMyAvatarGame.mFeaturesInterface.DrawButton(sprite_batch, AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Buy, text_start_X_pos, text_start_Y_pos, color_white);
            }







            // ***Render the Info for the TRIAL Mode***
            if (AskMyAvatarGame.IsTrialMode())
            {
                text_start_X_pos = (int)(texture_start_X_pos + (background_image_width * TRIAL_INFO_TEXT_X));
                text_start_Y_pos = (int)(texture_start_Y_pos + (background_image_height * TRIAL_INFO_TEXT_Y));

                text = TRIAL_MESSAGE;
                text_position = new Vector2(text_start_X_pos, text_start_Y_pos);
                font_size = AskMyAvatarGame.mcFont_12.MeasureString(text);
                text_position.X -= font_size.X / 2;
                Color trial_color = Color.Red;
                // The notice's red alpha follows the game's selector transparency value instead of
                // the dialog alpha.
                trial_color.A = (byte)AskMyAvatarGame.Get_mFESelectorTransparency();
                AskMyAvatarGame.DrawStringWithShadow(sprite_batch, AskMyAvatarGame.mcFont_12, text, text_position, trial_color);
            }
        }

        /// <summary>
        /// Draws the YES bar only if the truncated percentage is at least 1, and draws the YES
        /// percentage label in every case.
        /// </summary>
        private void DrawYesGraph(int texture_start_X_pos, int texture_start_Y_pos, int background_image_width, int background_image_height, Color color_white, Color color_black, SpriteBatch sprite_batch)
        {
            int text_start_X_pos = 0;
            int text_start_Y_pos = 0;


            if ((int)(mYesPercentage) > 0)
            {
                text_start_X_pos = (int)(texture_start_X_pos + (background_image_width * YES_GRAPH_POS_X));
                text_start_Y_pos = (int)(texture_start_Y_pos + (background_image_height * YES_GRAPH_POS_Y));



                // The bar's full height is the texture height, less 70 px in trial mode, scaled by
                // the percentage. For example, a 300 px texture in trial mode gives 230 px, and
                // 50.5% gives a target of about 116 px.
                float real_width = mYES_GraphTexture.Width;
                float real_height = mYES_GraphTexture.Height;
                if (AskMyAvatarGame.IsTrialMode())
                {
                    real_height -= 70.0f;
                }
                real_height *= (mYesPercentage / 100.0f);


                // Do the animation - it's running at 30fps - but screws up when you hit ENTER or an activator...hence, the timer
                if (mAnimatedGraph.mTimer == TimeSpan.Zero)
                {
                    if (mAnimatedGraph.mYES_CurrentIncrement < (int)real_height)
                    {
                        mAnimatedGraph.mYES_CurrentIncrement += tAnimatedGraphInfo.INCREMENT_AMOUNT;

                        if (mAnimatedGraph.mYES_CurrentIncrement > (int)real_height)
                        {
                            mAnimatedGraph.mYES_CurrentIncrement = (int)real_height;
                        }

                        real_height = mAnimatedGraph.mYES_CurrentIncrement;
                    }
                }
                else
                {
                    real_height = mAnimatedGraph.mYES_CurrentIncrement;// still the same
                }


                // The source rectangle takes the texture's top rows at the bar's current height,
                // drawn at the texture's own pixel size rather than the scaled dialog size.
                Rectangle source = new Rectangle(0, 0, (int)real_width, (int)real_height);
                // Moving the draw point up by the bar height keeps the bar's bottom fixed at
                // YES_GRAPH_POS_Y as it grows.
                text_start_Y_pos -= source.Height;// This is so the rectangle draws from the bottom up.

                sprite_batch.Draw(mYES_GraphTexture, new Vector2(text_start_X_pos, text_start_Y_pos), source, color_white);
            }




            text_start_X_pos = (int)(texture_start_X_pos + (background_image_width * YES_PERCENTAGE_POS_X));
            text_start_Y_pos = (int)(texture_start_Y_pos + (background_image_height * YES_PERCENTAGE_POS_Y));

            // Casting to int truncates. BuildStats adds 0.5 beforehand, so the label shows the
            // rounded value.
            string text = ((int)mYesPercentage).ToString() + "%";
            Vector2 text_position = new Vector2(text_start_X_pos, text_start_Y_pos);
            Vector2 font_size = AskMyAvatarGame.mcFont_18.MeasureString(text);
            text_position.X -= font_size.X / 2;
            AskMyAvatarGame.DrawStringWithShadow(sprite_batch, AskMyAvatarGame.mcFont_36, text, text_position, color_black);
        }

        /// <summary>
        /// Same as DrawYesGraph, using the NO texture, positions, percentage and growth counter.
        /// </summary>
        private void DrawNoGraph(int texture_start_X_pos, int texture_start_Y_pos, int background_image_width, int background_image_height, Color color_white, Color color_black, SpriteBatch sprite_batch)
        {
            int text_start_X_pos = 0;
            int text_start_Y_pos = 0;


            if ((int)(mNoPercentage) > 0)
            {
                text_start_X_pos = (int)(texture_start_X_pos + (background_image_width * NO_GRAPH_POS_X));
                text_start_Y_pos = (int)(texture_start_Y_pos + (background_image_height * NO_GRAPH_POS_Y));
                

                float real_width = mNO_GraphTexture.Width;
                // Same height rule as the YES bar: the texture height, less 70 px in trial mode,
                // times the NO percentage.
                float real_height = mNO_GraphTexture.Height;
                if (AskMyAvatarGame.IsTrialMode())
                {
                    real_height -= 70.0f;
                }
                real_height *= (mNoPercentage / 100.0f);


                // Do the animation - it's running at 30fps - but screws up when you hit ENTER or an activator...hence, the timer
                if (mAnimatedGraph.mTimer == TimeSpan.Zero)
                {
                    if (mAnimatedGraph.mNO_CurrentIncrement < (int)real_height)
                    {
                        mAnimatedGraph.mNO_CurrentIncrement += tAnimatedGraphInfo.INCREMENT_AMOUNT;

                        if (mAnimatedGraph.mNO_CurrentIncrement > (int)real_height)
                        {
                            mAnimatedGraph.mNO_CurrentIncrement = (int)real_height;
                        }

                        real_height = mAnimatedGraph.mNO_CurrentIncrement;
                    }
                }
                else
                {
                    real_height = mAnimatedGraph.mNO_CurrentIncrement;// still the same
                }


                Rectangle source = new Rectangle(0, 0, (int)real_width, (int)real_height);
                // Keeps the bar's bottom fixed at NO_GRAPH_POS_Y while its height changes.
                text_start_Y_pos -= source.Height;// This is so the rectangle draws from the bottom up.

                sprite_batch.Draw(mNO_GraphTexture, new Vector2(text_start_X_pos, text_start_Y_pos), source, color_white);
            }



            
            
            text_start_X_pos = (int)(texture_start_X_pos + (background_image_width * NO_PERCENTAGE_POS_X));
            text_start_Y_pos = (int)(texture_start_Y_pos + (background_image_height * NO_PERCENTAGE_POS_Y));

            string text = ((int)mNoPercentage).ToString() + "%";
            Vector2 text_position = new Vector2(text_start_X_pos, text_start_Y_pos);
            Vector2 font_size = AskMyAvatarGame.mcFont_18.MeasureString(text);
            text_position.X -= font_size.X / 2;
            AskMyAvatarGame.DrawStringWithShadow(sprite_batch, AskMyAvatarGame.mcFont_36, text, text_position, color_black);
        }

        /// <summary>
        /// While the screen fades to black the block timer does not count down, so the full 300 ms
        /// still applies after the fade.
        /// </summary>
        private void ProcessInput(GameTime game_time)
        {
            if (AskMyAvatarGame.IsFadingToBlack())
            {
                return;
            }


            mProcessInputTimer -= game_time.ElapsedGameTime;
            if (mProcessInputTimer > TimeSpan.Zero)
            {
                return;// To give the player time to...read...thinking
            }
            // Clamped to zero so it never stays negative after the block has expired.
            mProcessInputTimer = TimeSpan.Zero;


            ProcessInput_ForStats(game_time);
        }


        /// <summary>
        /// Continue is tested first, so if both buttons are pressed in the same frame, only
        /// Continue acts. Neither branch disables the dialog here.
        /// </summary>
        private void ProcessInput_ForStats(GameTime game_time)
        {
            // Check for keyboard & controller button presses


            // For feature interface's Continue button
            if (AskMyAvatarGame.KeyWasJustPressed(AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Continue.mKey) ||
                AskMyAvatarGame.ButtonWasJustPressed(AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Continue.mButton))
            {
                AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_BackSelection, AskMyAvatarGame.GetAudioCameraObject());

                // Marks the avatar's question done with the current game time, then plays a random
                // avatar response.
                mQuestionManager.SetQuestionToDone(mAvatarIndex, game_time);
                AskMyAvatarGame.mAvatarManager.mAvatarAnimator.PlayRandomResponse(mAvatarIndex);
            }


            else if (AskMyAvatarGame.KeyWasJustPressed(AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Buy.mKey) ||
                    AskMyAvatarGame.ButtonWasJustPressed(AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Buy.mButton))
            {// BUY

                // A Buy press outside trial mode, or when buying is not allowed, does nothing, not
                // even the sound.
                if (AskMyAvatarGame.IsTrialMode() && AskMyAvatarGame.CanUserBuyGame())
                {
                    AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_OptionSelection, AskMyAvatarGame.GetAudioCameraObject());

                    mQuestionManager.SetQuestionToDone(mAvatarIndex, game_time);
                    AskMyAvatarGame.mAvatarManager.mAvatarAnimator.PlayRandomResponse(mAvatarIndex);
                    AskMyAvatarGame.BuyGame();
                }
            }
        }




        /// <summary>
        /// Computes both percentages from how many people gave the same answer as this avatar's
        /// question state, then orders them by that state.
        /// </summary>
        private void BuildStats()
        {
            int avatar_question_index = AskMyAvatarGame.mAvatarManager.mAvatars[mAvatarIndex].mQuestionIndex;
            QuestionManager.eQuestionState response = mQuestionManager.mQuestions[avatar_question_index].mState;
            // The return value is used below as a count, the numerator over the total written to
            // the first out parameter. The friends count is stored but not used in this class.
            mNumberOfPeopleWithTheSameResponse = AskMyAvatarGame.GetPercentageOfSameResponses(avatar_question_index, response, out mNumberOfPeopleWhoRespondedToThisQuestion, out mNumberOfFriendsWhoRespondedTheSame);


            float yes_percent = 0.0f;
            float no_percent = 0.0f;
            try
            {
                // Gives the share that matched this answer. For example, 30 of 40 gives 75, and
                // the other side gets 25.
                yes_percent = ((float)mNumberOfPeopleWithTheSameResponse / (float)mNumberOfPeopleWhoRespondedToThisQuestion) * 100.0f;
                no_percent = 100.0f - yes_percent;

                // This is so when we turn the float into an int we get a "rounding" effect and the number matches with the "actual" percentage
                yes_percent += 0.5f;
                no_percent += 0.5f;

                // This is just to Trap NaN
                int check = checked((int)yes_percent + (int)no_percent);
            }
            catch
            {
                yes_percent = 0.0f;
                no_percent = 0.0f;
            }

            // The matching share goes to the side the avatar answered. A NO answer with 75%
            // matching gives NO 75% and YES 25%.
            if (response == QuestionManager.eQuestionState.QUESTION_STATE__RESPONSE_YES)
            {
                mYesPercentage = yes_percent;
                mNoPercentage = no_percent;
            }
            else if (response == QuestionManager.eQuestionState.QUESTION_STATE__RESPONSE_NO)
            {
                mYesPercentage = no_percent;
                mNoPercentage = yes_percent;
            }
        }
    }
}
