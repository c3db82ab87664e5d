/*
 * Runs a full-screen overlay whose alpha rises from 0 to 255 (fade in) and then falls back to 0
 * (fade out), advanced each frame by Update as elapsed seconds times a speed. DoFadeToBlack stores
 * a transition code. When the overlay becomes fully opaque, FadeToBlackComplete dispatches that
 * code to a screen transition on the game object or to the shutdown sequence, then switches to the
 * fade out. DrawText draws an optional fixed-alpha dim layer and the fade overlay. Initialize must
 * run before LoadContent, and LoadContent before any drawing.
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
    public class FadeToBlackSystem
    {
        private AskMyAvatarGame askmyavatar_game;

        private const float FADE_TO_BLACK_MIN_TRANSPARENCY = 0;
        private const float FADE_TO_BLACK_MAX_TRANSPARENCY = 255;
        /// <summary>
        /// Alpha units per second. Each DoFadeToBlack or DoFadeFromBlack call replaces it, and the
        /// automatic fade out after completion reuses it.
        /// </summary>
        private float mFadeToBlackSpeed = AskMyAvatarGame.FADE_TO_BLACK_SPEED__NORMAL;

        public Texture2D mFadeToBlackTexture;
        private Texture2D mFadeToWhiteTexture;
        /// <summary>
        /// The texture drawn for the fade itself. LoadContent points it at the black texture, and
        /// the two setters switch it between black and white.
        /// </summary>
        private Texture2D mFadeTextureToUse;

        /// <summary>
        /// Overlay alpha, kept between 0 and 255 by the clamps in Update so the byte cast in
        /// DrawText stays in range.
        /// </summary>
        private float mFadeToBlackTransparency;
        /// <summary>
        /// Code of the transition to run once the overlay is fully opaque; -1 means none, and it is
        /// reset to -1 after a single dispatch.
        /// </summary>
        private int mFadeToBlackReturnFunction = -1;

        bool mFadeToBlack;
        bool mFadeFromBlack;
        /// <summary>
        /// Set when the fade in completes. It is cleared on the first frame the fade out actually
        /// lowers the alpha, not when DoFadeFromBlack starts.
        /// </summary>
        bool mIsFullyBlack;

        private bool mIsDimScreenActive;

        /// <summary>
        /// Both wait loops in the shutdown sequence share this counter. It is reset only when the
        /// online-manager wait gives up, so a wait that ends normally leaves fewer iterations for
        /// the save/load wait.
        /// </summary>
        private int fail_safe_counter = 0;
        private const int MAX_FAIL_SAFE_COUNTER = 1000;

        private bool mGameIsExiting = false;

        private const float BACKGROUND_SCALE = 20;
        private const float DIM_SCREEN_TRANSPARENCY = 128;

        public AskMyAvatarGame AskMyAvatarGame
        {
            get { return askmyavatar_game; }
            set { askmyavatar_game = value; }
        }

        /// <summary>
        /// Must run before LoadContent, which loads textures through the stored game object.
        /// </summary>
        public void Initialize(AskMyAvatarGame askmyavatar)
        {
            this.AskMyAvatarGame = askmyavatar;
            Init();
        }

        public void Init()
        {
           mFadeToBlackTransparency = FADE_TO_BLACK_MIN_TRANSPARENCY;
           mFadeToBlack = false;
           mFadeFromBlack = false;
           mIsFullyBlack = false;
           mIsDimScreenActive = false;
           mFadeToBlackReturnFunction = -1;
        }

        public void Update(GameTime game_time)
        {  
            if (mFadeToBlack == false && mFadeFromBlack == false)
            {
                return;
            }

            float fade_to_black_speed_to_use = mFadeToBlackSpeed; 

            if (mFadeToBlack == true)
            {
                // Completion is detected only on the frame after the alpha reaches 255, so the
                // fully opaque overlay is drawn at least once before the transition runs.
                if (mFadeToBlackTransparency >= FADE_TO_BLACK_MAX_TRANSPARENCY)
                {
                    FadeToBlackComplete(game_time);
                    return;
                }
                else if (mFadeToBlackTransparency + ((float)game_time.ElapsedGameTime.TotalSeconds * fade_to_black_speed_to_use) > FADE_TO_BLACK_MAX_TRANSPARENCY)
                {
                    // Clamps instead of overshooting: at speed 500, alpha 240 and a 0.05 s frame,
                    // 240 + 25 exceeds 255, so alpha becomes 255 and the next frame completes the
                    // fade.
                    mFadeToBlackTransparency = FADE_TO_BLACK_MAX_TRANSPARENCY;
                    return;
                }
                else
                {
                    mFadeToBlackTransparency += ((float)game_time.ElapsedGameTime.TotalSeconds * fade_to_black_speed_to_use);
                }
            }
            else if (mFadeFromBlack == true)
            {
                // Reaching 0 clamps the alpha and toggles the fade-out flag to false, which ends
                // the fade; IsActive then returns false and DrawText stops drawing the overlay.
                if (mFadeToBlackTransparency - ((float)game_time.ElapsedGameTime.TotalSeconds * fade_to_black_speed_to_use) < FADE_TO_BLACK_MIN_TRANSPARENCY)
                {
                    mFadeToBlackTransparency = FADE_TO_BLACK_MIN_TRANSPARENCY;
                    mFadeFromBlack = !mFadeFromBlack;
                    return;
                }
                else
                {
                    mIsFullyBlack = false;
                    mFadeToBlackTransparency -= ((float)game_time.ElapsedGameTime.TotalSeconds * fade_to_black_speed_to_use);
                }
            }
        }

        public void SetFadeToBlackTextureToUse_Black()
        {
            mFadeTextureToUse = mFadeToBlackTexture;
        }

        public void SetFadeToBlackTextureToUse_White()
        {
            mFadeTextureToUse = mFadeToWhiteTexture;
        }

        private void FadeToBlackComplete(GameTime game_time)
        {
            // Runs once per fade in. It sends the stored code to the matching game transition or
            // to the shutdown sequence; unknown codes do nothing.
            mIsFullyBlack = true;

            // Call transitioner here.
            if (mFadeToBlackReturnFunction != -1)
            {
                switch (mFadeToBlackReturnFunction)
                {
                    case AskMyAvatarGame.FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_SPLASH_SCREEN_TO_PRESS_START_SCREEN:
                        this.AskMyAvatarGame.mGameTransitioners.TransitionFromSplashScreenToPressStartScreen(game_time);
                        break;
                    case AskMyAvatarGame.FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_PRESS_START_SCREEN_TO_MAIN_MENU:
                        this.AskMyAvatarGame.mGameTransitioners.TransitionFromPressStartScreenToMainMenu(game_time);
                        break;
                    case AskMyAvatarGame.FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_MAIN_MENU_TO_PRESS_START_SCREEN:
                        this.AskMyAvatarGame.mGameTransitioners.TransitionFromMainMenuToPressStartScreen(game_time);
                        break;
                    case AskMyAvatarGame.FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_MAIN_MENU_TO_LOADING_SCREEN:
                        this.AskMyAvatarGame.mGameTransitioners.TransitionFromMainMenuToLoadingScreen(game_time);
                        break;
                    case AskMyAvatarGame.FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_MAIN_MENU_TO_GAME:
                        this.AskMyAvatarGame.mGameTransitioners.TransitionFromMainMenuToGame(game_time);
                        break;
                    case AskMyAvatarGame.FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_EXIT_GAME:
                        HandleShuttingDownBeforeExiting();
                        break;
                    case AskMyAvatarGame.FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_GAME_TO_MAIN_MENU:
                        this.AskMyAvatarGame.mGameTransitioners.TransitionFromGameToMainMenu(game_time);
                        break;
                    case AskMyAvatarGame.FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_GAME_TO_PRESS_START_SCREEN:
                        this.AskMyAvatarGame.mGameTransitioners.TransitionFromGameToPressStartScreen(game_time);
                        break;
                    default:
                        break;
                }
            }

            // The toggles swap the phases: the fade-in flag goes from true to false and the
            // fade-out flag from false to true, so the next Update fades back from 255 at the same
            // speed.
            mFadeToBlack = !mFadeToBlack;
            mFadeToBlackReturnFunction = -1;    // Don't do anything on the second iteration.
            mFadeFromBlack = !mFadeFromBlack;
        }

        private void HandleShuttingDownBeforeExiting()
        {
            // 9/27/12: Important to stop music because in the "Shutting Down for Update" screen, there is music,
            //          and there is no call to StopAllAudio, so we must call it here.
            if (mGameIsExiting == false)
            {
                // Because of the mGameIsExiting guard, audio and the online managers are stopped
                // only on the first entry into shutdown. The online managers are skipped when the
                // game reports its sync manager as already stopping.
                this.AskMyAvatarGame.mcAudioManager.StopAllAudio();

                // 9/27/12: Fix new audio issue where splash screen doesn't stop music when exiting.
                if (this.AskMyAvatarGame.IsSyncManagerStopping() == false)
                {
                    this.AskMyAvatarGame.StopOnlineManagers();
                }
            }

            mGameIsExiting = true;

            // 7/12/13: Free the FadeToBlackSystem from the OnlineManager which Onlinesync is attached to, that way
            //          we can safely call onlinesync end functions (which call network transfer functions that have 
            //          thread locks which can only be freed when it's attached to the main thread, which the
            //          OnlineManager update() functions run on.)
            if (this.AskMyAvatarGame.mOnlineManager != null)
            {
                // Spins while the online manager reports enabled and gives up after more than
                // MAX_FAIL_SAFE_COUNTER iterations, resetting the counter. The body only counts,
                // so the loop ends when IsEnabled turns false or the budget runs out.
                while (this.AskMyAvatarGame.mOnlineManager.IsEnabled())
                {
                    fail_safe_counter++;
                    if (fail_safe_counter > MAX_FAIL_SAFE_COUNTER)
                    {
                        fail_safe_counter = 0;
                        break;
                    }
                }
            }

            // 9/27/13: Make sure the SaveLoad Drive is not being loaded from/to.
            //          Some users were quitting the game by hitting back: Xbox home then A again when it's exiting
            if (this.AskMyAvatarGame.IsSaveLoadManagerBusy())
            {
                // The same bounded spin for the save/load manager. It continues from the counter's
                // current value and exits as soon as the manager is no longer busy.
                while (true)
                {
                    fail_safe_counter++;
                    if (fail_safe_counter > MAX_FAIL_SAFE_COUNTER)
                    {
                        break;
                    }
                    if (this.AskMyAvatarGame.IsSaveLoadManagerBusy() == false)
                    {
                        break;
                    }
                }
            }

            // Last thing to do before closing the game.
            this.AskMyAvatarGame.EXIT_GAME();
        }
        
        public void LoadContent()
        {
            // Needs the game object set by Initialize; the black texture becomes the default fade
            // texture.
            mFadeToBlackTexture = this.AskMyAvatarGame.mContentRepository.Load<Texture2D>("Textures/FadeToBlack");
            mFadeToWhiteTexture = this.AskMyAvatarGame.mContentRepository.Load<Texture2D>("Textures/FadeToWhite");
            mFadeTextureToUse = mFadeToBlackTexture;
        }

        public void UnloadContent()
        {
            // Each texture reference is set to null after disposal, so a repeated unload skips it.
            if (mFadeToBlackTexture != null)
            {
                mFadeToBlackTexture.Dispose();
                mFadeToBlackTexture = null;
            }

            if (mFadeToWhiteTexture != null)
            {
                mFadeToWhiteTexture.Dispose();
                mFadeToWhiteTexture = null;
            }

            if (mFadeTextureToUse != null)
            {
                mFadeTextureToUse.Dispose();
                mFadeTextureToUse = null;
            }
        }

        public bool IsActive()
        {
            return mFadeToBlack || mFadeFromBlack;
        }

        public bool IsFadingToBlack()
        {
            return mFadeToBlack;
        }

        public bool IsFadingFromBlack()
        {
            return mFadeFromBlack;
        }

        public void DrawText(GraphicsDeviceManager graphics, SpriteBatch sprite_batch)
        {
            float start_x = 0;
            float start_y = 0;

            // The dim layer uses a fixed alpha of 128 and is drawn whenever it is enabled, even
            // when no fade is running. The fade overlay is drawn on top of it.
            Color fadetoblack_color = new Color(255, 255, 255, (int)DIM_SCREEN_TRANSPARENCY);

            if (mIsDimScreenActive == true)
            {
                // Both layers are drawn from the top-left corner at 20 times the texture size.
                sprite_batch.Draw(mFadeToBlackTexture,
                    new Vector2(start_x, start_y), null,
                    fadetoblack_color, 0, new Vector2(0, 0), BACKGROUND_SCALE, SpriteEffects.None, 0);
            }

            if (IsActive() == false)
            {
                return;
            }

            // The alpha is truncated to a byte, so 127.6 becomes 127.
            fadetoblack_color = new Color(255, 255, 255, (int)((byte)mFadeToBlackTransparency));

            sprite_batch.Draw(mFadeTextureToUse,
                new Vector2(start_x, start_y), null,
                fadetoblack_color, 0, new Vector2(0, 0), BACKGROUND_SCALE, SpriteEffects.None, 0);
        }

        public void DoFadeToBlack(float speed, int fade_to_black_return_function)
        {
            // Resetting alpha to 0 makes a new fade in start from transparent, even if an earlier
            // fade was partway through.
            mFadeToBlack = true;
            mFadeFromBlack = false;
            mFadeToBlackReturnFunction = fade_to_black_return_function;
            mFadeToBlackTransparency = 0;
            mFadeToBlackSpeed = speed;
        }

        public void DoFadeFromBlack(float speed)
        {
            // Starts fully opaque and fades out without touching the stored transition code or
            // mIsFullyBlack.
            mFadeToBlackTransparency = FADE_TO_BLACK_MAX_TRANSPARENCY;
            mFadeToBlack = false;
            mFadeFromBlack = true;
            mFadeToBlackSpeed = speed;
        }

        public bool IsFullyBlack()
        {
            return mIsFullyBlack;
        }

        public void EnableDimScreen()
        {
            mIsDimScreenActive = true;
        }

        public void DisableDimScreen()
        {
            mIsDimScreenActive = false;
        }

        public bool IsDimScreenEnabled()
        {
            return mIsDimScreenActive;
        }
    }
}
