#region File Description
//-----------------------------------------------------------------------------
// AskMyAvatarGame.cs
//
// This file is the main file for the game.  It is derived from the class
// game.  This would be the similar to an exec.c file.
//
//
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using DPSF;
using EasyStorage;
using CustomAvatarAnimation;
using SynapseGaming.LightingSystem.Collision;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Effects;
using SynapseGaming.LightingSystem.Rendering;
#endregion // Using Statements



namespace AskMyAvatar
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public class AskMyAvatarGame : Microsoft.Xna.Framework.Game
    {
        #region Static Variables

        // Details: http://synapsegaming.com/Blog/Tabid/54/EntryID/65/Default.aspx
        // 30 makes the water effect wiggle nicely. less frames look choppy
        private const int waterNormalMapCount = 99;

        // Resolution Modes
        // Min is 1280x720 25.6 MB for 1 buffer (x2 since we double buffer)
        public const int MIN_SCREEN_SIZE_WIDTH = 1280;
        /// <summary>
        /// The 1280 width is also the threshold used by ShouldUseHiDefAssets and
        /// ShouldUseHiDefAssets_ForText: only a width strictly greater than 1280 switches to the
        /// "_HD" asset paths. A 1280x720 back buffer therefore loads the plain assets.
        /// </summary>
        public const int MIN_SCREEN_SIZE_HEIGHT = 720;

        // Max is 1920x1080 58.5 MB for 1 buffer (x2 since we double buffer)
        public const int MAX_SCREEN_SIZE_WIDTH = 1920;
        /// <summary>
        /// This marks the top of the supported range. ShouldUseHiDefAssets_ForText needs a height
        /// above 900, which 1080 meets and 720 does not.
        /// </summary>
        public const int MAX_SCREEN_SIZE_HEIGHT = 1080;

        // Default Resolution for PC if we can't detect what we're supposed to have
        public const int DEFAULT_SCREEN_SIZE_HORIZONTAL = MIN_SCREEN_SIZE_WIDTH;
        /// <summary>
        /// The constructor seeds the preferred back buffer, the SunBurn frame buffers,
        /// gScreenSize_* and the SCREEN_*_CENTER fields from this pair, so changing it moves all of
        /// them together. For example, 1280x720 gives a center of 640,360.
        /// </summary>
        public const int DEFAULT_SCREEN_SIZE_VERTICAL = MIN_SCREEN_SIZE_HEIGHT;


        // Games are expected to run at 60fps (TRC 14), but this can be waived under certain conditions
        public const bool SUPPORT_60_FPS = false;
        /// <summary>
        /// This value is the particle manager's updates per second, the divisor in
        /// GarbageCollectionStatsUpdate and the X offset of the frame-rate counter. It matches the
        /// fixed step set in LockFrameRate: 333333 ticks is 33.3333 ms, which is 30 updates a
        /// second.
        /// </summary>
        public const float FRAMES_PER_SECOND = 30.0f;

        // Volumes for Audio to SetVolume() on
        public const float MIN_VOLUME = 0.0f;
        /// <summary>
        /// Both SetUserPreferences_*Volume methods clamp into this range before storing and
        /// applying a value. For example, 1.3 becomes 1.0 and -0.2 becomes 0.0.
        /// </summary>
        public const float MAX_VOLUME = 1.0f;

        /// <summary>
        /// These are opaque codes passed with a speed to FadeToBlackSystem.DoFadeToBlack; this
        /// class only forwards them. Each must stay a distinct integer so the fade system can tell
        /// the transitions apart. EXIT_GAME passes the exit code.
        /// </summary>
        public const int FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_SPLASH_SCREEN_TO_PRESS_START_SCREEN = 1;
        public const int FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_PRESS_START_SCREEN_TO_MAIN_MENU = 2;
        public const int FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_MAIN_MENU_TO_PRESS_START_SCREEN = 3;
        public const int FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_MAIN_MENU_TO_LOADING_SCREEN = 4;
        public const int FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_MAIN_MENU_TO_GAME = 5;
        public const int FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_GAME_TO_MAIN_MENU = 6;
        public const int FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_EXIT_GAME = 7;
        public const int FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_GAME_TO_PRESS_START_SCREEN = 8;

        /// <summary>
        /// Speed arguments for DoFadeToBlack, DoFadeToWhite and DoFadeFromBlack, which the fade
        /// system interprets. NORMAL and MEDIUM have the same value, 350.
        /// </summary>
        public const float FADE_TO_BLACK_SPEED__SLOW = 100.0f;
        public const float FADE_TO_BLACK_SPEED__MEDIUM = 350.0f;
        public const float FADE_TO_BLACK_SPEED__FAST = 800.0f;
        public const float FADE_TO_BLACK_SPEED__SUPER_FAST = 1100.0f;
        public const float FADE_TO_BLACK_SPEED__NORMAL = 350.0f;

        /// <summary>
        /// This is pi/180, so degrees times this gives radians. For example, 90 x 0.0174532925 is
        /// about 1.5708.
        /// </summary>
        public const float DEGREE_TO_RADIAN = 0.0174532925f;

        /// <summary>
        /// This is 180/pi, the inverse of DEGREE_TO_RADIAN. For example, 1.5708 x 57.2957764 is
        /// about 90.
        /// </summary>
        public const float RADIAN_TO_DEGREE = 57.2957764f;

        public const float PARTICLE_EFFECT_SCALE_AMOUNT = 100f;

        // Max number of audio cues that can ever be played simultaneously
        // When more cues are played than this, this plays an existing cue over the existing one
        public const int MAX_AUDIO_CUES_PLAYED_AT_ONCE = 15;

        // Version Numbers
        public const int ASK_MY_AVATAR_MAJOR_VERSION = 1;
        public const int ASK_MY_AVATAR_MINOR_VERSION = 0;

        /// <summary>
        /// Serialize_GetVersionNumber writes this string at the head of a save. When reading, it
        /// maps one special marker string onto this value so that marker is accepted as the current
        /// version.
        /// </summary>
        public const string ASK_MY_AVATAR_SAVE_GAME_VERSION = "1.0";

        public const int ASK_MY_AVATAR_SERVER_MAJOR_VERSION = 1;
        public const int ASK_MY_AVATAR_SERVER_MINOR_VERSION = 0;
        /// <summary>
        /// Static so the static SetServerName can change it without an instance. SignPlayerOut and
        /// ResetToPressStartScreen both reset it to an empty string.
        /// </summary>
        private static string mServerName = "";
        /// <summary>
        /// Written only through Set_IsPlayerAllowedToSeeDetailedOnlineInfo, which
        /// Determine_IsPlayerAllowedToSeeDetailedOnlineInfo drives from the gamertag. Update reads
        /// it to decide whether a swallowed scene-update exception plays an audible cue.
        /// </summary>
        private static bool mIsPlayerAllowedToSeeDetailedOnlineInfo = false;
        /// <summary>
        /// ResetToPressStartScreen clears both online messages each time the game returns to the
        /// press-start screen.
        /// </summary>
        private static string mOnlineSystemMessage = "";
        private static string mOnlineSystemMessage_Detailed = "";

        private const int BACKGROUND_THREAD_PROCESSOR_AFFINITY = 5;
        /// <summary>
        /// Milliseconds the loader thread sleeps each pass, on top of the 33 ms WaitOne timeout. An
        /// unsignalled pass therefore lasts roughly 93 ms, so StopBackgroundLoadingThread can block
        /// for about that long before Join returns.
        /// </summary>
        private const int BACKGROUND_THREAD_SLEEP_TIMER = 60;

        /// <summary>
        /// Fraction of screen height used for the loading text's Y. At 720 lines it is (int)(720 x
        /// 0.88) = 633.
        /// </summary>
        public const float LOADING_TEXT_POSITION_Y = (0.88f);

        public const float MAX_FUCKING_WAIT_TIME = 2.0f;

        private const string DEBUG_INFO_FILE_PATH = "debug_info.txt";

        // Project and Content
        public const string PROJECT_TITLE = "Ask My Avatar";
        /// <summary>
        /// The constructor gives the game's Content manager this root, and LoadContent loads the
        /// main ContentRepository under the same name. Fonts, water assets and
        /// JustLoadObjectProperly textures all resolve beneath it.
        /// </summary>
        public const string CONTENT_ROOT_DIRECTORY = "Content";
        /// <summary>
        /// This prefix goes onto the Environment asset path loaded through the scene repository.
        /// That repository's content manager already has root "Content_Scene_1", so the "../" steps
        /// out and back into the same folder.
        /// </summary>
        public const string CONTENT_ROOT_DIRECTORY_FOR_SCENE_1 = "../Content_Scene_1/";
        public const string CONTENT_ROOT_DIRECTORY_FOR_SPLASHSCREEN = "Content_SplashScreen";
        /// <summary>
        /// A separate folder name for skybox content, kept apart from the main root.
        /// </summary>
        public const string CONTENT_ROOT_DIRECTORY_FOR_SKYBOX = "Content_Skybox";

        // Server Names
        public const string GALDETIX_SERVER_NAME = "GaldetixServer";
        /// <summary>
        /// Gamertags matched in Determine_IsPlayerAllowedToSeeDetailedOnlineInfo and SaveScore. A
        /// match grants detailed online info, or shows the "Saving..." overlay when scores are
        /// saved.
        /// </summary>
        public const string ASK_MY_AVATAR_SERVER_NAME = "AMA_Server";

        private const string USER_PREFERENCES_FILE = "UserPreferences.xml";
        /// <summary>
        /// A marker string for saves whose version cannot be accepted; this class only declares it.
        /// </summary>
        public const string INVALID_SAVE_FILE_IDENTIFIER = "! INVALID VERSION NUMBER !";
        public const string GAME_INVITE_MESSAGE = "Play Ask My Avatar!";

        #region Keep Debug Info
        /// <summary>
        /// Number of whole seconds the "Saving..." overlay stays up. Update compares
        /// TimeSpan.Seconds, the seconds component, which equals elapsed seconds as long as the
        /// timer stays under a minute.
        /// </summary>
        private const int mDEBUG_NUM_SECONDS_TO_SHOW_SAVING_MESSAGE = 2;

        #endregion // Change DEBUG SAVING MESSAGE

        #endregion // Static Variables

        #region Instance Variables


        // Audio Categories that set what sounds are allowed to be played simultaneously.
        public const string AUDIO_STRING__SND_OptionNavigation = "OptionNavigation";
        /// <summary>
        /// Cue names handed to the audio manager. For example, Update plays
        /// AUDIO_STRING__SND_PressStart as a 3D cue from the audio camera when the scene update
        /// throws for a privileged player.
        /// </summary>
        public const string AUDIO_STRING__SND_OptionSelection = "OptionSelection";
        public const string AUDIO_STRING__SND_BackSelection = "BackSelection";
        public const string AUDIO_STRING__SND_PressStart = "PressStart";
        public const string AUDIO_STRING__SND_PauseEnabled = "PauseEnabled";
        public const string AUDIO_STRING__SND_PauseDisabled = "PauseDisabled";
        public const string AUDIO_STRING__SND_QuestionEnabled = "QuestionEnabled";
        public const string AUDIO_STRING__SND_StatsEnabled = "StatsEnabled";
        public const string AUDIO_STRING__SND_YES_Button = "YES_Button";
        public const string AUDIO_STRING__SND_NO_Button = "NO_Button";
        public const string AUDIO_STRING__SND_MilestoneAchieved = "MilestoneAchieved";
        // End Audio Categories


        // Game Music
        public const string AUDIO_STRING__GAME_MUSIC = "MUSIC_JourneyHome";
        /// <summary>
        /// Prefix shared by music cue names. "MUSIC_" plus the track display name "JourneyHome"
        /// gives exactly the filename constant below.
        /// </summary>
        public const string AUDIO_STRING__MUSIC_HEADER = "MUSIC_";

        public const string AUDIO_STRING__MUSIC_TRACK_01_DISPLAY_NAME = "JourneyHome";
        /// <summary>
        /// The track-01 filename has the same value as AUDIO_STRING__GAME_MUSIC above, so both
        /// names refer to one cue.
        /// </summary>
        public const string AUDIO_STRING__MUSIC_TRACK_01_FILENAME = "MUSIC_JourneyHome";
        // End Game Music

        // Sunburn.Water
        Microsoft.Xna.Framework.Graphics.BlendState TrueAdditiveBlend = new Microsoft.Xna.Framework.Graphics.BlendState
        {
            ColorSourceBlend = Microsoft.Xna.Framework.Graphics.Blend.One,
            ColorDestinationBlend = Microsoft.Xna.Framework.Graphics.Blend.One,
            ColorBlendFunction = Microsoft.Xna.Framework.Graphics.BlendFunction.Add,
            ColorWriteChannels = Microsoft.Xna.Framework.Graphics.ColorWriteChannels.All,
        };

        /// <summary>
        /// When non-null, Update swaps the normal map of this object's first renderable mesh every
        /// frame. Draw submits it to the scene only while mDoWaterEffect is set, and applies the
        /// blend-state block once an in-game frame has been drawn.
        /// </summary>
        public SceneObject mWaterObject;
        /// <summary>
        ///  Used For Our Reflection/Refraction
        /// </summary>
        private Plane waterWorldPlane;
        /// <summary>
        /// Loaded from "Effects/Water" in Refraction_LoadContent and dropped in UnloadGlobalAssets.
        /// RenderMesh expects an effect of this type with the ReflectTexture, RefractTexture and
        /// BumpTexture parameters.
        /// </summary>
        private SasEffect waterEffect;
        /// <summary>
        /// Refraction_LoadContent fills this with frames Frame_0 up to
        /// Frame_(waterNormalMapCount-1) in order. Update indexes it by time modulo Count, so it
        /// must be non-empty whenever mWaterObject is set; otherwise the modulo divides by zero.
        /// </summary>
        private List<Texture2D> waterNormalMaps = new List<Texture2D>();

        /// <summary>
        /// How Big Our Frame Buffer Will Be.
        /// </summary>
        private int reflectionRefractionTargetSize = 1024;

        /// <summary>
        /// MultiSample Amount Of Our Reflection/Refraction Targets.
        /// </summary>
        private int reflectionRefractionTargetMultiSampleAmount = 1;

        /// <summary>
        ///  Our Frame Buffer
        /// </summary>
        private FrameBuffers reflectionRefractionFrameBuffers;

        /// <summary>
        /// Since We're Rendering Extra Frame, We Need To Make Sure They Are Lean And Fast.
        /// </summary>
        private SystemPreferences refractionPreferences;
        // End - Sunburn.Water


        // Sunburn - Lightning Engine
        private SunBurnCoreSystem            mSunBurnCoreSystem;
		/// <summary>
		/// Loaded in LoadContent. LoadFonts and JustLoadObjectProperly read from it, so it must be
		/// loaded before either is called.
		/// </summary>
		public ContentRepository            mContentRepository;                                // To load the Content.  In this case, the skin model.
		/// <summary>
		/// Screen-sized SunBurn buffers built once in the constructor at the default resolution,
		/// with high and low detail. Every Draw passes them to SceneState.BeginFrameRendering.
		/// </summary>
		private FrameBuffers                mFrameBuffers;
		/// <summary>
		/// Built from the graphics device manager in the constructor. Object submission, rendering,
		/// preference changes, editor checks and debug render managers all go through it.
		/// </summary>
		public SceneInterface               mSceneInterface;

        /// <summary>
        /// Draw brackets each frame's SunBurn rendering with this state's BeginFrameRendering and
        /// EndFrameRendering, around the interface's own Begin and End.
        /// </summary>
        public SceneState                   mSceneState;
        /// <summary>
        /// Loaded in LoadContent from the scene repository and kept after that repository is
        /// disposed. UnloadGlobalAssets sets it to null. The Visible Distance methods write its
        /// VisibleDistance.
        /// </summary>
        public SceneEnvironment             mEnvironment;
		/// <summary>
		/// The preference object shared by the two preset methods. Each preset edits it in place
		/// and reapplies it, so the last preset called wins.
		/// </summary>
		private SystemPreferences           mPreferences;
        /// <summary>
        /// Added to Components in the constructor. Its static DisplayComplete flag gates both Draw
        /// and the splash screen's own Update.
        /// </summary>
        private SplashScreenGameComponent   mSplashScreenGameComponent;
        // End - Sunburn - Lightning Engine


        // Content Managers
        public ContentManager mContentManager_Scene;
		/// <summary>
		/// Only alive inside LoadContent. There it is used to fetch the environment and is then
		/// cleared, disposed and set to null.
		/// </summary>
		public ContentRepository mContentRepository_Scene;


        // Cache off the current screen sizes
        public int gScreenSize_Width;
        /// <summary>
        /// Current screen size cache. ShouldUseHiDefAssets, the loading text's Y and the
        /// "Saving..." position are all computed from these fields.
        /// </summary>
        public int gScreenSize_Height;
        /// <summary>
        /// The field initializer uses the default size, and the constructor recomputes both centers
        /// as half of gScreenSize_*. The loading animation centers its text on SCREEN_WIDTH_CENTER.
        /// </summary>
        public int SCREEN_WIDTH_CENTER = DEFAULT_SCREEN_SIZE_HORIZONTAL / 2;
        public int SCREEN_HEIGHT_CENTER = DEFAULT_SCREEN_SIZE_VERTICAL / 2;
        
        // ChaseCamera
        public TPSCamera camera;
  
        /// <summary>
        /// This is our camera collider.  This will follow the terrain and not let the player fall through.
        /// </summary>
        public PlayerCollider mPlayerCollider;


        /// <summary>
        /// Because the level is Sunburn, add a Sunburn level entity.
        /// </summary>
		public SceneObject                      mPlayerSceneObject;
		

        // Managers
        public InputManager                     mInputManager = null;
        /// <summary>
        /// Created in ResetOnFreshBoot. Update calls it unconditionally, and UnloadGlobalAssets
        /// sets it to null until the next ResetOnFreshBoot.
        /// </summary>
        public AvatarManagerXbox                mAvatarManager;
		public EnvironmentManager               mEnvironmentManager;
        /// <summary>
        /// Created in ResetOnFreshBoot. Draw renders the sky through it every frame after the
        /// splash, and LoadGameAndAvatarsAfterUserPressesStart picks the skybox by time.
        /// </summary>
        public SkyboxManager                    mSkyboxManager;
        private WeatherManager                  mWeatherManager;


        // Game State Transitioners
        public GameTransitioners                mGameTransitioners;

        // The last known game time for when the game update is called.
        public GameTime mLastGameTime;
        
        public Vector3 ARCADE_ROOM_WORLD_DEFAULT_POSITION = new Vector3(0f, 0f, 0f);
        

        // Background Loading Thread
        private Thread mLoadingScreen_BackgroundThread;
        /// <summary>
        /// A manual reset event that only StopBackgroundLoadingThread sets. It stays signalled
        /// afterwards, which is why SetupBackgroundLoadingThread creates a fresh one for each run.
        /// </summary>
        private EventWaitHandle mLoadingScreen_BackgroundThreadExit;
        /// <summary>
        /// The game time captured when loading starts. GetGameTime builds TotalGameTime by adding
        /// each interval to this value.
        /// </summary>
        private GameTime mLoadingScreen_LoadStartTime;
        /// <summary>
        /// The device the loader thread draws and presents with. DrawLoadAnimation returns at once
        /// while it is null or disposed, and SetupBackgroundLoadingThread sets it to null.
        /// </summary>
        private GraphicsDevice mLoadingScreen_GraphicsDevice;

        /// <summary>
        /// Set by Request_GarbageCollection and consumed near the top of the next Update. This puts
        /// the collection between frames instead of inside the caller.
        /// </summary>
        private bool mDoGarbageCollectionNextFrame;

        #region Simulate Game Has Been Bought On PC
        public bool mSimulateGameHasBeenBoughtOnPC;
        #endregion


        #region User Preferences
        /// <summary>
        /// Because mUserPreferences is a field, not a property, assigning members such as
        /// mUserPreferences.mMusicVolume changes the stored struct in place. Through a property,
        /// the assignment would change only a copy.
        /// </summary>
        public struct tUserPreferences
        {
            public float mMusicVolume;
            public float mEffectsVolume;
            public bool mPlayUsersMusic;
            public bool mInvertXAxis;
            public bool mControllerVibration;
        };

        /// <summary>
        /// ResetAudioVolume gives every member a value. Volume members stay in [0,1] when written
        /// through the setters.
        /// </summary>
        public tUserPreferences mUserPreferences;
        #endregion // User Preferences


        // Performance measuring counters.

        ///* BEGIN - DEBUG STUFF */
        public int mCurrentUpdateFrame = 0;
        /// <summary>
        /// Debug counters incremented in Update and Draw. DrawDebugTextToFindSluggishness zeroes
        /// the per-frame ones after printing, so they count since its last call.
        /// </summary>
        private int mUpdatesPerFrame = 0;
        private int mMillisecondsPerFrame = 0;
        private int mCurrentDrawFrame = 0;
        private int mDrawsPerFrame = 0;
        ///* END - DEBUG STUFF */



        #region Colors
        public Color MENU_TEXT_UNLSELECTED_COLOR = new Color(144, 144, 144, 255);
        #endregion // Colors


        /// <summary>
        /// Makes LoadAllData load scores, rebuild questions and load avatar-loader content only
        /// once per visit to the press-start screen. ResetToPressStartScreen clears it.
        /// </summary>
        private bool mScoresAlreadyLoadedAtPressStartScreen = false;


        /// <summary>
        /// EXIT_GAME sets this. While it is false, UnloadContent rebuilds the managers and returns
        /// to the splash state instead of letting the game end.
        /// </summary>
        public bool mGameIsExiting = false;


        // Particle System
        public ParticleSystemManager mcParticleSystemManager;


        // Draw Variables
        private bool mbClearScreenEveryFrame = true;           // Only turn this off if you always draw to every pixel on the screen every frame.
        /// <summary>
        /// Clear color used by Initialize, SetupBackgroundLoadingThread and the splash branch of
        /// the loading animation.
        /// </summary>
        public Color msBACKGROUND_COLOR = new Color(0, 0, 0);
        

        #region Visible Distance
        /// <summary>
        /// A copy of the environment's VisibleDistance taken at LoadContent. It is the far plane of
        /// the projection built each Update and the value ResetVisibleDistance restores.
        /// </summary>
        public float mVisibleDistance_Fixed;
        #endregion


        // Matrixes
        public Matrix msProjectionMatrix;
        /// <summary>
        /// Set to a 0.01 uniform scale in LoadContent before CreatePlayerCollider copies it. The
        /// main menu and play field also receive it in LoadGlobalAssets.
        /// </summary>
        public Matrix msWorldMatrix;


        /// <summary>
        /// Game states, switched only through SetGameState. Count is the value of
        /// mPreviousGameState before any SetGameState call. GAMESTATE_UNKNOWN is numbered after
        /// Count, so it is not one of the Count real states.
        /// </summary>
        public enum Actions
        {
            GAMESTATE_SPLASH_SCREEN = 0,
            GAMESTATE_PRESS_START_SCREEN,
            GAMESTATE_MAIN_MENU,
            GAMESTATE_TRANSITIONING_TO_GAME,
            GAMESTATE_GAME,
            Count,
            GAMESTATE_UNKNOWN
        };

        // Save files name the generation and the game they were written by.
        public enum ECurrentGenerationType { FIRST = 0 };
        public enum eGames { ORIGINAL = 0, ORIGINAL_TO_VERY_ROUGH };

        /// <summary>
        /// The game boots into the splash state. UnloadContent also returns here when the game is
        /// not exiting.
        /// </summary>
        private Actions mGameState = Actions.GAMESTATE_SPLASH_SCREEN;
        private Actions mPreviousGameState = Actions.Count;
        /// <summary>
        /// While true, Update hands the frame to GameTransitioners.TransitionFromGameToMainMenu and
        /// returns right after input. Dialogs, cameras, systems and base.Update are all skipped
        /// until the flag is cleared.
        /// </summary>
        public bool mbIsExitingToMainMenu = false;


        // Assets are loaded flags
        private bool mGlobalAssetsLoaded = false;                  // Have the game assets been loaded?
        /// <summary>
        /// The global and in-game asset flags make each Load and Unload method return early when
        /// already in the requested state, so repeated calls do nothing.
        /// </summary>
        private bool mInGameAssetsLoaded = false;
        public GraphicsDeviceManager mGraphics;
        /// <summary>
        /// Created in LoadContent only if null. UnloadContent sets it to null so the next
        /// LoadContent builds a new one.
        /// </summary>
        public SpriteBatch mcSpriteBatch;

        
        #region AudioManager
        /// <summary>
        /// Created in LoadGlobalAssets and disposed in UnloadGlobalAssets. Volume setters, pause
        /// logic and many Update paths dereference it, so they need global assets loaded.
        /// </summary>
        public AudioManager mcAudioManager;
        #endregion // AudioManager
        

        #region OnlineManager
        public OnlineManager mOnlineManager;
        #endregion // OnlineManager


        #region Gamer Services
        /// <summary>
        /// Added to Components in Initialize. GuideIsUp_PauseGame pauses nothing unless this is
        /// non-null.
        /// </summary>
        public GamerServicesComponent mGamerServices;
        #endregion // Gamer Services


        #region Guide
        /// <summary>
        /// This will be set to true while the user has the guide displayed.  This
        /// makes sure we pause.
        /// </summary>
        public bool mGameIsPausedBecauseOfGuide = false;
        #endregion // Guide


        #region Controller
        /// <summary>
        /// ControllerDisconnected_PauseGame records the selected pad index here when that pad
        /// disconnects during sign-in. Update's reconnect loop switches back to it once GamePad
        /// reports it connected.
        /// </summary>
        private PlayerIndex mDisconnectedControllerIndexDuringSignIn;
        /// <summary>
        /// While true, each Update returns early. It stays true while the pad is missing, or until
        /// the guide closes after the pad returns; then audio is resumed and the flag cleared.
        /// </summary>
        private bool mGameIsPausedBecauseOfControllerDisconnect = false;

        // Controller specific stuff        
        private PlayerIndex mPlayerIndex = PlayerIndex.One;
        #endregion // Controller


        #region Audio Camera Object
        /// <summary>
        /// Audio Camera Object
        /// </summary>
        private AudioCameraObject mAudioCameraObject;


        #endregion // Audio Camera Object


        #region Environment
        /// <summary>
        /// Created in LoadGlobalAssets and passed into HUD and EnvironmentManager initialization,
        /// so those must be created after it. ProcessInput forwards input to it only in the game
        /// state.
        /// </summary>
        public PlayField mPlayField;
        #endregion // Environment

        
        #region SaveLoad Manager
        /// <summary>
        /// Created once in LoadGlobalAssets and reused if already present. IsSaveLoadManagerBusy
        /// treats a null manager as idle, while most other save wrappers dereference it directly.
        /// </summary>
        public SaveLoadManager mSaveLoadManager;                                       // To Save/Load using StorageContainers
        #endregion // SaveLoad Manager

        
        #region Fade To Black System
        /// <summary>
        /// Created lazily in LoadGlobalAssets. Only IsFadeToBlackSystemActive checks
        /// mGlobalAssetsLoaded before using it; the other fade wrappers assume it exists.
        /// </summary>
        private FadeToBlackSystem mFadeToBlackSystem;
        #endregion // Fade To Black System


        #region HUD
        /// <summary>
        /// Created in LoadGlobalAssets, but its content is loaded in LoadInGameAssets and released
        /// by UnloadInGameAssets.
        /// </summary>
        public HUD mHUD;
        #endregion // HUD


        #region Features Interface
        public FeaturesInterface mFeaturesInterface;
        #endregion // Features Interface
        

        #region Press Start Screen
        public PressStartScreen mPressStartScreen;
        #endregion // Press Start Screen


        #region Main Menu
        public MainMenu mMainMenu;
        #endregion // Main Menu


        #region Debug Menu
        public DebugMenu mDebugMenu;
        #endregion // Debug Menu


        #region Pause Menu
        public PauseMenu mPauseMenu;
        #endregion // Pause Menu

        #region Confirmation Dialog
        public ConfirmationDialog mConfirmationDialog;
        #endregion // Confirmation Dialog



        #region Message Dialog
        /// <summary>
        /// Modal message dialog. In Update's dialog chain it takes priority over the pause menu,
        /// stats and avatar dialogs.
        /// </summary>
        private MessageDialog mMessageDialog;
        #endregion // Message Dialog


        #region Avatar Dialog
        public AvatarDialog mAvatarDialog;
        #endregion // Avatar Dialog

        #region Stats Dialog
        public StatsDialog mStatsDialog;
        #endregion // Stats Dialog


        #region Splash Screen
        private SplashScreen mSplashScreen;
        #endregion // Splash Screen


        // Save even without trigger. This is so we always have save files after updates.
        bool mSaveRequired = false;
        bool mFileHasBeenTamperedWith = false;

        
        #region Fonts
        // Fonts.
        public SpriteFont mcFont_12;
        /// <summary>
        /// LoadFonts fills all four from mContentRepository. The loading animation uses the
        /// 18-point font, the debug and console text use 12, and the online manager draws with 24.
        /// </summary>
        public SpriteFont mcFont_18;
        public SpriteFont mcFont_24;
        public SpriteFont mcFont_36;
        #endregion // Fonts



        #region Debug/Test Stuff
        /// <summary>
        /// When true, SetGamePadVibration returns without vibrating. Initialize starts it false.
        /// </summary>
        public bool mUserIsEnteringGameWithKeyboard = false;

        private bool mIsRunningSlowly = false;

        /// <summary>
        /// Flipped by ToggleFrameRateCounter. Draw renders the SunBurn frame-rate counter while it
        /// is set.
        /// </summary>
        private bool mForceFrameRateCounterOn = false;

        private bool mDisplayCollisionBoxes = false;
        /// <summary>
        /// Created on the first ToggleCollisionBoxes that turns boxes on. Later toggles add and
        /// remove this same instance from the scene interface.
        /// </summary>
        private DebugRenderManager _debugRenderManager;

        private PhysicsManager mPhysicsManager = null;
        #endregion // Debug/Test Stuff


        private int mCurrentVideoModeIdx = -1;
        /// <summary>
        /// The most recent status text passed to DisplayWhatsBeingLoaded, kept for display while
        /// loading.
        /// </summary>
        public string mWhatsBeingLoaded;


        /// <summary>
        /// DrawLoadAnimation holds this lock around drawing and Present. Anything that tears down
        /// loading resources must take the same lock to avoid racing the loader thread.
        /// </summary>
        private object BackgroundThreadLoadingDataLock = new object();
		/// <summary>
		/// Accumulates the loader's elapsed time to animate the dots. SetupBackgroundLoadingThread
		/// resets it to zero.
		/// </summary>
		private TimeSpan mBackgroundThread_AnimationTimer;
		/// <summary>
		/// True while shadows are disabled. ToggleShadows uses it to choose which preset to apply
		/// next, and the debug text reports it.
		/// </summary>
		public bool mSunburnSettingsSetForRunningSlowly = false;

		/// <summary>
		/// Set in the constructor and cleared on the first Update.
		/// </summary>
		private bool mCacheVarsBasedOnVideoResolution_OnceOnFreshBoot;


        #region Water Effect
        /// <summary>
        /// Draw submits the water object only while this is set. REFRACTION_ShouldWeDoItThisFrame
        /// recomputes it every Update, and ResetToPressStartScreen clears it.
        /// </summary>
        private bool mDoWaterEffect = false;
        float MIN_DISTANCE_BEFORE_DISABLING_WATER_EFFECT = 400f;
        private Vector3 WATER_FOUNTAIN_POS = new Vector3(0f, -3f, 0f);
        #endregion


        #region HACK SYSTEM - Camera Change During Draw() calls it's Draw(), which thoroughly fucks up the viewport. Wait for only one update/draw instance before restoring the screen to only show our logo
        /// <summary>
        /// When set, the next Update clears both the flag and its timer. Any Draw before that
        /// Update draws only the press-start text and returns, so the effect lasts a single frame.
        /// </summary>
        public bool mHACK_DoWait = false;
        public TimeSpan mHACK_DoWaitTimer = TimeSpan.Zero;
        #endregion // HACK SYSTEM
 


        /// <summary>
        /// Becomes true on the first Draw in the game state after the splash. It gates the water
        /// blend-state block, and ResetToPressStartScreen clears it.
        /// </summary>
        private bool mHasDrawnAtLeastOneFrameInGame = false;
        /// <summary>
        /// Memory reading from the previous GarbageCollectionStatsUpdate, used as the baseline for
        /// the next growth measurement.
        /// </summary>
        private long _garbageAmountAtLastFPSUpdate;
        public float _garbageAverageCreatedPerUpdateInKB;
        private int _updatesPerSecond;


        /// <summary>
        /// When true, pressing start unloads existing avatars and resets the avatar loader before
        /// loading. LoadAllData also loads the loader's content while it is set.
        /// </summary>
        public bool mAvatarsNeedToBeLoaded;

        #region Load Option Results
        /// <summary>
        /// Result of the last LoadGameOptions, set in LoadAllData. HandleTheUsersGamertagChanging
        /// overwrites it with success after saving options.
        /// </summary>
        public SaveLoadManager.eLoadGameResults mLastLoadOptionResults;
        #endregion // Load Option Results


        #region Console Print
        /// <summary>
        /// Console-print state. ConsolePrint appends lines and moves the Y down, and DrawText draws
        /// the whole string at these coordinates every frame.
        /// </summary>
        private int gConsolePrint_XPos;
        private int gConsolePrint_YPos;
        private string gConsolePrint_String;

        #endregion // Console Print


        #region Create Debug File
        private bool mAllowWritingToDebugFile;
        #endregion // Create Debug File


        /// <summary>
        /// Set by RequestScreenShot and consumed in Draw. The counter makes each screenshot file
        /// name unique within a run.
        /// </summary>
        private bool mTakeScreenShotNextFrame;
        private int mScreenShotCounter = 0;

        public bool mUserBoughtGame = false;


        #region Horrible DEBUG
        // individual save file creation times take too long, show something!
        bool mDEBUG_ShowSavingMessage = false;
        /// <summary>
        /// Timer for the "Saving..." overlay, compared against
        /// mDEBUG_NUM_SECONDS_TO_SHOW_SAVING_MESSAGE.
        /// </summary>
        TimeSpan mDEBUG_ShowSavingMessage_Timer = TimeSpan.Zero;
        /// <summary>
        /// Fractions of screen size for the "Saving..." text. At 1280x720 the text sits at 960,360.
        /// </summary>
        float mDEBUG_SHOW_SAVING_MESSAGE_X = 0.75f;
        float mDEBUG_SHOW_SAVING_MESSAGE_Y = 0.50f;
        #endregion
        #endregion // Instance Variables

        #region Camera
        /// <summary>
        /// Depends on camera, which CreatePlayerCollider creates during LoadContent, so calling
        /// this earlier dereferences null.
        /// </summary>
        public Matrix GetCameraView()
        {
            return camera.View;
        }
        #endregion // Camera

        
        #region Constructor
        public AskMyAvatarGame()
        {
            // The graphics device manager must exist before SceneInterface, LockFrameRate and the
            // preferred back-buffer settings use it.
            mGraphics = new GraphicsDeviceManager(this);
            mGraphics.PreferredBackBufferWidth = DEFAULT_SCREEN_SIZE_HORIZONTAL;
            mGraphics.PreferredBackBufferHeight = DEFAULT_SCREEN_SIZE_VERTICAL;
            // Hooked before the device is created, so PrepareDeviceSettings affects the very first
            // device.
            mGraphics.PreparingDeviceSettings += PrepareDeviceSettings;

            gScreenSize_Width = DEFAULT_SCREEN_SIZE_HORIZONTAL;
            gScreenSize_Height = DEFAULT_SCREEN_SIZE_VERTICAL;
            SCREEN_WIDTH_CENTER = gScreenSize_Width / 2;
            SCREEN_HEIGHT_CENTER = gScreenSize_Height / 2;
            // Cleared by the first Update; nothing else reads it.
            mCacheVarsBasedOnVideoResolution_OnceOnFreshBoot = true;
            gConsolePrint_String = "";

            // The root has to be set before any Content.Load call. LoadContent and
            // Refraction_LoadContent rely on it.
            Content.RootDirectory = CONTENT_ROOT_DIRECTORY;
            Window.Title = PROJECT_TITLE;

            // Sunburn - Lightning Engine
            mSunBurnCoreSystem = new SunBurnCoreSystem(Services, Content);
            // The scene interface takes mGraphics, so it must be built after the graphics manager
            // above.
            mSceneInterface = new SceneInterface(mGraphics);
            mSceneState = new SceneState();
            mFrameBuffers = new FrameBuffers(DEFAULT_SCREEN_SIZE_HORIZONTAL, DEFAULT_SCREEN_SIZE_VERTICAL, DetailPreference.High, DetailPreference.Low);
            mPreferences = new SystemPreferences();
            mSplashScreenGameComponent = new SplashScreenGameComponent(this);
            // Registering the splash component lets base.Update and base.Draw drive it. Draw shows
            // only components until its static DisplayComplete becomes true.
            Components.Add(mSplashScreenGameComponent);

            // Fixes the time step and vsync before the game loop starts.
            LockFrameRate();

            // Builds the managers in the constructor so they exist before Initialize and
            // LoadContent call into them.
            ResetOnFreshBoot();
        }
        #endregion // Constructor


        #region Reset On Fresh Boot
        // Create the classes for the game - Threads Safe if they're always created here
        private void ResetOnFreshBoot()     // Only used on the XBOX 360
        {

            REGISTRY_DEBUG_SetSetting("ResetOnFreshBoot() - BEGIN");

            // ResetOnFreshBoot runs from the constructor and again from UnloadContent on a reset.
            // Each run replaces these managers with new instances, each initialized with this
            // game, and clears mSaveRequired.
            mInputManager = new InputManager();
            mInputManager.Initialize(this);

            mAvatarManager = new AvatarManagerXbox();
            mAvatarManager.Initialize(this);

            mSkyboxManager = new SkyboxManager();
            mSkyboxManager.Initialize(this);

			mWeatherManager = new WeatherManager();
			mWeatherManager.Initialize(this);

			mGameTransitioners = new GameTransitioners();
			mGameTransitioners.Initialize(this);

            mDebugMenu = new DebugMenu();
            mDebugMenu.Initialize(this);

            mSplashScreen = new SplashScreen();
            mSplashScreen.Initialize(this);

            mSaveRequired = false;


            // The particle manager is only constructed here. LoadGlobalAssets sets its rate, and
            // UnloadGlobalAssets destroys its systems and sets it to null, so a reset needs this
            // line to bring it back.
            mcParticleSystemManager = new ParticleSystemManager();

            REGISTRY_DEBUG_SetSetting("ResetOnFreshBoot() - END");
        }
        #endregion // Reset On Fresh Boot


        #region Sunburn - Lightning System
        void PrepareDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
        {
            // Sets how back-buffer contents are treated between frames to the platform's own
            // default, for the device about to be created.
            e.GraphicsDeviceInformation.PresentationParameters.RenderTargetUsage = RenderTargetUsage.PlatformContents;
        }

        /// <summary>
        /// Restores the shared preferences to low effect and post-processing detail, high shadows
        /// at quality 1, point sampling and anisotropy 1, then reapplies them. Draw calls this on
        /// frames that submit water, and ToggleShadows calls it to turn shadows back on.
        /// </summary>
        private void SetDefaultSunburnPreferences()
        {
            mPreferences.EffectDetail = DetailPreference.Low;
            mPreferences.PostProcessingDetail = DetailPreference.Low;
            mPreferences.ShadowDetail = DetailPreference.High;
            mPreferences.ShadowQuality = 1f;
            mPreferences.TextureSampling = SamplingPreference.Point;
            mPreferences.MaxAnisotropy = 1;

            mSceneInterface.ApplyPreferences(mPreferences);

            mSunburnSettingsSetForRunningSlowly = false;
        }

        /// <summary>
        /// Changes only the two shadow fields. Every other preference keeps whatever the last
        /// preset or LoadContent applied.
        /// </summary>
        private void SetSunburnPreferencesBasedOnRunningSlowly()
        {
            // Disable the shadows
            mPreferences.ShadowDetail = DetailPreference.Off;
            mPreferences.ShadowQuality = 0f;
            mSceneInterface.ApplyPreferences(mPreferences);

            mSunburnSettingsSetForRunningSlowly = true;
        }
        #endregion // Sunburn - Lightning System


        #region Initialize
        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
			// Needs GraphicsDevice, which exists by the time Initialize runs.
			DebugLines.Init(GraphicsDevice);

            
            mSceneInterface.ShowConsole = false;
            DisplayWhatsBeingLoaded("Initializing - BEGIN.");

            // Only writes the preference struct. The audio manager does not exist yet, so nothing
            // is applied to audio here.
            ResetAudioVolume();
            
            // Gamer services
			mGamerServices = new GamerServicesComponent(this);

			if (mGamerServices != null)
			{
				// Registering the component makes base.Update pump gamer services. Guide and
				// SignedInGamer calls elsewhere depend on that.
				Components.Add(mGamerServices);
			}

            // Turns off simulated trial mode, so Guide.IsTrialMode (read by IsTrialMode) is not
            // forced to true.
            Guide.SimulateTrialMode = false;
            mSimulateGameHasBeenBoughtOnPC = true;
            // Starting with the debug menu disabled keeps Update from taking its debug-menu early
            // return.
            mDebugMenu.Disable();
            mUserIsEnteringGameWithKeyboard = false;

            // We make the user wait to exit for fade to black, so clear the screen black.
            GraphicsDevice.Clear(msBACKGROUND_COLOR);
            DisplayWhatsBeingLoaded("Initializing - DONE.");



            DisplayWhatsBeingLoaded("base.Initialize - BEGIN.");
            // Game.Initialize initializes the registered components and then calls LoadContent.
            // Everything set above is therefore in place before LoadContent runs.
            base.Initialize();
            DisplayWhatsBeingLoaded("base.Initialize - DONE.");
        }

        public void ResetAudioVolume()
        {
            // Resets all five preferences, including invert, vibration and user music, not just
            // the volumes. It does not touch the audio manager; ResetUserPreferences_* push values
            // there.
            mUserPreferences.mMusicVolume = MAX_VOLUME;
            mUserPreferences.mEffectsVolume = MAX_VOLUME;
            mUserPreferences.mPlayUsersMusic = false;
            mUserPreferences.mInvertXAxis = false;
            mUserPreferences.mControllerVibration = true;
        }
        #endregion // Initialize


        /// <summary>
        /// Returns the status of the storage device.
        /// </summary>
        public bool IsSaveDeviceReady()
        {
            // Dereferences mSaveLoadManager, which exists only after LoadGlobalAssets.
            return mSaveLoadManager.IsSaveDeviceReady();
        }


        /// <summary>
        /// Returns the storage device.
        /// </summary>
        public IAsyncSaveDevice GetSaveDevice()
        {
            return mSaveLoadManager.GetSaveDevice();
        }


        #region LoadContent
        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            DisplayWhatsBeingLoaded("Create the World Matrix");
            // Must be set before CreatePlayerCollider copies it into the collider's World.
            this.msWorldMatrix = Matrix.CreateScale(0.01f);
            
            CreatePlayerCollider();

            // The main repository; fonts and textures are loaded from it later.
            mContentRepository = Content.Load<ContentRepository>(CONTENT_ROOT_DIRECTORY);
			DisplayWhatsBeingLoaded("Load Environment/Environment.");
			// A throwaway content manager rooted at the scene folder, used only to reach the
			// environment asset.
			mContentManager_Scene = new ContentManager(Services);
			mContentManager_Scene.RootDirectory = "Content_Scene_1";
			
			mContentRepository_Scene = mContentManager_Scene.Load<ContentRepository>("Content_Scene_1");            
			mEnvironment = mContentRepository_Scene.Load<SceneEnvironment>(CONTENT_ROOT_DIRECTORY_FOR_SCENE_1 + "Environment/Environment");  // has to load from Content
			// The distance is copied before the scene manager is unloaded. Update's projection
			// uses this copy every frame.
			mVisibleDistance_Fixed = mEnvironment.VisibleDistance;
			// The manager is unloaded and dropped once the environment has been read; mEnvironment
			// keeps the loaded environment.
			mContentManager_Scene.Unload();
			mContentManager_Scene = null;


			// The scene repository is cleared, disposed and dropped right away, so nothing after
			// LoadContent can use it.
			mContentRepository_Scene.Clear();
			mContentRepository_Scene.Dispose();
			mContentRepository_Scene = null;

            #region Splashscreen
            if (mSplashScreen != null)
			{
                DisplayWhatsBeingLoaded("Load the Splash Screen.");
				// Splash content loads first because the splash state is the first one drawn.
				mSplashScreen.LoadContent();
   			}
            #endregion // Splashscreen
               

            #region Fonts
            // Create a new SpriteBatch, which can be used to draw textures.
            if (mcSpriteBatch == null)
			{
                DisplayWhatsBeingLoaded("Create the Sprite Batch.");
				// Created only if missing. This batch is shared by all text drawing and by the
				// loader thread.
				mcSpriteBatch = new SpriteBatch(GraphicsDevice);
			}
            #endregion // Fonts


            #region High Dynamic Range
            DisplayWhatsBeingLoaded("AddPostProcessor( HighDynamicRangePostProcessor ).");
            #endregion // High Dynamic Range




            #region Apply All Sunburn Preferences
            DisplayWhatsBeingLoaded("Scene Interface::ApplyPreferences().");
            // Applies the preferences built in the constructor once content exists.
            mSceneInterface.ApplyPreferences(mPreferences);
            #endregion // Sunburn - Lightning System

            #region Water Effect
            // Loads the water buffers, effect and normal maps; it relies on the Content root set
            // in the constructor.
            Refraction_LoadContent();
            #endregion // Water Effect


            REGISTRY_DEBUG_SetSetting("LoadContent() - END");
        }
        #endregion // LoadContent


        #region Create Player Collider
        public void CreatePlayerCollider()
        {
            // The collider is created and submitted to the scene once. Later calls reuse it.
            if (mPlayerCollider == null)
            {
                mPlayerCollider = new PlayerCollider();
                mPlayerCollider.World = msWorldMatrix;
                mSceneInterface.ObjectManager.Submit(mPlayerCollider);
            }
            
            if (camera == null)
			{
				// The first call creates the camera bound to the collider; later calls only rebind
				// the existing camera.
				camera = new TPSCamera(mPlayerCollider, this);
			}
			else
			{
				camera.player = mPlayerCollider;
			}

            // Every call puts the camera back at (1, 0, 1), including calls after the first.
            camera.Position = new Vector3(1.0f, 0.0f, 1.0f);

        }
        #endregion


        #region Water Effect
        private void Refraction_LoadContent()
        {
            // Square 1024 x 1024 buffers at medium detail, multisample amount 1, for the
            // reflection and refraction renders.
            this.reflectionRefractionFrameBuffers = new FrameBuffers(this.reflectionRefractionTargetSize,
                 this.reflectionRefractionTargetSize, DetailPreference.Medium, DetailPreference.Medium);

            // Lean preferences for the extra water renders: low effects, no shadows or
            // post-processing, and bilinear sampling with anisotropy 0.
            this.refractionPreferences = new SystemPreferences();
            this.refractionPreferences.EffectDetail = DetailPreference.Low;
            this.refractionPreferences.MaxAnisotropy = 0;
            this.refractionPreferences.PostProcessingDetail = DetailPreference.Off;
            this.refractionPreferences.ShadowDetail = DetailPreference.Off;
            this.refractionPreferences.ShadowQuality = 0f;
            this.refractionPreferences.TextureSampling = SamplingPreference.Bilinear;

            DisplayWhatsBeingLoaded("Loading: Effects/Water/...");
            this.waterEffect = Content.Load<SasEffect>("Effects/Water");
            DisplayWhatsBeingLoaded("Loading: Effects/WaterNormalMaps/...");
            // Clearing first keeps a repeated call from appending a second set of frames.
            this.waterNormalMaps.Clear();
            for (int i = 0; i < waterNormalMapCount; ++i)
            {
                // Every name from Frame_0 to Frame_(waterNormalMapCount-1) must exist, or Load
                // throws and the later frames are not loaded.
                this.waterNormalMaps.Add(Content.Load<Texture2D>("Effects/WaterNormalMaps/Frame_" + i));
            }
            // The plane's normal is (0,-1,0) and D is 0, which is the plane y = 0.
            this.waterWorldPlane = new Plane(Vector3.Down, 0);
        }
        #endregion // Water Effect


        #region Assets
        /// <summary>
        /// Are the game assets loaded on this fresh boot of the game?
        /// </summary>
        public bool AreGlobalAssetsLoaded()
        {
            // True between a completed LoadGlobalAssets and the next UnloadGlobalAssets.
            return mGlobalAssetsLoaded;
        }

        public bool AreInGameAssetsLoaded()
        {
            return mInGameAssetsLoaded;
        }
        #endregion // Assets


        #region LoardFonts
        public void LoadFonts()
        {
            // All four fonts come from mContentRepository, so this must run after LoadContent.
            mcFont_12 = mContentRepository.Load<SpriteFont>("Fonts/font_12");
            mcFont_18 = mContentRepository.Load<SpriteFont>("Fonts/font_18");
            mcFont_24 = mContentRepository.Load<SpriteFont>("Fonts/font_24");
            mcFont_36 = mContentRepository.Load<SpriteFont>("Fonts/font_36");
        }
        #endregion // LoardFonts
        #region Load Global Assets
        public void DisplayWhatsBeingLoaded(string text)
        {
            // Stores the status text for display and forwards it to REGISTRY_DEBUG_SetSetting.
            mWhatsBeingLoaded = text;
            REGISTRY_DEBUG_SetSetting(text);
        }

        /// <summary>
        /// Loads common assets that are shared across all sections of the game.
        /// LoadContent() is not called every time the user goes to a new section of the game, so load things that we're
        /// not loading/unloading ourselves globally here.
        /// </summary>
        public void LoadGlobalAssets(GameTime game_time)
        {
            // Makes the method idempotent. UnloadGlobalAssets clears the flag so a later call
            // loads everything again.
            if (mGlobalAssetsLoaded == true)
            {
                return;
            }




			DisplayWhatsBeingLoaded("LoadGlobalAssets() - BEGIN.");

            #region Load the Audio Camera Object

            // The audio camera object must exist before UpdateAudio runs. UpdateAudio only runs
            // once mGlobalAssetsLoaded is set at the end of this method.
            mAudioCameraObject = new AudioCameraObject();
            #endregion // Load the Audio Camera Object


            #region Load the Audio Manager
            DisplayWhatsBeingLoaded("Initialize the Audio Manager");
            // The audio manager is built and initialized, then updated once with the same game
            // time so it has processed a frame before anything plays.
            mcAudioManager = new AudioManager(this);
            if (mcAudioManager != null)
            {
                mcAudioManager.Initialize(this, game_time);
            }
            mcAudioManager.Update(game_time);
            #endregion // Load the Audio Manager


            #region Particles
            #region Particle System Manager
            if (mcParticleSystemManager != null)
            {
                DisplayWhatsBeingLoaded("Create Particles");

                // Both the manager and every existing particle system get 30 updates per second
                // from FRAMES_PER_SECOND.
                mcParticleSystemManager.UpdatesPerSecond = (int)FRAMES_PER_SECOND;
                mcParticleSystemManager.SetUpdatesPerSecondForAllParticleSystems((int)FRAMES_PER_SECOND);
            }
            #endregion // Particle System Manager

            
            #region Initialize/Create the Particle Systems
            DisplayWhatsBeingLoaded("Initialize Particles");
            InitializeCurrentParticleSystem();
            #endregion // Initialize/Create the Particle Systems
            #endregion // Particles


            #region Load/Create Online Manager/Features
            // Created on every call, with no null guard, unlike the fade and save managers below.
            mOnlineManager = new OnlineManager();
            mOnlineManager.Initialize(this);
            #endregion // Load/Create Online Manager/Features


            #region Load/Create Fade To Black System
            DisplayWhatsBeingLoaded("Create/Load the Fade to Black System");
            // Created only once, but its content is loaded on every call.
            if (mFadeToBlackSystem == null)
            {
                mFadeToBlackSystem = new FadeToBlackSystem();
                mFadeToBlackSystem.Initialize(this);
            }
            mFadeToBlackSystem.LoadContent();
            #endregion // Load/Create Fade To Black System


            #region Load/Create SaveLoadManager
            DisplayWhatsBeingLoaded("Create/Load the SaveLoad Manager");
            if (mSaveLoadManager == null)
            {
                mSaveLoadManager = new SaveLoadManager();
                mSaveLoadManager.Initialize(this);
            }
            #endregion // Load/Create SaveLoadManager
            
            
            #region Load/Create Main Menu
            DisplayWhatsBeingLoaded("Create/Load the Main Menu");
            mMainMenu = new MainMenu();
            // The main menu receives the scene interface and the 0.01 world matrix.
            mMainMenu.Initialize(this, mSceneInterface, msWorldMatrix);
            mMainMenu.LoadContent();
            #endregion // Load/Create Main Menu


            #region Load/Create Pause Menu
            DisplayWhatsBeingLoaded("Create/Load the Pause Menu");
            mPauseMenu = new PauseMenu();
            mPauseMenu.Initialize(this);
            mPauseMenu.LoadContent();
            #endregion // Load/Create  Pause Menu


            #region Load/Create Confirmation Dialog
            DisplayWhatsBeingLoaded("Create/Load the Confirmation Dialog");
            mConfirmationDialog = new ConfirmationDialog();
            mConfirmationDialog.Initialize(this);
            mConfirmationDialog.LoadContent();
            #endregion // Load/Create Confirmation Dialog


            #region Load/Create Message Dialog
            DisplayWhatsBeingLoaded("Create/Load the Message Dialog");
            mMessageDialog = new MessageDialog();
            mMessageDialog.Initialize(this);
            mMessageDialog.LoadContent();
            #endregion // Load/Create Message Dialog


            #region Load Debug Menu
            DisplayWhatsBeingLoaded("Load the Debug Menu");
            // The debug menu object comes from ResetOnFreshBoot; only its content loads here.
            mDebugMenu.LoadContent();
            #endregion // Load Debug Menu


            #region Load Save Load Manager
            DisplayWhatsBeingLoaded("Load the Save Load Manager");
            // Save manager content loads after the menus and dialogs are created.
            mSaveLoadManager.LoadContent();
            #endregion // Load Save Load Manager

			
            #region Load/Create Features Interface
            DisplayWhatsBeingLoaded("Create/Load the Features Interface");
			mFeaturesInterface = new FeaturesInterface();
            mFeaturesInterface.Initialize(this);
            #endregion // Load/Create Features Interface

            


            #region Create/Load the Avatars
            DisplayWhatsBeingLoaded("Create/Load the Avatars and Animations");
            // Only the global avatar content loads here. Per-game avatar content loads in
            // LoadInGameAssets.
            mAvatarManager.LoadContent_Global();
            #endregion // Create/Load the Avatars


            #region Load Weather Manager
            DisplayWhatsBeingLoaded("Load the Weather Manager");
            mWeatherManager.LoadContent();
            #endregion // Load Weather Manager


            #region Load Online Manager
            DisplayWhatsBeingLoaded("Load the Online Manager");
            mOnlineManager.LoadContent();
            #endregion // Load Online Manager

            #region Load/Create the Press Start Screen
            DisplayWhatsBeingLoaded("Create/Load the Press Start Screen");
            mPressStartScreen = new PressStartScreen();
            mPressStartScreen.Initialize(this);
            mPressStartScreen.LoadContent();
            #endregion // Load/Create the Press Start Screen


            #region Load/Create the Play Field
            // The play field is created before the HUD and EnvironmentManager because both take it
            // in Initialize.
            mPlayField = new PlayField();
            DisplayWhatsBeingLoaded("Create/Load \"Play Field\"");
            // The play field receives the scene interface, the scene model path and the shared
            // world matrix.
            mPlayField.Initialize(this, mSceneInterface, "Models/scene", msWorldMatrix);

            #endregion // Load/Create the Play Field



            #region Load/Create the Avatar Dialog
            DisplayWhatsBeingLoaded("Create/Load the Avatar Dialog");
            mAvatarDialog = new AvatarDialog();
            mAvatarDialog.Initialize(this);
            mAvatarDialog.LoadContent();
            #endregion // Load/Create the Avatar Dialog


            #region Load/Create the Stats Dialog
            DisplayWhatsBeingLoaded("Create/Load the Avatar Dialog");
            mStatsDialog = new StatsDialog();
            mStatsDialog.Initialize(this);
            mStatsDialog.LoadContent();
            #endregion // Load/Create the Stats Dialog
            


            #region Create/Initialize the Hud
            DisplayWhatsBeingLoaded("Initialize the HUD");
            mHUD = new HUD();
            // The HUD is only initialized here. LoadInGameAssets loads its content.
            mHUD.Initialize(this, mPlayField);
            #endregion // Create/Initialize the Hud

            #region Create/Initialize the Environment Manager
            mEnvironmentManager = new EnvironmentManager();
            // The environment manager is created last; LoadGame and the Game_* methods call into
            // it.
            mEnvironmentManager.Initialize(this, mPlayField);
            #endregion //  Create/Initialize the Environment Manager



            // The flag is set only after every step succeeds. If a step throws, it stays false and
            // a later call starts again from the top.
            mGlobalAssetsLoaded = true;
            DisplayWhatsBeingLoaded("LoadGlobalAssets() - END.");
        }
        #endregion // Load Global Assets


        #region Unload Content
        private void UnloadGlobalAssets()
        {
            // Returns early unless everything is loaded, so repeated calls do nothing.
            if (mGlobalAssetsLoaded == false)
            {
                return;
            }



            DisplayWhatsBeingLoaded("UnloadGlobalAssets() - BEGIN.");


            // Clear Sunburn
            mSceneInterface.Unload();
            mSunBurnCoreSystem.Unload();
            mEnvironment = null;


			mEnvironmentManager.UnloadContent();
			mEnvironmentManager = null;


			// Unloaded and set to null here. The ResetOnFreshBoot that UnloadContent runs
			// afterwards recreates the input, avatar, skybox, weather, debug menu, splash and
			// particle objects released in this method.
			mAvatarManager.UnloadContent();
			mAvatarManager = null;


			mPlayField.UnloadContent();
			mPlayField = null;


            #region Unload Pause Menu and Dialogs
            mPauseMenu.UnloadContent();
            mPauseMenu = null;


            mConfirmationDialog.UnloadContent();
            mConfirmationDialog = null;

            mMessageDialog.UnloadContent();
            mMessageDialog = null;

            
            mAvatarDialog.UnloadContent();
            mAvatarDialog = null;


            mStatsDialog.UnloadContent();
            mStatsDialog = null;
            #endregion // Unload Pause Menu and Dialogs

            
            mPressStartScreen.UnloadContent();
            mPressStartScreen = null;


            mMainMenu.UnloadContent();
            mMainMenu = null;


            mDebugMenu.UnloadContent();
            mDebugMenu = null;


            mSplashScreen.UnloadContent();
            mSplashScreen = null;


            #region Cleanup SaveLoadManager
            mSaveLoadManager.UnloadContent();
            mSaveLoadManager = null;
            #endregion // Cleanup SaveLoadManager


            #region Cleanup Fade To Black System
            mFadeToBlackSystem.UnloadContent();
            mFadeToBlackSystem = null;
            #endregion // Cleanup Fade To Black System


            // AudioManager
            mcAudioManager.Dispose(true);
            mcAudioManager = null;


            // Cleanup Online Manager
            mOnlineManager.UnloadContent();
            mOnlineManager = null;


            // Free up our memory
            mInputManager = null;


			mSkyboxManager.UnloadContent();
			mSkyboxManager = null;


			mWeatherManager.UnloadContent();
			mWeatherManager = null;


            #region Cleanup Particle Systems
            mcParticleSystemManager.DestroyAndRemoveAllParticleSystems();
            mcParticleSystemManager = null;
            #endregion // Cleanup Particle Systems


            #region Cleanup Water Effect
            // Water textures and the effect are dropped, but mWaterObject is left as it is.
            this.waterNormalMaps.Clear();
			this.waterEffect = null;
            #endregion // Cleanup Water Effect

            DisplayWhatsBeingLoaded("UnloadGlobalAssets() - END.");
            // Cleared last, after every release above.
            mGlobalAssetsLoaded = false;
        }


        #region Load In-Game Assets
        public void LoadInGameAssets(GameTime game_time)
        {
            // Needs the HUD, features interface and avatar manager that LoadGlobalAssets creates.
            // Calling this before them dereferences null.
            if (mInGameAssetsLoaded == true)
            {
                return;
            }

            DisplayWhatsBeingLoaded("LoadInGameAssets() - BEGIN.");

            #region Create/Initialize the Hud
            DisplayWhatsBeingLoaded("Load the HUD");
            mHUD.LoadContent();
            #endregion // Create/Initialize the Hud


            #region Load/Create Features Interface
            DisplayWhatsBeingLoaded("Load the Features Interface");
            mFeaturesInterface.LoadContent();
            #endregion // Load/Create Features Interface


            #region Create/Load the Word Bubbles
            DisplayWhatsBeingLoaded("Load the Word Bubbles");
            mAvatarManager.LoadContent_InGame();
            #endregion // Create/Load the Word Bubbles



            // Set only after all three loads succeed.
            mInGameAssetsLoaded = true;
            DisplayWhatsBeingLoaded("LoadInGameAssets() - END.");
        }
        #endregion // Load In-Game Assets


        #region UnloadInGameAssets
        private void UnloadInGameAssets()
        {
            // UnloadContent calls this after UnloadGlobalAssets, which does not touch mHUD or
            // mFeaturesInterface. Those two must still be valid at that point.
            if (mInGameAssetsLoaded == false)
            {
                return;
            }

            DisplayWhatsBeingLoaded("UnloadInGameAssets() - BEGIN.");


            #region Unload the Hud
            mHUD.UnloadContent();
            mHUD = null;
            #endregion // Unload the Hud


            #region Unload Features Interface
            mFeaturesInterface.UnloadContent();
            mFeaturesInterface = null;
            #endregion // Unload Features Interface

            mInGameAssetsLoaded = false;
            DisplayWhatsBeingLoaded("UnloadInGameAssets() - END.");
        }
        #endregion // UnloadInGameAssets




        #region Background Thread
        public void SetupBackgroundLoadingThread(GameTime game_time)
        {
            // The device is cleared to the background color before the loader thread starts.
            GraphicsDevice.Clear(msBACKGROUND_COLOR);

            // A new thread and exit event are created on every call. The thread is a foreground
            // thread, so every Setup must be paired with StopBackgroundLoadingThread or the thread
            // keeps running.
            mLoadingScreen_BackgroundThread = new Thread(BackgroundWorkerThread);
            mLoadingScreen_BackgroundThreadExit = new ManualResetEvent(false);

            // DesktopGL refuses graphics calls off the main thread: with no device the thread draws nothing (DrawLoadAnimation).
            mLoadingScreen_GraphicsDevice = null;

            if (mLoadingScreen_BackgroundThread != null)
            {
                // The dots timer is reset and the start time captured before Start, so the first
                // loop iteration sees them.
                mBackgroundThread_AnimationTimer = TimeSpan.Zero;
                mLoadingScreen_LoadStartTime = game_time;
                mLoadingScreen_BackgroundThread.Start();
            }
        }

        public void StopBackgroundLoadingThread()
        {
            // Does nothing if Setup was never called. Otherwise it signals the loop and blocks
            // until the thread returns, up to about one 93 ms pass.
            if (mLoadingScreen_BackgroundThread != null)
            {
                mLoadingScreen_BackgroundThreadExit.Set();
                mLoadingScreen_BackgroundThread.Join();
            }
        }

        private void BackgroundWorkerThread()
        {
            // The interval clock starts when the thread begins, so the first interval covers the
            // first wait and sleep.
            long last_time = Stopwatch.GetTimestamp();

            // WaitOne returns true once the exit event is set, which ends the loop. Each time out
            // after 33 ms runs one more sleep and one more draw.
            while (!mLoadingScreen_BackgroundThreadExit.WaitOne(33))
            {
                Thread.Sleep(BACKGROUND_THREAD_SLEEP_TIMER);

                // last_time is passed by ref so each call measures only the time since the
                // previous call.
                GameTime game_time = GetGameTime(ref last_time);
                DrawLoadAnimation(game_time);
            }
        }


        private GameTime GetGameTime(ref long last_time)
        {
            // Stopwatch ticks are converted to TimeSpan ticks as diff x 10,000,000 / Frequency.
            // With a 10 MHz Frequency, a diff of 930,000 gives 930,000 ticks, which is 93 ms.
            long tick = Stopwatch.GetTimestamp();
            long diff = tick - last_time;
            last_time = tick;

            TimeSpan elapsed_time = TimeSpan.FromTicks((diff * TimeSpan.TicksPerSecond) / Stopwatch.Frequency);
            // TotalGameTime is the load start plus only this latest interval, not a running sum.
            // The loading animation reads ElapsedGameTime only.
            return (new GameTime(mLoadingScreen_LoadStartTime.TotalGameTime + elapsed_time, elapsed_time));
        }

        private void DrawLoadAnimation(GameTime game_time)
        {
            // While no device is set, the loader thread only waits and sleeps.
            if (mLoadingScreen_GraphicsDevice == null || mLoadingScreen_GraphicsDevice.IsDisposed == true)
            {
                return;
            }

            // Create a try/catch block in case the background thread is still running when
            // the main thread needs to reset when calling Reset().
            try
            {
                // Lock in a sync object so that we can never destroy the BackgroundThreadLoading system while it's being accessed by another thread
                lock (BackgroundThreadLoadingDataLock)
                {
                    // Draw the animation
                    try
                    {
                        // This draws with the game's shared graphics manager and sprite batch. The
                        // lock only excludes other code that takes
                        // BackgroundThreadLoadingDataLock.
                        DoLoadingScreenAnimation(mGraphics, mcSpriteBatch, game_time);
                    }
                    catch
                    {
                        // We will never know why this should ever happen, but occasionally we'll get 
                        // a random NULL graphics exception.                    
                    }

                    try
                    {
                        // Present is called even if drawing threw just above, because each step
                        // has its own catch.
                        mLoadingScreen_GraphicsDevice.Present();
                    }
                    catch
                    {
                        // Occasionally mLoadingScreen_GraphicsDevice will cause a fatal crash and the game will exit.
                    }
                }
            }
            catch
            {
                // The background thread is still running when the main thread needs to call Reset().
                // The BackgroundThreadLoading code automatically Resets() itself, so this catch() may never happen.
                mLoadingScreen_GraphicsDevice = null;
            }
        }
        #endregion // Background Thread.


        #region Loading Graphics Elements
		public void DoLoadingScreenAnimation(GraphicsDeviceManager graphics, SpriteBatch sprite_batch, GameTime game_time)
		{
			// Immediate mode draws each call as it is made, so later strings appear over earlier
			// ones.
			sprite_batch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

			// Only the splash branch clears the screen. The other listed states draw the loading
			// screen text over the current contents.
			if (mGameState == Actions.GAMESTATE_SPLASH_SCREEN)
			{
				GraphicsDevice.Clear(msBACKGROUND_COLOR);
				mSplashScreen.DrawText(graphics, sprite_batch);
			}
			else if (mGameState == Actions.GAMESTATE_PRESS_START_SCREEN || mGameState == Actions.GAMESTATE_GAME || mGameState == Actions.GAMESTATE_MAIN_MENU)
			{
				mPressStartScreen.DrawText_LoadingArcade(graphics, sprite_batch);
			}


            DrawWatermarkInfo();


			mBackgroundThread_AnimationTimer += game_time.ElapsedGameTime;

			// Five dots per second, wrapping after 31. At 2.3 s there are (int)11.5 = 11 dots, and
			// at 6.4 s the count is 32 % 32 = 0, so the animation starts over.
			int current_animation_dots = (int)(mBackgroundThread_AnimationTimer.TotalSeconds * 5) % 32;
			string text_animation = "Loading";
			for (int text_index = 0; text_index < current_animation_dots; ++text_index)
			{
				text_animation += ".";
			}

			// Y is truncated to an integer pixel row. At 720 lines it is 633.
			int sub_text_height = (int)(0.0f + (gScreenSize_Height * LOADING_TEXT_POSITION_Y));
            Vector2 text_pos = new Vector2(SCREEN_WIDTH_CENTER, sub_text_height);
			Vector2 text_width = mcFont_18.MeasureString( text_animation );

			// Subtracting half the measured width centers the string on SCREEN_WIDTH_CENTER. As
			// dots are added, the text grows in both directions.
			text_pos.X -= text_width.X / 2;
			DrawStringWithShadow(sprite_batch, mcFont_18, text_animation, text_pos, Color.White);
			sprite_batch.End();
		}
        #endregion // Loading Graphics Elements

        #region ParticleSystem
        public void InitializeCurrentParticleSystem()
        {
        }

        #endregion // ParticleSystem


        protected override void UnloadContent()
        {
            #region Cleanup Environment Manager
			// The environment manager clears its scene before the global unload sets it to null.
			if ( mEnvironmentManager != null )
			{
				mEnvironmentManager.ClearScene();
			}
            #endregion // Cleanup Environment Manager

            #region Unload the Global Assets
            // Global assets go first, then in-game assets, then the sprite batch. LoadContent
            // recreates the batch only when it is null.
            UnloadGlobalAssets();
			UnloadInGameAssets();
			mcSpriteBatch = null;
			#endregion // Unload the Global Assets

			#region Actually Cleanup/ExitGame - Go back to starting the game (for the splashscreen)
			// Unless the game is exiting, the managers are rebuilt and the state goes back to
			// splash.
			if (mGameIsExiting == false)
            {
                REGISTRY_DEBUG_SetSetting("ResetOnFreshBoot() - BEGIN");
                ResetOnFreshBoot();
                REGISTRY_DEBUG_SetSetting("ResetOnFreshBoot() - END");


                REGISTRY_DEBUG_SetSetting("Returning back to the SplashScreen");
                SetGameState(Actions.GAMESTATE_SPLASH_SCREEN);    
            }
			#endregion // Actually Cleanup
        }
        #endregion // Unload Content

        
        #region Game States
        public void SetGameState(Actions new_gamestate)
        {
            // The previous state is recorded even when the new state equals the current one.
            mPreviousGameState = mGameState;
            mGameState = new_gamestate;
        }

        public Actions GetGameState()
        {
            return mGameState;
        }
        #endregion // GameStates





        #region Update
        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="game_time">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime game_time)
        {
            // Cache off the last gametime
            mLastGameTime = game_time;

            // Seconds since the last Update, used for camera and particle updates.
            float elapsed_seconds = (float)game_time.ElapsedGameTime.TotalSeconds;

            #region HACK SYSTEM - Camera Change During Draw() calls it's Draw(), which thoroughly fucks up the viewport. Wait for only one update/draw instance before restoring the screen to only show our logo
            if ( mHACK_DoWait == true )
            {
                // The timer is decremented and then zeroed, so the hack wait lasts exactly one
                // Update however it was set.
                mHACK_DoWaitTimer -= game_time.ElapsedGameTime;

                mHACK_DoWait = false;
                mHACK_DoWaitTimer = TimeSpan.Zero;
            }
            #endregion // HACK SYSTEM



            // Do DEBUG performance measuring.
            mCurrentUpdateFrame++;
            mUpdatesPerFrame++;
            // Milliseconds is the milliseconds component of the interval, which equals the full
            // interval while a frame takes less than one second.
            mMillisecondsPerFrame += game_time.ElapsedGameTime.Milliseconds;

            
             // See which resolution we should run at (fist time only!)
            if (mCacheVarsBasedOnVideoResolution_OnceOnFreshBoot == true)
            {
                mCacheVarsBasedOnVideoResolution_OnceOnFreshBoot = false;
            }


            
            // Are we in fullscreen?
            if (mGraphics.IsFullScreen == true)
            {
                // Make sure the cursor is 0,0
                Mouse.SetPosition( 0, 0 );
            }

            // Garbage Collection
            if (mDoGarbageCollectionNextFrame == true)
            { Do_GarbageCollection(); }



            // Process Input
            ProcessInput( game_time );

            
            // Input is processed, and the input manager updated, before any early return below.
            // The debug menu, dialogs and pause logic therefore all see this frame's input.
            mInputManager.Update(game_time);


            #region TransitionTo Main Menu, If Requested
			if (mbIsExitingToMainMenu == true)
			{
				mGameTransitioners.TransitionFromGameToMainMenu(game_time);
				// Returning here skips base.Update, so registered components do not update while
				// the transition runs.
				return;
			}
            #endregion // TransitionTo Main Menu, If Requested

            #region Horrible DEBUG
            if ( mDEBUG_ShowSavingMessage == true )
            {
                mDEBUG_ShowSavingMessage_Timer += game_time.ElapsedGameTime;
                // The timer is compared by its seconds component. Once two whole seconds have
                // passed, the overlay is hidden and the timer rewinds.
                if ( mDEBUG_ShowSavingMessage_Timer.Seconds  >= mDEBUG_NUM_SECONDS_TO_SHOW_SAVING_MESSAGE)
                {
                    mDEBUG_ShowSavingMessage = false;
                    mDEBUG_ShowSavingMessage_Timer = TimeSpan.Zero;
                }
            }
            #endregion

            #region Update Pressed Button - Highlight Image Timer
            // Audio and the main menu selector fade only update once global assets exist.
            if (mGlobalAssetsLoaded == true)
            {
                UpdateAudio( game_time );
            }
            
			if (mGlobalAssetsLoaded == true)
			{
				UpdateFESelectorTransparency_MainMenu(game_time);
			}
			#endregion // Update Pressed Button - Highlight Image Timer


			#region Update DebugMenu
			// While the debug menu is open, it takes the whole frame after input and components;
			// nothing else in this Update runs.
			if (mDebugMenu != null && mDebugMenu.IsEnabled())
			{
				mDebugMenu.Update(game_time);
				base.Update(game_time);
				return;
			}
			#endregion

			#region Controller Disconnect/Reconnect
			// Check the controller so if the game loses the controller, pause the game
			GamePadState controller_state_debug = GamePad.GetState(GetPlayerIndex());
			// A missing pad pauses the game only outside the splash and press-start screens.
			if ((controller_state_debug.IsConnected == false) && (mGameState != Actions.GAMESTATE_SPLASH_SCREEN) && (IsMenuOnPressStartScreen() == false))            // Dont pause if controller is disconnected and we're on the press start screen (otherwise it's a fucking mess)
			{
				ControllerDisconnected_PauseGame(game_time);
				// The early return happens only if the pause took hold.
				// ControllerDisconnected_PauseGame sets the flag only in game or during sign-in,
				// so otherwise the frame carries on.
				if (mGameIsPausedBecauseOfControllerDisconnect == true)
				{
					base.Update(game_time);
					return;
				}
			}
			else if (mGameIsPausedBecauseOfControllerDisconnect == true)
			{
				// While the guide stays open, the frame is consumed. During sign-in, the pad index
				// that was lost is switched back as soon as it reconnects.
				if (Guide.IsVisible == true)
				{
					if (IsSignInRequired() == true)
					{
						// Guide is visible and we're trying to sign in and there is NO CONTROLLER found. We need a controller to sign into the network, look for one.
						for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; ++i)
						{
							if (mDisconnectedControllerIndexDuringSignIn == i)
							{	// This is the one trying to sign in, is it connected now?
								GamePadState gamePadState = GamePad.GetState(i);
								if (gamePadState.IsConnected)
								{	// It's connected, set this as the new controller
									SetPlayerIndex(i);
									break;
								}
							}
						}
					}

					base.Update(game_time);
					return;
				}

				// Reached once the pad is connected and the guide has closed. Audio resumes and
				// the pause ends; on this frame the dialog updates in the else branch are skipped.
				mcAudioManager.ResumeAllAudio();

				mGameIsPausedBecauseOfControllerDisconnect = false;
			}
			else
			{
				#region Guide - Only update if mGameIsPausedBecauseOfGuide has been set to true
				// The guide being open consumes every frame and pauses audio once.
				if (Guide.IsVisible == true)
				{
					// If the guide is visible, pause the game!
					GuideIsUp_PauseGame(game_time);
					base.Update(game_time);
					return;
				}

				// On the first frame after the guide closes, audio resumes and the flag clears.
				// The dialog updates below are skipped for that frame.
				if (mGameIsPausedBecauseOfGuide == true)
				{
					if (mcAudioManager != null)
					{
						mcAudioManager.ResumeAllAudio();
					}
					mGameIsPausedBecauseOfGuide = false;
				}
				else
				{
					#region Confirmation Dialog Is Enabled
					// The confirmation dialog is modal. Only it, the fade system and the audio
					// manager update before base.Update, and the rest of the frame is skipped.
					if (IsConfirmationDialogEnabled() == true)
					{
						mConfirmationDialog.Update(game_time);


						#region Update Fade To Black System
						mFadeToBlackSystem.Update(game_time);
						#endregion // Update Fade To Black System


						mcAudioManager.Update(game_time);

						base.Update(game_time);
						return;
					}
					#endregion // Confirmation Dialog Is Enabled

					#region Dialogs And Menus
					// Only the first enabled dialog in this order updates each frame: message,
					// pause menu, stats, then avatar. The rest of Update then continues.
					if (IsMessageDialogEnabled() == true)
					{
						mMessageDialog.Update(game_time);
					}
					else if (IsPauseMenuEnabled() == true)
					{
						mPauseMenu.Update(game_time);
					}
					else if (IsStatsDialogEnabled() == true)
					{
						mStatsDialog.Update(game_time);
					}
					else if (IsAvatarDialogEnabled() == true)
					{
						mAvatarDialog.Update(game_time);
					}
					#endregion // Dialogs And Menus
				}
				#endregion // Guide
			}
			#endregion // Controller Disconnect/Reconnect


			#region Cameras
			// Outside the game state the camera updates here unless the SunBurn editor is
			// attached. In game it updates later, after the play field.
			if (mSceneInterface.Editor == null || mSceneInterface.Editor.EditorAttached == false)
			{
				if (mGameState != Actions.GAMESTATE_GAME)
				{
					camera.Update(elapsed_seconds);
				}
			}


			#region Update Cameras For Aspect Ratio
            float aspect_ratio = mGraphics.GraphicsDevice.Viewport.AspectRatio;
			float camera_fov = GetCameraFOV( game_time );
            // The FOV comes from the camera in degrees and is converted to radians. Near is 0.1
            // and far is the fixed visible distance. For example, 60 degrees at 1280x720 has an
            // aspect of about 1.778.
            msProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(camera_fov), aspect_ratio, 0.1f, mVisibleDistance_Fixed);
            #endregion // Update Cameras For Aspect Ratio
            #endregion // Cameras


            #region Update Systems
            // Fade, online and save managers update only once global assets are loaded.
            if (mGlobalAssetsLoaded == true)
            {
                mFadeToBlackSystem.Update(game_time);
            }
            

            if (mGlobalAssetsLoaded == true)
            {
                mOnlineManager.Update(game_time);
            }
            

            if (mGlobalAssetsLoaded == true)
            {
                mSaveLoadManager.Update(game_time);
            }


			// Called without a global-assets check. It relies on ResetOnFreshBoot having recreated
			// the avatar manager.
			mAvatarManager.Update(game_time);

			#endregion // Update Systems
            
            #region Update Sunburn World System
            try
            {
                // An exception from the scene update is swallowed so the frame continues. For
                // privileged players a press-start cue plays as an audible signal.
                mSceneInterface.Update(game_time);
            }
            catch
            {
                if (Get_IsPlayerAllowedToSeeDetailedOnlineInfo() == true)
                {
                    mcAudioManager.Play3DCue(AUDIO_STRING__SND_PressStart, GetAudioCameraObject());
                }
            }
			#endregion


            #region Quit to Main Menu - No Need to Do More!
            if (mGameState == Actions.GAMESTATE_SPLASH_SCREEN)
            {
                // The splash screen object updates only after the splash component has finished
                // displaying.
                if (SplashScreenGameComponent.DisplayComplete == true)
                {
                    mSplashScreen.Update(game_time);
                }

                base.Update(game_time);
                return;
            }
            else if (mGameState == Actions.GAMESTATE_PRESS_START_SCREEN)        // Say "Press Start", load resources, save files
            {
                mPressStartScreen.Update(game_time);
                // With global assets loaded, the fade system already updated above, so in this
                // state it receives two Update calls per frame.
                mFadeToBlackSystem.Update(game_time);
                base.Update(game_time);
                return;
            }
            else if (mGameState == Actions.GAMESTATE_MAIN_MENU)
            {
                mMainMenu.Update(game_time);             // Full Main Menu
                base.Update(game_time);
                return;
            }
            #endregion    // Quit to Main Menu - No Need to Do More!
            
            #region Displaying What's Being Loaded (Fresh Boot Only)
            // A one-time status message on the first frame that reaches the game-only updates.
            if (mGameTransitioners.mFirstTimeIn == true)
            {
                mGameTransitioners.mFirstTimeIn = false;
                DisplayWhatsBeingLoaded("Main Game...");
            }
            #endregion    // Displaying What's Being Loaded (Fresh Boot Only)


            #region Particles
            if (mGlobalAssetsLoaded == true)
            {
                // The play field is updated before the camera so the camera follows this frame's
                // positions.
                mPlayField.Update(game_time);
            }
            camera.Update(elapsed_seconds);

            if (mGlobalAssetsLoaded == true)
            {
                // Particles take this frame's camera position and projection, so they must update
                // after both.
                UpdateParticles(elapsed_seconds);
            }


            mWeatherManager.Update(game_time);
            #endregion // Particles




			#region REFRACTION_ShouldWeDoItThisFrame()
				// mDoWaterEffect is recomputed each frame before Draw reads it.
				REFRACTION_ShouldWeDoItThisFrame();
			#endregion // REFRACTION_ShouldWeDoItThisFrame()


			#region Update Texture Animation For Water
			// Update our animated normal map...
			if (mWaterObject != null)
            {
                // Get the frame we should use from the total time elasped from boot up.
                int frame = (int)(game_time.TotalGameTime.TotalSeconds * 15.0f) % waterNormalMaps.Count;
                // The normal-map frame comes from total time at 15 frames a second, wrapped to the
                // list size. With 99 maps, 10.5 s gives (int)157.5 % 99 = 58, and one full cycle
                // takes 6.6 s.
                Texture2D texture = waterNormalMaps[frame];
                RenderableMesh waterEffectMesh = mWaterObject.RenderableMeshes[0];                  // We know there is only one in this object
                // The as-cast is null when the mesh effect is not a BaseMaterialEffect; the
                // texture is then left unchanged.
                if ((waterEffectMesh.Effect as BaseMaterialEffect) != null)
                {
                    (waterEffectMesh.Effect as BaseMaterialEffect).NormalMapTexture = texture;
                }
            }
			#endregion // Update Texture Animation For Water
            


            // Reached only in the game state, after all game-only updates.
            base.Update(game_time);
        }
        #endregion // Update loop


		#region REFRACTION_ShouldWeDoItThisFrame()
		private void REFRACTION_ShouldWeDoItThisFrame()
		{
				// Draw reads this flag before the next Update runs.
				mDoWaterEffect = false;
		}
		#endregion // REFRACTION_ShouldWeDoItThisFrame()



		#region Audio API
		#region Music
        #region User Preferences - MusicVol
		public void SetUserPreferences_MusicVolume( float volume )
        {
            // Clamping happens before storing, so the stored preference and the audio category
            // always receive the same value.
            if ( volume < MIN_VOLUME )
            {
                volume = MIN_VOLUME;
            }
            if ( volume > MAX_VOLUME )
            {
                volume = MAX_VOLUME;
            }


            mUserPreferences.mMusicVolume = volume;
            // Needs mcAudioManager, so this can only run after LoadGlobalAssets.
            mcAudioManager.SetVolume(mcAudioManager.mCategory_Music, volume);
        }


        public float GetUserPreferences_MusicVolume()
        {
            return mUserPreferences.mMusicVolume;
        }

        public void ResetUserPreferences_MusicVolume()
        {
            // Reapplies the stored value to the audio manager. Game_StartNewOrResume uses this so
            // the music volume matches the preference when play starts.
            float volume = mUserPreferences.mMusicVolume;
            SetUserPreferences_MusicVolume(volume);
        }
        #endregion // User Preferences - MusicVol
		#endregion // Music


        #region Effects
        #region User Preferences - EffectsVol
        public void SetUserPreferences_EffectsVolume( float volume )
        {
            if ( volume < MIN_VOLUME )
            {
                volume = MIN_VOLUME;
            }
            if ( volume > MAX_VOLUME )
            {
                volume = MAX_VOLUME;
            }


            mUserPreferences.mEffectsVolume = volume;
			// The effects volume drives two categories, default and ambient loops, with the same
			// clamped value.
			mcAudioManager.SetVolume(mcAudioManager.mCategory_Default, volume);
			mcAudioManager.SetVolume(mcAudioManager.mCategory_AmbientLoops, volume);
        }


        public float GetUserPreferences_EffectsVolume()
        {
            return mUserPreferences.mEffectsVolume;
        }

        public void ResetUserPreferences_EffectsVolume()
        {
            // Reapplies the stored effects volume through the clamping setter.
            float volume = mUserPreferences.mEffectsVolume;
            SetUserPreferences_EffectsVolume(volume);
        }
        #endregion // User Preferences - EffectsVol


        #region User Preferences - PlayUserMusic
        public void SetUserPreferences_PlayUsersMusic(bool state)
        {
            // Only stored; nothing in this class acts on it.
            mUserPreferences.mPlayUsersMusic = state;
        }


        public bool GetUserPreferences_PlayUsersMusic()
        {
            return (mUserPreferences.mPlayUsersMusic);
        }
        #endregion // User Preferences - PlayUserMusic
        #endregion // Effects


        #region User Preferences - InvertXAxis
        public void SetUserPreferences_InvertXAxis(bool state)
        {
            // Only stored here, for camera or input code to read through the getter.
            mUserPreferences.mInvertXAxis = state;
        }

        public bool GetUserPreferences_InvertXAxis()
        {
            return (mUserPreferences.mInvertXAxis);
        }
        #endregion // User Preferences - InvertXAxis

        #region User Preferences - ControllerVibration
        public void SetUserPreferences_ControllerVibration(bool state)
        {
            // SetGamePadVibration reads this flag before vibrating.
            mUserPreferences.mControllerVibration = state;
        }


        public bool GetUserPreferences_ControllerVibration()
        {
            return mUserPreferences.mControllerVibration;
        }
        #endregion // User Preferences - ControllerVibration
		#endregion // Audio API


		#region Update Particles
		private void UpdateParticles(float elapsed)
        {
            // Returns without work once UnloadGlobalAssets has set the manager to null.
            if (mcParticleSystemManager == null)
            {
                return;
            }

            // Set the camera position of all the Particle Systems based on the camera.
            mcParticleSystemManager.SetCameraPositionForAllParticleSystems(camera.Position);

            // Set the World, View, and Projection Matrices for all of the Particle Systems
            mcParticleSystemManager.SetWorldViewProjectionMatricesForAllParticleSystems(Matrix.Identity, GetCameraView(), msProjectionMatrix);


            // Update and Remove all of the Active Particle Systems (time == time - elasped, remove particles beyond their time limit.)
            mcParticleSystemManager.UpdateAllParticleSystems(elapsed);
		}
        #endregion // Update Particles


        #region Update Audio
        private void UpdateAudio(GameTime game_time)
		{
            #region Initialize the Sound Objects
            // Returns without work once the manager is released.
            if (mcAudioManager == null)
            {
                return;
            }

            // The 3D sound objects
            mAudioCameraObject.Position = camera.Position;
            mAudioCameraObject.Forward = camera.View.Forward;
            mAudioCameraObject.Up = Vector3.Up;

            // When the camera sits at the origin, the listener's forward vector is zeroed instead
            // of taken from the view.
            if ( camera.Position == Vector3.Zero )
            {
                mAudioCameraObject.Forward = Vector3.Zero;
            }


            // Source 3D Objects
            mcAudioManager.Listener.Position = mAudioCameraObject.Position;
            mcAudioManager.Listener.Forward = mAudioCameraObject.Forward;
            mcAudioManager.Listener.Up = mAudioCameraObject.Up;
            #endregion // Initialize the Sound Objects


            #region Update the Audio Engine
            // The listener is set first so this update places 3D sounds against the current
            // camera.
            mcAudioManager.Update(game_time);
            #endregion // Update the Audio Engine

        }
        #endregion // Update Audio



        #region Draw
        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="game_time">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime game_time)
        {
            // Until the splash component finishes, only components draw.
            if (SplashScreenGameComponent.DisplayComplete == false)
            {
                base.Draw(game_time);
                return;
            }

			if (mHasDrawnAtLeastOneFrameInGame == false)
			{
				// Records the first in-game frame. The water blend-state block waits for it.
				if (mGameState == Actions.GAMESTATE_GAME)
				{
					mHasDrawnAtLeastOneFrameInGame = true;
				}
			}

            #region HACK SYSTEM - Resolve issue on first pass that camera is wrong position/orientation in water effect model
			// Camera is fucked up for the frame we start on the lake. see also mHACK_DoWait in Update()
			if (mHACK_DoWait == true)
            {
				// The hack frame draws just the press-start text and returns without base.Draw.
				mcSpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
				mPressStartScreen.DrawText(mGraphics, mcSpriteBatch);
				mcSpriteBatch.End();
                return;
            }
            #endregion // HACK SYSTEM

			// Until the splash screen object finishes, only the text layer and components are
			// drawn.
			if (mSplashScreen.DisplayComplete() == false)
			{
				DrawText(mGraphics);
				base.Draw(game_time);
				return;
			}
			
			// Counts how many times this has been drawn.
            mCurrentDrawFrame++;
            mDrawsPerFrame++;


            #region Render the Water
            // Submitting the water object adds it to the scene for this frame. Default SunBurn
            // preferences are reapplied because of the extra render.
            if (mWaterObject != null && mDoWaterEffect)
            {
                // Render the Sunburn world.
                mSceneInterface.ObjectManager.Submit(mWaterObject);

                // Since we're rendering an additional frame, reset the Sunburn preferences
                SetDefaultSunburnPreferences();
            }
            #endregion // Render the Water



            

			#region Sunburn scene routines
			// The view from the camera and the projection built in Update start the SunBurn frame
			// with the loaded environment and screen buffers.
			mSceneState.BeginFrameRendering(this.GetCameraView(), this.msProjectionMatrix, game_time, mEnvironment, mFrameBuffers, true);
			mSceneInterface.BeginFrameRendering(mSceneState);
            #endregion // Sunburn scene routines

			#region Sky
			// The sky renders after the frame begins and before the scene, so scene geometry draws
			// over it.
			mSkyboxManager.RenderSky(mSceneState, mGraphics);
			#endregion // Sky

            #region Clamp Texture Uvs
            // Sampler slot 0 is set to point clamping before the world renders.
            mGraphics.GraphicsDevice.SamplerStates[0] = SamplerState.PointClamp;			// Removes some of the texture artifacts from curved-looking surfaces
            #endregion // Clamp Texture Uvs

			
			#region Render the Sunburn world.
			// Renders all submitted scene objects with the current preferences.
			mSceneInterface.RenderManager.Render();


            #region Render the Water
            if (mWaterObject != null && mHasDrawnAtLeastOneFrameInGame)
            {
                #region Enable The Water Effect
                // The previous blend state is saved so it can be put back afterwards. The
                // rasterizer is set to counter-clockwise culling, not restored to its earlier
                // value.
                BlendState blend_state = mGraphics.GraphicsDevice.BlendState;
                
                // On Xbox, use Additive to get the approximate waves on the bobbing boat 
                GraphicsDevice.BlendState = TrueAdditiveBlend;
                
                GraphicsDevice.RasterizerState = RasterizerState.CullNone;


                GraphicsDevice.BlendState = blend_state;
                GraphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
                #endregion // Enable The Water Effect
            }
            #endregion // Render the Water



            // Render 2D textures to the back buffer.
            mSceneInterface.EndFrameRendering();
            // Calculate all the 3D cube maps for specular highlights based on point lights.
            mSceneState.EndFrameRendering();
			#endregion // Render the Sunburn world.
            


            #region Render Particles
            // Particles draw after the SunBurn frame ends, on top of the world.
            if (mcParticleSystemManager != null)
            {
                // Draw the particle systems
                mcParticleSystemManager.DrawAllParticleSystems();
            }
            #endregion // Render Particles



            #region SystemStatisticCategory.Miscellaneous
			// SunBurn statistics are drawn when the debug menu option is on.
			if (mDebugMenu.mDebugOption_ShowSunburnStats == true)
			{
				SystemConsole.Render(SystemStatisticCategory.Miscellaneous, true, false, new Vector2(60, 120), new Vector2(1, 1), Color.White, game_time);
			}
            #endregion // SystemStatisticCategory.Miscellaneous




			
			#region DrawText for Non-Sunburn Engine
			// The 2D text layer draws after the 3D scene and particles so it stays on top.
			DrawText(mGraphics);
			#endregion



			#region FrameRateCounter
			if (mForceFrameRateCounterOn == true)
			{
				// The frame-rate counter is placed at X = FRAMES_PER_SECOND (30) and Y = 20.
				SystemConsole.Render(SystemStatisticCategory.FrameRateCounter, true,	          // draw it visible, but not show memory
							false, new Vector2( FRAMES_PER_SECOND, 20),
							new Vector2(1.0f, 1.0f), Color.White, game_time);
			}
			#endregion // FrameRateCounter


            #region Take ScreenShot
            if (mTakeScreenShotNextFrame == true)
            {
                // TakeScreenShot clears its flag before calling Draw again, so the nested Draw
                // does not take another screenshot.
                TakeScreenShot();
            }
            #endregion // Take ScreenShot


            #region Draw DebugData (Adjust Camera Mode)
            DrawDebugLines();
            #endregion // Draw DebugData (Adjust Camera Mode)

            base.Draw(game_time);
        }
        #endregion // Draw Loop Functions


        #region Render Sunburn
        protected void RenderTarget(RenderTargetHelper target)
        {
            // Leaves target.Preferences applied. The main preferences have to be reapplied before
            // the next normal frame.
            mSceneInterface.ApplyPreferences(target.Preferences);
            mSceneInterface.BeginFrameRendering(target.SceneState);
            mSceneInterface.RenderManager.Render();
            mSceneInterface.EndFrameRendering();
        }

        protected void RenderMesh(SceneObject sceneobject, ISceneState scenestate, SasEffect effect, Texture2D reflecttexture, Texture2D refracttexture)
        {
            // Setup our effect for rendering.
            effect.View = scenestate.View;
            effect.Projection = scenestate.Projection;
            effect.Parameters["ReflectTexture"].SetValue(reflecttexture);
            effect.Parameters["RefractTexture"].SetValue(refracttexture);

            // Our effect may have just one pass, but loop to show how it's done!
            EffectPassCollection passes = effect.CurrentTechnique.Passes;
            // Loops over every pass for every mesh. Each mesh gets its own world transform and
            // bump map before the pass is applied and the mesh drawn.
            for (int i = 0; i < passes.Count; i++)
            {
                EffectPass pass = passes[i];
                for (int k = 0; k < sceneobject.RenderableMeshes.Count; k++)
                {
                    RenderableMesh mesh = sceneobject.RenderableMeshes[k];

                    // Get the effect transform...
                    effect.World = mesh.World;
                    Microsoft.Xna.Framework.Graphics.Effect base_material_effect = mesh.Effect;
                    // When a mesh's effect is not a BaseMaterialEffect, BumpTexture keeps the
                    // previous mesh's value.
                    if ((base_material_effect as BaseMaterialEffect) != null)
                    {
                        effect.Parameters["BumpTexture"].SetValue((base_material_effect as BaseMaterialEffect).NormalMapTexture);
                    }

                    // Not needed for this as world transforms are constant, but usually an 
                    // effect would setup transform requirements (see the RenderPipeline 
                    // ITransformEffect interface).

                    // Apply the effect and draw the mesh.
                    pass.Apply();
                    // The mesh's vertex buffer, stream offset and index buffer are bound before
                    // the indexed draw uses its base vertex, vertex count, start index and
                    // primitive count.
                    GraphicsDevice.SetVertexBuffer(mesh.VertexBuffer, mesh.VertexStreamOffset);
                    GraphicsDevice.Indices = mesh.IndexBuffer;
                    GraphicsDevice.DrawIndexedPrimitives(mesh.PrimitiveType,
                        mesh.VertexBase,
                        0,
                        mesh.VertexCount,
                        mesh.ElementStart,
                        mesh.PrimitiveCount);
                }
            }
        }
        #endregion // Render Sunburn


        #region DEBUG
        #region Garbage Collection Stats
        // Referenced from http://msdn.microsoft.com/en-us/library/bb203930.aspx#Y1353
        public void GarbageCollectionStatsUpdate()
        {
            // keep track of memory over time.
            long memory = GC.GetTotalMemory(false);
            // Only growth is measured. For example, going from 10,240 KB to 10,540 KB is 300 KB,
            // and 300 / 30 gives 10 KB per update. When memory drops, the old average stays while
            // the baseline moves.
            if (memory > _garbageAmountAtLastFPSUpdate)
            {
                float memorykbperframe = (memory - _garbageAmountAtLastFPSUpdate) / 1024.0f;
                int updatespersecond = (int)FRAMES_PER_SECOND;
                // With FRAMES_PER_SECOND at 30 the divisor is 30. _updatesPerSecond is used only
                // when that cast gives zero or less.
                updatespersecond = updatespersecond > 0 ? updatespersecond : _updatesPerSecond;
                _garbageAverageCreatedPerUpdateInKB = memorykbperframe / updatespersecond;
            }
            _garbageAmountAtLastFPSUpdate = memory;
            _updatesPerSecond = 0;
        }
        #endregion // Garbage Collection Stats
        #endregion // DEBUG







        private void ProcessInput(GameTime game_time)
		{
			// While the SunBurn editor is attached, the game processes no input.
			if (mSceneInterface.Editor != null && mSceneInterface.Editor.EditorAttached)
			{
				return;
			}
			
			
			#region Process InputMananger
			mInputManager.ProcessInput( game_time );
			#endregion // Process InputMananger


			// The play field receives input only in the game state.
			if (mPlayField != null && mGameState == Actions.GAMESTATE_GAME)
			{
				mPlayField.ProcessInput(game_time);
			}
		}




		#region SignOff & Cleanup
		public void SignPlayerOut()
		{
			// Sign-out also clears the server name and resets all preferences through
			// ResetAudioVolume.
			mOnlineManager.SignPlayerOut();
			SetServerName("");
			ResetAudioVolume();
		}


        public void ResetToPressStartScreen(GameTime game_time)
        {
            DisplayWhatsBeingLoaded("Game::ResetToPressStartScreen()");


            // Change game state to the press start screen.
            if ( mGameState == Actions.GAMESTATE_GAME )
            {
                // A running game is ended before the state changes, so the menus, avatars and play
                // field see the end while still in the game state.
                Game_End(game_time);
            }
            SetGameState( Actions.GAMESTATE_PRESS_START_SCREEN );		            // Set the GameState to PRESS_START_SCREEN


            #region Water Effect
			mDoWaterEffect = false;
            #endregion // Water Effect 
            
            
            #region Reset Some Things
			mHasDrawnAtLeastOneFrameInGame = false;
            // Needs global assets: the audio manager, save manager and menus are all used below.
            mcAudioManager.StopAllAudio();          // Stop all audio
			mScoresAlreadyLoadedAtPressStartScreen = false;
            #endregion // Reset Some Things
            
            
            #region Rich Presence
            SetRichPresence( GamerPresenceMode.AtMenu );
            #endregion // Rich Presence




			// Recreates the score lists, but only if a container exists.
			ResetScores();

			SetServerName("");

            mSaveLoadManager.SetStorageDeviceDisconnectedState(false);

            SetOnlineSystemMessage("");
            SetOnlineSystemMessage_Detailed("");

			

			mPressStartScreen.ResetToPressStartScreen();

            mMainMenu.ResetToPressStartScreen();             // Full Main Menu

			// Tells the pause menu to treat its next opening as a first entry.
			mPauseMenu.mFirstTimeIn = true;
		}


        public void LoadGameAndAvatarsAfterUserPressesStart(GameTime game_time)
        {
            REGISTRY_DEBUG_SetSetting("LoadGameAndAvatarsAfterUserPressesStart() - BEGIN");
			// When avatars need loading, existing avatars are unloaded and the loader reset before
			// the game loads.
			if (mAvatarsNeedToBeLoaded == true)
			{
				if (mAvatarManager.mAvatars != null)
				{
					if (mAvatarManager.mAvatars.Count > 0)
					{
                        mAvatarManager.UnloadAvatars();
					}
				}
				
				mAvatarManager.mAvatarLoader.Reset();
			}
			
			
            // Do managers
			LoadGame( game_time );
            // The skybox is chosen by time only after the game and environment have loaded.
            mSkyboxManager.EnableSkyboxBasedOnCurrentTime(game_time);


            // During sign-in, the online manager gets an extra update here, outside the normal
            // Update order.
            if ((mGlobalAssetsLoaded == true) && (IsSignInRequired() == true))
            {
                mOnlineManager.Update(game_time);
            }            



            if (mAvatarsNeedToBeLoaded == true)
            {

				// Avatars activate only with a signed-in gamer, but the play field activates
				// whenever the flag is set.
				if (GetSignedInGamer() != null)
				{
					mAvatarManager.PressStartActivated();
				}
                
				// Play "Get Ready!", set levers up
                
                mPlayField.PressStartActivated();
			}
            REGISTRY_DEBUG_SetSetting("LoadGameAndAvatarsAfterUserPressesStart() - END");
        }



        public void QuitToMainMenu(GameTime game_time)
        {
        }





        public void Game_StartNew(GameTime game_time)
        {
            // Common setup runs first, then every system is reset to defaults, then a collection
            // is requested for the next frame.
            Game_StartNewOrResume( game_time );
            SetAllGameValuesToDefault(game_time);
            


            Request_GarbageCollection();
        }


        public void Game_Resume(GameTime game_time)
        {
            // Same common setup as a new game, but systems resume from their current state instead
            // of resetting.
            Game_StartNewOrResume( game_time );


			mMainMenu.Game_Resume(game_time);
            mPlayField.Game_Resume( game_time );
            mEnvironmentManager.Game_Resume(game_time);
            mAvatarManager.Game_Resume( game_time );
            mHUD.Game_Resume(game_time);


            Request_GarbageCollection();
        }


        public void Game_StartNewOrResume(GameTime game_time)
        {
			// Free camera is turned off and the stored music volume reapplied whenever play starts
			// or resumes.
			mDebugMenu.mDebugOption_FreeCam = false;
			
            ResetUserPreferences_MusicVolume();
        }


        public void Game_End(GameTime game_time)
        {
            // Free camera is turned off. The menu, avatars and play field are told the game ended,
            // and a collection is requested.
            mDebugMenu.mDebugOption_FreeCam = false;

			mMainMenu.Game_End(game_time);
            mAvatarManager.Game_End(game_time);
			mPlayField.Game_End(game_time);
            

            Request_GarbageCollection();
        }


        public void SetAllGameValuesToDefault(GameTime game_time)
        {
            // Defaults are applied in this order: main menu, play field, environment, avatars,
            // HUD. LoadGame relies on this running before save data overwrites values.
            mMainMenu.Game_StartNew(game_time);               // Full Main Menu
            mPlayField.Game_StartNew(game_time);
            mEnvironmentManager.Game_StartNew(game_time);


            mAvatarManager.Game_StartNew(game_time);
            mHUD.Game_StartNew(game_time); 
        }
		#endregion // SignOff & Cleanup




        #region In-Game Audio
        public bool IsShowDebugInfo()
        {
            return mDebugMenu.mDebugOption_ShowDebugInfo;

        }


        public IAudioEmitter GetAudioCameraObject()
        {
            return mAudioCameraObject;
        }

        public ObjectEntity GetArcadeWorld()
        {
            // Returns the play field through its ObjectEntity type.
            return mPlayField;
        }
        #endregion // In-Game Audio
        

        #region Load
        public void JustLoadObjectProperly(ref Texture2D file_object, string file_path)
        {
            // The ref target is released before loading, so it is null if the load throws.
            if (file_object != null)
            {
                file_object = null;
            }


			// At widths above 1280 the path gets "_HD", so "X" loads "X_HD". Both variants must
			// exist in the repository.
			if (ShouldUseHiDefAssets() == true)
			{
				file_path = file_path + "_HD";
			}

            file_object = mContentRepository.Load<Texture2D>(file_path);
        }

        public void JustScaleLoadedObjectProperly(ref Texture2D file_object)
        {
        }
        #endregion // Load


        #region Draw_Text
        private void DrawText(GraphicsDeviceManager graphics)
        {
            // Begin drawing the text.
            mcSpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

            // The HUD draws before the state screens, so in game the dialogs and fade later in
            // this method cover it.
            if (mGameState == Actions.GAMESTATE_GAME)
            {
                mHUD.DrawText(mcSpriteBatch);
            }

            if (mGameState == Actions.GAMESTATE_PRESS_START_SCREEN)
            {
                mPressStartScreen.DrawText(mGraphics, mcSpriteBatch);
            }
            else if (mGameState == Actions.GAMESTATE_SPLASH_SCREEN)
			{
                mSplashScreen.DrawText(mGraphics, mcSpriteBatch);
			}
            else if (mGameState == Actions.GAMESTATE_MAIN_MENU)
            {
                mMainMenu.DrawText(mGraphics, mcSpriteBatch);
            }


            // The fade draws after the state screens and before the dialogs and debug text, so
            // those stay visible over a fade.
            if (mGlobalAssetsLoaded == true)
            {
                #region Draw FadeToBlack
                mFadeToBlackSystem.DrawText(mGraphics, mcSpriteBatch);
                #endregion // Draw FadeToBlack


                // Avatar text, avatar and stats dialogs and the pause menu draw only in the game
                // state. The confirmation and message dialogs draw in any state once assets are
                // loaded.
                if (mGameState == Actions.GAMESTATE_GAME)
                {
                    #region Avatar Score
                    mAvatarManager.DrawText(mcSpriteBatch);
                    #endregion // Avatar Score


                    #region Avatar Dialog
                    mAvatarDialog.DrawText(mcSpriteBatch);
                    #endregion // Avatar Dialog


                    #region Stats Dialog
                    mStatsDialog.DrawText(mcSpriteBatch);
                    #endregion // Stats Dialog


                    #region PauseMenu
                    mPauseMenu.DrawText(mGraphics, mcSpriteBatch);
                    #endregion // PauseMenu
                }


                #region ConfirmationDialog
                mConfirmationDialog.DrawText(mGraphics, mcSpriteBatch);
                #endregion // ConfirmationDialog


                #region Message Dialog
                mMessageDialog.DrawText(mcSpriteBatch);
                #endregion // Message Dialog                
            }


            #region DebugMenu
            mDebugMenu.DrawText(mGraphics, mcSpriteBatch);
            #endregion // DebugMenu


            #region Online Manager
            if (mGlobalAssetsLoaded == true)
            {
                mOnlineManager.DrawText(mGraphics, mcSpriteBatch, mcFont_24);
            }
            #endregion // Online Manager
                
            

            #region Saving...
            if ( mDEBUG_ShowSavingMessage == true )
            {
                // Positions are fractions of the screen, truncated. At 1280x720 that is 960,360.
                float text_pos_x = (int)(0.0f + (gScreenSize_Width * mDEBUG_SHOW_SAVING_MESSAGE_X));
                float text_pos_y = (int)(0.0f + (gScreenSize_Height * mDEBUG_SHOW_SAVING_MESSAGE_Y));
                mcSpriteBatch.DrawString(mcFont_12, "Saving...", new Vector2(text_pos_x, text_pos_y), Color.Yellow);
            }
            #endregion



			#region Watermarks
			DrawWatermarkInfo();
			#endregion // Watermarks



            #region DEBUG SMALL stuff
            #region CONSOLE PRINT
            // The console string is drawn every frame, even when it is empty.
            mcSpriteBatch.DrawString(mcFont_12, gConsolePrint_String, new Vector2(gConsolePrint_XPos, gConsolePrint_YPos), Color.Yellow);
            #endregion // CONSOLE PRINT
		    #endregion // DEBUG SMALL stuff


            mcSpriteBatch.End();
        }



        #region DEBUG DrawDebugText
        private void DrawDebugTextToFindSluggishness()
        {
				// Lines start at 30,400 and move down 18 pixels each.
				float text_pos_x = 30f;
				float text_pos_y = 400f;
				string text = "";

				if (mIsRunningSlowly == true)
				{
					text = "IsRunningSlowly = true";
				}
				else
				{
					text = "IsRunningSlowly = false";
				}
				mcSpriteBatch.DrawString(mcFont_12, text, new Vector2(text_pos_x, text_pos_y), Color.Yellow);


				text_pos_y = text_pos_y + 18;
				text = "Update Frame: " + mCurrentUpdateFrame;
				mcSpriteBatch.DrawString(mcFont_12, text, new Vector2(text_pos_x, text_pos_y), Color.Yellow);


				text_pos_y = text_pos_y + 18;
				text = "Updates Per Frame: " + mUpdatesPerFrame;
				mcSpriteBatch.DrawString(mcFont_12, text, new Vector2(text_pos_x, text_pos_y), Color.Yellow);
				// The per-frame counters are zeroed after being shown, so they count since the
				// previous call.
				mUpdatesPerFrame = 0;


				text_pos_y = text_pos_y + 18;
				text = "Milliseconds Per Frame: " + mMillisecondsPerFrame;
				mcSpriteBatch.DrawString(mcFont_12, text, new Vector2(text_pos_x, text_pos_y), Color.Yellow);
				mMillisecondsPerFrame = 0;


				text_pos_y = text_pos_y + 18;
				text = "Draw Frame: " + mCurrentDrawFrame;
				mcSpriteBatch.DrawString(mcFont_12, text, new Vector2(text_pos_x, text_pos_y), Color.Yellow);


				text_pos_y = text_pos_y + 18;
				text = "Draws Per Frame: " + mDrawsPerFrame;
				mcSpriteBatch.DrawString(mcFont_12, text, new Vector2(text_pos_x, text_pos_y), Color.Yellow);

				

				text_pos_y = text_pos_y + 18;
				if (mSunburnSettingsSetForRunningSlowly == false)
				{
					text = "Sunburn Preferences: Default";
				}
				else
				{
					text = "Sunburn Preferences: Shadows Disabled";
				}
				mcSpriteBatch.DrawString(mcFont_12, text, new Vector2(text_pos_x, text_pos_y), Color.Yellow);


				mDrawsPerFrame = 0;
        }
        #endregion // DEBUG DrawDebugText
        #endregion // Draw_Text




		#region Visible Distance
		public void ResetVisibleDistance()
		{
            // Only the environment's distance changes. The projection's far plane in Update always
            // uses mVisibleDistance_Fixed.
            mEnvironment.VisibleDistance = mVisibleDistance_Fixed;
        }

        public void SetVisibleDisance(float distance)
		{
            // Changes the environment's VisibleDistance only; the projection keeps its fixed far
            // plane.
            mEnvironment.VisibleDistance = distance;
        }
		#endregion // Visible Distance


		#region Debug Menu
		public bool IsDebugMenuActive()
		{
			return mDebugMenu.IsEnabled();
		}

		public bool IsDebugMenu_FreeCam()
		{
			// Free-camera state lives on the debug menu; IsFreeCamActive reads the same flag.
			return mDebugMenu.mDebugOption_FreeCam;
		}
		#endregion // Debug Menu


		#region Free Cam
		public void FreeCamEnabled()
		{
			// The free camera starts from wherever the camera is now.
			mEnvironmentManager.FreeCamEnabled();
			camera.mIsFreeCam = true;
			camera.mFreeCam_ViewPosition = camera.Position;
		}

		public void FreeCamDisabled()
		{
			// Free mode is turned off without restoring the position saved when it was enabled.
			mEnvironmentManager.FreeCamDisabled();
            camera.mIsFreeCam = false;
        }
		#endregion // Free Cam


        #region FrameRate
        public void LockFrameRate()
		{
            // 333333 ticks is 33.3333 ms, giving 30 fixed updates per second with vsync on.
            base.IsFixedTimeStep = true;
            mGraphics.SynchronizeWithVerticalRetrace = true;
            base.TargetElapsedTime = System.TimeSpan.FromTicks(333333L);
        }

        public void UnlockFrameRate()
		{
            // Switches to a variable step without vsync. TargetElapsedTime keeps its last value.
            base.IsFixedTimeStep = false;
            mGraphics.SynchronizeWithVerticalRetrace = false;
        }

		public float GetFrameBasedTimer( GameTime game_time, float timer )
		{
			// Returns the timer unchanged; game_time is not read.
			return (timer);
		}
		#endregion // FrameRate




		#region Main Menu
		public void DrawFESelector_MainMenu(SpriteBatch sprite_batch, int x_pos, int y_pos)
		{
			// Delegates to the main menu, so it needs global assets loaded.
			mMainMenu.DrawFESelector(sprite_batch, x_pos, y_pos);
		}

		public void UpdateFESelectorTransparency_MainMenu(GameTime game_time)
		{
			// Update calls this every frame once global assets exist.
			mMainMenu.UpdateFESelectorTransparency(game_time);
		}
		#endregion // Main Menu




		#region Guide
		/// <summary>
		/// This will be be called if the user has the guide interface showing.
		/// It will stop the sound and things if it is visible.
		/// </summary>
		public void GuideIsUp_PauseGame(GameTime game_time)
		{
			if (mGamerServices != null)
			{
				// Audio is stopped and paused only on the first guide frame. The flag then keeps
				// later frames from repeating it.
				if (mGameIsPausedBecauseOfGuide == false)
				{
					if (mcAudioManager != null)
					{
						mcAudioManager.StopAllAudioExceptMusic();
						mcAudioManager.PauseAllAudio();
					}
				}

				mGameIsPausedBecauseOfGuide = true;
			}
		}
		#endregion // Guide


		#region Controller
		public void ControllerDisconnected_PauseGame(GameTime game_time)
		{
			// Does nothing while already paused for a disconnect.
			if (mGameIsPausedBecauseOfControllerDisconnect == false)
			{
				if (mGameState == Actions.GAMESTATE_GAME)
				{
					// In game, the pause menu opens if it is closed, non-music audio stops and the
					// rest pauses.
					if (mPauseMenu.IsEnabled() == false)
					{	// If the pause menu isn't already enabled, the player is in the game, toggle the pause menu on
						mPauseMenu.Toggle(game_time);
					}
					
					mcAudioManager.StopAllAudioExceptMusic();
					mcAudioManager.PauseAllAudio();
					
					mGameIsPausedBecauseOfControllerDisconnect = true;
				}
				else
				{
					// Outside the game, the pause applies only while the guide is up for a
					// required sign-in. Other states carry on with no pad.
					if (Guide.IsVisible == true && IsSignInRequired() == true)
					{
						// The user is not in the game, meaning it IS SIGNING IN!
						// If the selected controller is disconnected, find another one to assign there, otherwise, the user will get stuck in
						// a non-user controlable pause loop
						mDisconnectedControllerIndexDuringSignIn = GetPlayerIndex();
						// Falls back to pad One, then switches back to the lost index if any of
						// the four slots has a signed-in gamer. With no one signed in, the index
						// stays One.
						SetPlayerIndex(PlayerIndex.One);
						for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; ++i)
						{
							if (SignedInGamer.SignedInGamers[i] != null)
							{
								SetPlayerIndex(mDisconnectedControllerIndexDuringSignIn);
								break;
							}
						}

						mGameIsPausedBecauseOfControllerDisconnect = true;
					}
				}
			}
		}
		#endregion // Controller




        #region Garbage Collection
        public void Request_GarbageCollection()
        {
            // Deferred so the collection runs at the start of the next Update, not in the middle
            // of the caller.
            mDoGarbageCollectionNextFrame = true;
        }


        private void Do_GarbageCollection()
        {
            mDoGarbageCollectionNextFrame = false;

            // Collect, wait for finalizers, then collect again. The second pass reclaims objects
            // whose finalizers just ran.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();


            float allocated_memory_in_KB = (System.GC.GetTotalMemory(false) / 1024.0f);
            // The remaining heap size in KB, one decimal place, is shown as a status message.
            DisplayWhatsBeingLoaded("GC KB Allocated: " + allocated_memory_in_KB.ToString("0.0", System.Globalization.CultureInfo.CurrentCulture) );
        }
        #endregion // Garbage Collection




		#region Overlay
		#region Fade to/from Black
		public void DoFadeToBlack(float speed, int fade_to_black_return_function)
		{
            // Black and white fades share DoFadeToBlack; only the texture chosen beforehand
            // differs.
            SetFadeToBlackTextureToUse_Black();
			mFadeToBlackSystem.DoFadeToBlack(speed, fade_to_black_return_function);
		}

        public void DoFadeToWhite(float speed, int fade_to_black_return_function)
        {
            SetFadeToBlackTextureToUse_White();
            // Sets the white texture, then starts the same fade used for black.
            mFadeToBlackSystem.DoFadeToBlack(speed, fade_to_black_return_function);
        }

		public void DoFadeFromBlack(float speed)
		{
			mFadeToBlackSystem.DoFadeFromBlack(speed);
		}



		public bool IsFadeToBlackSystemActive()
		{
			// This is the one fade query that is valid before global assets load; it reports false
			// until then.
			if (mGlobalAssetsLoaded == false)
			{
				return (false);
			}
			
			
			// Delegates to the fade system once global assets exist.
			return (mFadeToBlackSystem.IsActive());
		}

		public bool IsFadingToBlack()
		{
			return (mFadeToBlackSystem.IsFadingToBlack());
		}

		public bool IsFadingFromBlack()
		{
			return (mFadeToBlackSystem.IsFadingFromBlack());
		}


		public bool IsFadeToBlackFullyBlack()
		{
			// Dereferences the fade system without checking global assets.
			return (mFadeToBlackSystem.IsFullyBlack());
		}

        private void SetFadeToBlackTextureToUse_Black()
        {
            mFadeToBlackSystem.SetFadeToBlackTextureToUse_Black();
        }

        private void SetFadeToBlackTextureToUse_White()
        {
            mFadeToBlackSystem.SetFadeToBlackTextureToUse_White();
        }

        public void EnableDimScreen()
        {
            // Dimming is handled entirely by the fade system.
            mFadeToBlackSystem.EnableDimScreen();
        }

        public void DisableDimScreen()
        {
            mFadeToBlackSystem.DisableDimScreen();
        }

        public bool IsDimScreenEnabled()
        {
            return (mFadeToBlackSystem.IsDimScreenEnabled());
        }
		#endregion // Fade to/from Black
		#endregion // Overlay


		#region Camera Shake Support
		public void DoCameraShake(float magnitude, float duration)
		{
		}
		#endregion // Camera Shake Support


		#region Controller
        #region SetPlayerIndex
        public void SetPlayerIndex(PlayerIndex index)
        { 
            // Input stick queries read GamePad state for this index.
            mPlayerIndex = index;
        }
        #endregion // SetPlayerIndex

        #region GetPlayerIndex
        public PlayerIndex GetPlayerIndex()
        {
            return (mPlayerIndex);
        }
        #endregion // GetPlayerIndex


		public void PressStartActivated(PlayerIndex index)
		{
			// The pad that pressed start becomes the active player index before the online manager
			// is told.
			SetPlayerIndex(index);
			mOnlineManager.PressStartActivated();
		}
		#endregion // Controller


        #region Rich Presence
        public void SetRichPresence( GamerPresenceMode mode )
        {
            SignedInGamer signed_in_gamer = GetSignedInGamer();

            // Does nothing when no gamer is signed in.
            if ( signed_in_gamer != null )
            {
                signed_in_gamer.Presence.PresenceMode = mode;
            }
        }
        #endregion // Rich Presence


        #region SyncManager
		public void InitiateSyncManagerToStart()
		{
			mOnlineManager.InitiateSyncManagerToStart();
		}


		public void StopSyncManager()
		{
			// Tolerates a released online manager.
			if (mOnlineManager != null)
			{
				mOnlineManager.StopSyncManager();
			}
		}


        public bool IsSyncManagerEnabled()
		{
			// Dereferences the online manager without checking for null.
			return (mOnlineManager.IsSyncManagerEnabled());
		}

		public bool IsSyncManagerStopping()
		{
			return (mOnlineManager.IsSyncManagerStopping());

		}


		public void PauseSyncManager( bool state )
		{
			if (mOnlineManager != null)
			{
				mOnlineManager.PauseSyncManager(state);
			}
		}

		public bool IsSyncManagerPaused()
		{
			if (mOnlineManager == null)
			{
				// With no online manager, the sync manager is reported as paused.
				return true;
			}

			return (mOnlineManager.IsSyncManagerPaused());
		}


		public void SetSleepDurationTime_ForMenus()
		{
			mOnlineManager.SetSleepDurationTime_ForMenus();
		}

		public void SetSleepDurationTime_ForGame()
		{
			mOnlineManager.SetSleepDurationTime_ForGame();
		}


		public int GetBytesPerSecondSent()
		{
			if (mOnlineManager != null)
			{
				return mOnlineManager.GetBytesPerSecondSent();
			}

			// Returns 0 when there is no online manager.
			return 0;
		}
        #endregion // SyncManager


		#region Signed In Gamer
		public SignedInGamer GetSignedInGamer()
		{
			// Depends on the online manager, which exists only after LoadGlobalAssets.
			return mOnlineManager.GetSignedInGamer();
		}

		public string GetSignedInGamerTag()
		{
			return mOnlineManager.GetSignedInGamerTag();
		}
		#endregion // Signed In Gamer




		#region IsUserOnline
		public bool IsUserSignedInToLive()
		{
            SignedInGamer signed_in_gamer = mOnlineManager.GetSignedInGamer();

			// True only for a signed-in gamer who is also signed in to Live.
			if (signed_in_gamer != null && signed_in_gamer.IsSignedInToLive)
			{
				return (true);
			}

			return (false);
		}
		#endregion // IsUserOnline


		#region Buy Game
		public bool CanUserBuyGame()
		{
			SignedInGamer signed_in_gamer = GetSignedInGamer();

			// Needs a Live sign-in and the purchase privilege.
			if (signed_in_gamer != null && signed_in_gamer.IsSignedInToLive && signed_in_gamer.Privileges.AllowPurchaseContent == true)
			{
				return (true);
			}

			return (false);
		}


		public void BuyGame()
		{
			// The marketplace is opened only when the guide is closed. If that call throws, the
			// method returns without starting sync.
			if (Guide.IsVisible == false)
			{
				try
				{
					Guide.ShowMarketplace(GetPlayerIndex());      // Might (should) exit the application (boot to marketplace)
				}
				catch (System.Exception)
				{
					// Can't buy the game. Oh well, cope with it.
					return;
				}
			}

			// Sync starts after the marketplace call, and also when the guide was already open.
			InitiateSyncManagerToStart();
		}
		#endregion // Buy Game





        #region SaveLoad
		public bool SaveGame(GameTime game_time)
		{
			// Scores are added and saved before the player data. The return value reflects only
			// the player-data save.
			AddScoreToList();
			SaveScore();

			// Do the regular saving of the player data
			bool status = mSaveLoadManager.SaveGame(game_time);
			
			return (status);
		}

		public bool LoadGame(GameTime game_time)
		{
            REGISTRY_DEBUG_SetSetting("LoadGame() - BEGIN");

            // If load fails or NO load file, we'll create the default one.
		    bool status = false;
            // With no save on disk the status stays false, and the fallback below loads the
            // default environment.
            if (mSaveLoadManager.DoesSaveGameExist() == true)
            {
				// The loader thread runs across the environment and save loads and is stopped
				// before returning.
				SetupBackgroundLoadingThread(game_time);
				// The saved environment is read while the loading thread runs.
				EnvironmentManager.eEnvironments environment = mSaveLoadManager.LoadGamesCurrentEnviornment(game_time);


				environment = EnvironmentManager.eEnvironments.ENVIRONMENT_1;

                if (environment == EnvironmentManager.eEnvironments.ENVIRONMENT_1)
                {
                    mEnvironmentManager.LoadEnvironment_1(this, game_time);
                }
                else
                {
                    mEnvironmentManager.LoadEnvironment_1(this, game_time);          // Default to this one
                }



                // Defaults are set first so loaded values overwrite them; anything the save lacks
                // keeps its default.
                SetAllGameValuesToDefault(game_time);

                // Loads the save data after the environment and defaults are in place.
                status = mSaveLoadManager.LoadGame( game_time );

				// The loader thread is joined before returning.
				StopBackgroundLoadingThread();
            }
            
            // Load this one if we fail, this has fresh values for everything
            if ( status == false )
            {
				// Also reached when a save exists but mSaveLoadManager.LoadGame returned false.
				// Environment 1 is then loaded after the earlier environment load.
				mEnvironmentManager.LoadEnvironment_1(this, game_time);
            }
            


            REGISTRY_DEBUG_SetSetting("LoadGame() - END.  success = " + status);
            return (status);
        }


        #region Save/Load
		public bool DoesSaveGameExist()
		{
			// Dereferences the save manager, so it needs global assets.
			return mSaveLoadManager.DoesSaveGameExist();
		}


		/// <summary>
		/// Serializes the game's state with the specified reader.
		/// </summary>
		public void Serialize(GameTime game_time, BinaryReader reader, BinaryWriter writer)
		{
			// The version is read or written first. On a read, nothing further is read here.
			bool status = false;
			string version_number = "";
			status = Serialize_GetVersionNumber(reader, writer, ref version_number);
			AppendRegistryInfoToDebugInfoFile("Save file version number: " + version_number);


			// If the version number is wrong, we'll need to rebuild the entire save file so exit.
			if (status == false)
			{
				// If the version number is wrong in the save file, just do a reinitialization
				MainMenu_SetMainMenuFreshFromASaveGame(game_time);

				return;
			}
			
			if (writer != null)
			{
				// When writing, "fin." follows the version string as the end marker.
				writer.Write("fin.");
			}
		}

		/// <summary>
		/// Serializes the version number to the specified reader/writer.
		/// </summary>
		private bool Serialize_GetVersionNumber(BinaryReader reader, BinaryWriter writer, ref string version_number)
		{
			bool status = false;

			// This marker string read from a save is treated as the current version.
			const string LB_DEBUG_VERSION_NUMBER = "SIM_ENGINE";


			// The writer takes priority. If both are null, the read throws and the catch returns
			// false, as do a truncated stream and other read errors.
			try
			{
				if (writer != null)
				{
					writer.Write(ASK_MY_AVATAR_SAVE_GAME_VERSION);
					status = true;
				}
				else
				{
					version_number = reader.ReadString();
					if (version_number == LB_DEBUG_VERSION_NUMBER)
					{
						version_number = ASK_MY_AVATAR_SAVE_GAME_VERSION;
					}

					status = true;
				}
			}
			catch
			{
				status = false;
			}

			return (status);
		}


		public void HandleTheUsersGamertagChanging(GameTime game_time)
		{
			// Then, save the "invalid file header" to prevent users from changing their gamertag
			mPlayField.HandleTheUsersGamertagChanging(game_time);
			// Options are saved after the play field handles the change, and the last load result
			// is then forced to success.
			SaveGameOptions();
			mLastLoadOptionResults = SaveLoadManager.eLoadGameResults.LOAD_GAME_RESULT__SUCCESS;
		}

		public bool DeleteGame()
		{
			bool status = mSaveLoadManager.DeleteGame();
			
			return (status);
		}
		#endregion // Save/Load




        #region Options
        public void SaveGameOptions()
        {
			mSaveLoadManager.SaveGameOptions();
        }

        public SaveLoadManager.eLoadGameResults LoadGameOptions()
        {
			return mSaveLoadManager.LoadGameOptions();
        }


        public void LoadAllData()
        {
            DisplayWhatsBeingLoaded("LoadAllData()");


            // Options load every call; the block below runs once per press-start visit.
            mLastLoadOptionResults = LoadGameOptions();

            #region Leaderboards/Scores and Online Stuff
			if (mScoresAlreadyLoadedAtPressStartScreen == false)
			{
				LoadScores();                       // Load the scores! MASSIVELY IMPORTANT!

				#region HACKHACK - Force Game to Save Scores on a GAME_STATE change to Main Menu
                // reset questions
                mPlayField.mQuestionManager.BuildQuestionsAvailable();

                // With avatars pending, the avatar loader's content is loaded alongside the
                // scores.
                if (mAvatarsNeedToBeLoaded == true)
                {
						mAvatarManager.mAvatarLoader.LoadContent();           // Need this line
				}
				#endregion // HACKHACK - Force Game to Save Scores on a GAME_STATE change to Main Menu


				// Set last, so a failure partway through lets the next call try again.
				mScoresAlreadyLoadedAtPressStartScreen = true;
			}
			#endregion // Leaderboards/Scores and Online Stuff
		}
        #endregion // Options


		#region GetViewPort
		public Viewport GetViewPort()
		{
			// Returns the device's current viewport, the same one Update reads for the aspect
			// ratio.
			return (mGraphics.GraphicsDevice.Viewport);
		}

		private void SetViewPort()
		{
			// The viewport defines the portion of the render target that will be affected by subsequent drawing.
			Viewport v = new Viewport(0, 0,
			        mGraphics.PreferredBackBufferWidth,
                    mGraphics.PreferredBackBufferHeight);

			// The viewport covers the whole preferred back buffer from the origin.
			mGraphics.GraphicsDevice.Viewport = v;
		}
		#endregion // GetViewPort



		#region Object File Checks
		/// <summary>
		/// Check whether the save/load manager is busy.
		/// </summary>
		public bool IsSaveLoadManagerBusy()
		{
			if (mSaveLoadManager == null)
			{
				// A missing save manager counts as not busy.
				return (false);
			}

			return (mSaveLoadManager.IsBusy());
		}
		#endregion // Object File Checks
        #endregion // SaveLoad





		#region Exit Program
		/// <summary>
		/// When the game exits, clean up all the systems being used.
		/// QUitting App - Quit/Kill System
		/// </summary>
		protected override void OnExiting(Object sender, ExitingEventArgs args)
		{
            // Only forwards to the base class.
            base.OnExiting(sender, args);
        }
        #endregion // Exit Program
        
        
        #region EXIT GAME
		public void EXIT_GAME()
		{
			// Set first so the later UnloadContent lets the game end instead of rebooting to the
			// splash.
			mGameIsExiting = true;         // Have game cleanup, go back to beginning (similar to Game_Reset())
            

            // If the screen is not fully black yet, a fade starts with the exit code; otherwise
            // Exit is called now. Both paths need the fade system from global assets.
            if (IsFadeToBlackFullyBlack() == false)
            {
                DoFadeToBlack(FADE_TO_BLACK_SPEED__NORMAL, FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_EXIT_GAME);
            }
            else
            {
                Exit();
            }
		}
		#endregion // EXIT GAME


        #region Online Leaderboard Manager
		public OnlineDataSyncManager GetSyncManager()
		{
			// Dereferences the online manager without a null check.
			return mOnlineManager.GetSyncManager();
		}
        #endregion // Online Leaderboard Manager

        #region Stop Managers
		public void StopOnlineManagers()
		{
			if (mOnlineManager != null)
			{
				// Tolerates a missing online manager.
				mOnlineManager.GameIsExiting();
			}
		}
        #endregion // Stop Managers
        
        #region CalculateHorizontalScreenPositionBasedOnResolution
        public float CalculateHorizontalScreenPositionBasedOnResolution(float orig_pos)
        {
            // Returns its argument unchanged, as do the other resolution helpers down to
            // ScaleWidthToFitWithinResolution_ForFullScreenTextures.
            return (orig_pos);
        }
        #endregion // CalculateHorizontalScreenPositionBasedOnResolution

        #region CalculateVerticalScreenPositionBasedOnResolution
        public float CalculateVerticalScreenPositionBasedOnResolution(float orig_pos)
        {
            return (orig_pos);
        }
        #endregion // CalculateVerticalScreenPositionBasedOnResolution
        
        #region ScaleWidthBasedOnResolution
        public int CalculateWidthBasedOnResolution_ForLowResTextures(int orig_width)
        {
            return (orig_width);
        }
        #endregion // ScaleWidthBasedOnResolution


        #region CalculateHeightBasedOnResolution_ForLowResTextures
        public int CalculateHeightBasedOnResolution_ForLowResTextures(int orig_height)
        {
            return (orig_height);
        }
        #endregion // CalculateHeightBasedOnResolution_ForLowResTextures


        #region ScaleWidthBasedOnResolution_ForHighResTextures
        public int CalculateWidthBasedOnResolution_ForHighResTextures(int orig_width)
        {
            return (orig_width);
        }
        #endregion // ScaleWidthBasedOnResolution_ForHighResTextures


        #region CalculateHeightBasedOnHighResolutionTextures
        public int CalculateHeightBasedOnResolution_ForHighResTextures(int orig_height)
        {
            return (orig_height);
        }
        #endregion // CalculateHeightBasedOnHighResolutionTextures
        
        #region ScaleWidthToFitWithinResolution_ForFullScreenTextures
        /// <summary>
        /// Get the width for text that draws to the screen.
        /// Only to be used by full screen textures!
        /// </summary>
        // Usage: int width = ScaleWidthToFitWithinResolution_ForFullScreenTextures( WIDTH );
        public int ScaleWidthToFitWithinResolution_ForFullScreenTextures(int orig_width)
        {
            // Returns the width unchanged.
            return (orig_width);
        }
        #endregion // ScaleWidthToFitWithinResolution_ForFullScreenTextures
        

        #region CONSOLE PRINT
        public void ConsolePrint(string text)
        {
            // Each call adds a line and moves the block down 20 pixels. Past 600, the position
            // steps back and the string restarts with only this text. From Y 0, the 31st call
            // reaches 620 and triggers this.
            gConsolePrint_String = gConsolePrint_String + "\n" + text;
            gConsolePrint_YPos += 20;


            if (gConsolePrint_YPos > 600)
            {
                gConsolePrint_YPos -= 20;
                gConsolePrint_String = text;

            }
        }
        #endregion // CONSOLE PRINT


		#region DEBUG
		private void DumpGraphicsInfo(object obj)
        {
        }
        #endregion // DEBUG


		#region Debug - Registry Debug Settings
		public void REGISTRY_DEBUG_SetSetting(string str)
		{
		}

		private void DeleteDebugInfoFile()
		{
		}

		public void AppendRegistryInfoToDebugInfoFile(string str)
		{
		}
		#endregion // Debug - Registry Debug Settings


		#region GameSuspended
		public bool IsGameSuspended()
		{
			return (false);
		}
		#endregion // GameSuspended


        #region Initialization
		#region ShouldUseHiDefAssets
		public bool ShouldUseHiDefAssets()
		{
            // True only above 1280 wide. 1920x1080 gives true and 1280x720 false.
            if ( gScreenSize_Width > MIN_SCREEN_SIZE_WIDTH )
			{
				return true;
			}
			
			return false;
		}


        public bool ShouldUseHiDefAssets_ForText()
		{
            // Needs a width above 1280 and a height above 900. 1600x900 gives false because 900 is
            // not above 900.
            if ( (gScreenSize_Width > MIN_SCREEN_SIZE_WIDTH) && (gScreenSize_Height > 900) )
			{
				return (true);
			}

			return (false);
		}
		#endregion // ShouldUseHiDefAssets


        #region Signed In Gamer
        public bool IsSignInRequired()
        {
            // Read from the online manager, so it needs global assets.
            return (mOnlineManager.mSignInRequired);
        }
        #endregion // Signed In Gamer
        #endregion // Initialization



        #region Game-Base Save Game/Existing Saved Games Manager
        public bool DoesGameNeedToSaveScores()
        {
            bool status = false;
            if (GetScores() != null)
            {
                // The score container's own flag must be true.
                status = GetScores().LIST_CONTAINER_DoesGameNeedToSaveScores();
            }


            // Both the container flag and mSaveRequired must be true. SaveScore clears
            // mSaveRequired.
            status = status && mSaveRequired;

            return (status);
        }


        public void SetGameNeedsToSaveScores(bool state)
        {
            mSaveRequired = state;
        }
        #endregion // Game-Base Save Game/Existing Saved Games Manager



        #region Toggle
		public void ToggleFullScreen()
		{
			// The state about to be entered is logged before the toggle.
			if (mGraphics.IsFullScreen == true)
			{
				REGISTRY_DEBUG_SetSetting("ToggleFullScreen( false )");
			}
			else
			{
				REGISTRY_DEBUG_SetSetting("ToggleFullScreen( true )");
			}


			mGraphics.ToggleFullScreen();
			// ApplyChanges makes the toggle take effect on the device.
			mGraphics.ApplyChanges();
		}

		public void ToggleDebugMenu()
		{
			mDebugMenu.Toggle();
		}

		public void ToggleFrameRateCounter()
		{
			mForceFrameRateCounterOn = !mForceFrameRateCounterOn;
		}

		public void ToggleCollisionBoxes()
		{
			// The debug render manager is created once and then added to or removed from the scene
			// on each toggle.
			mDisplayCollisionBoxes = !mDisplayCollisionBoxes;

			if (mDisplayCollisionBoxes == true)
			{
				if (_debugRenderManager == null)
				{
					_debugRenderManager = new SynapseGaming.LightingSystem.Rendering.DebugRenderManager(mSceneInterface);
				}
				mSceneInterface.AddManager(_debugRenderManager);
			}
			else
			{
				if (_debugRenderManager != null)
				{
					mSceneInterface.RemoveManager(_debugRenderManager);
				}
			}
		}


        public void ToggleShadows()
        {
			// Flips between the two presets using the running-slowly flag.
			if (mSunburnSettingsSetForRunningSlowly == false)
			{
				SetSunburnPreferencesBasedOnRunningSlowly();
			}
			else
			{
				SetDefaultSunburnPreferences();
			}
        }
        #endregion // Toggle


        #region Pause Menu Requested
        public void PauseMenuRequested(GameTime game_time)
        {
            // No pause toggling while any fade runs. Input is flushed so the press that opened the
            // menu does not also act inside it.
            if (IsFadeToBlackSystemActive() == false)     // No Pausing Menu while quitting
            {
                FlushKeyboardAndController();
                TogglePauseMenu(game_time);
            }
        }
        #endregion // Pause Menu Requested





        #region Storage Device Disconnected
        public bool IsStorageDeviceDisconnected()
        {
            // Dereferences the save manager.
            return (mSaveLoadManager.IsStorageDeviceDisconnected());
        }
        #endregion // Storage Device Disconnected



        #region Draw Copyright Fadeout Screen
        #region DrawStringWithShadow
        public void DrawStringWithShadow(SpriteBatch sprite_batch, SpriteFont font, string text, Vector2 screen_pos, Color color)
        {
            Color shadow_color = Color.Black;
            // Color equality compares all four channels, so only an opaque black text gets a gray
            // shadow. For other text the shadow is black, with the text's alpha.
            if ( color == Color.Black )
            {
                shadow_color = Color.Gray;
            }
            shadow_color.A = color.A;

            // screen_pos is a struct copy, so shifting it by (1,1) for the shadow and back does
            // not change the caller's vector. The text is drawn last, over its shadow.
            screen_pos.X = screen_pos.X + 1;
            screen_pos.Y = screen_pos.Y + 1;
            sprite_batch.DrawString(font, text, screen_pos, shadow_color);

            screen_pos.X = screen_pos.X - 1;
            screen_pos.Y = screen_pos.Y - 1;
			sprite_batch.DrawString(font, text, screen_pos, color);
        }
        #endregion // DrawStringWithShadow
        #endregion // Draw Copyright Fadeout Screen



        #region Position Based On Resolution


        #region IsMenuOnPressStartScreen
        public bool IsMenuOnPressStartScreen()
        {
            // True only in the press-start state. Update uses this to skip the
            // controller-disconnect pause there.
            return (mGameState == Actions.GAMESTATE_PRESS_START_SCREEN);
        }
        #endregion // IsMenuOnPressStartScreen

        #region ResetToFullMenu
        public void MainMenu_ResetToFullMenu()
        {
            // Delegates to the main menu.
            mMainMenu.ResetToFullMenu();
        }
        #endregion // ResetToFullMenu

        #region SetMainMenuFreshFromASaveGame
        public void MainMenu_SetMainMenuFreshFromASaveGame(GameTime game_time)
        {
            mMainMenu.SetMainMenuFreshFromASaveGame(game_time);
        }
        #endregion // SetMainMenuFreshFromASaveGame

        #endregion // Position Based On Resolution

        #region DrawCompanyFullscreenLogo
        public void DrawCompanyFullscreenLogo(SpriteBatch sprite_batch)
        {
            // Needs the splash screen, which UnloadGlobalAssets sets to null until
            // ResetOnFreshBoot recreates it.
            mSplashScreen.DrawCompanyFullscreenLogo(sprite_batch);
        }
        #endregion // DrawCompanyFullscreenLogo



        #region DrawGameLogo
        public void DrawGameLogo(SpriteBatch sprite_batch)
        {
            mMainMenu.DrawGameLogo(sprite_batch);
        }
        #endregion // DrawGameLogo
        
        public Texture2D GetmMessageDialogTexture()
		{
			return mMessageDialog.GetmMessageDialogTexture();
		}


        #region Initial Selection
        public bool IsInitialButtonPressedOnCleanMenu()
        {
            return mMainMenu.IsInitialButtonPressedOnCleanMenu();
        }
        #endregion // Initial Selection

        #region GetFadeToBlackTexture
        public Texture2D GetFadeToBlackTexture()
        {
            // Returns the fade system's current texture field.
            return mFadeToBlackSystem.mFadeToBlackTexture;
        }
        #endregion // GetFadeToBlackTexture



        #region GetScoreboardTexture
        public Texture2D GetScoreboardTexture()
        {
            return mMainMenu.GetScoreboardTexture();
        }
        #endregion // GetScoreboardTexture



        #region Splashscreen
        public void UnloadContentManager_SPLASHSCREEN()
        {
            mSplashScreen.UnLoadContentManager_SPLASHSCREEN();
        }
        #endregion // Splashscreen
        

        #region ScreenShot
        public void RequestScreenShot()
        {
            // The screenshot is taken during the next Draw.
            mTakeScreenShotNextFrame = true;
        }
 
        public void TakeScreenShot()
        {
            mTakeScreenShotNextFrame = false;
            // Draw runs again with a zeroed GameTime to render a frame before the save manager
            // captures it.
            this.Draw(new GameTime());
            // The counter goes into the file name, giving "... Image 0.jpg", then "... Image
            // 1.jpg".
            string file_name_screenshot = "ASK MY AVATAR Image " + mScreenShotCounter + ".jpg";
            mSaveLoadManager.TakeScreenShot(file_name_screenshot);
            mScreenShotCounter++;
        }
        #endregion // ScreenShot



        #region mFESelectorTransparency
        public float Get_mFESelectorTransparency()
        {
            return mMainMenu.mFESelectorTransparency;
        }
        #endregion // IsFESelectorActive



        #region IsTrialMode
        public bool IsTrialMode()
        {
            return Guide.IsTrialMode;
        }
        #endregion // IsTrialApp
        
        #region ShouldPlayerBeAbleToSeeHisInsideScoring
        public void Determine_IsPlayerAllowedToSeeDetailedOnlineInfo()
        {
            string gamer_tag = GetSignedInGamerTag();
            // Detailed info is granted only when the gamertag exactly equals one of four fixed
            // strings; every other tag clears it.
            if ((gamer_tag == ASK_MY_AVATAR_SERVER_NAME) ||
                (gamer_tag == GALDETIX_SERVER_NAME) ||
                (gamer_tag == "PlayerTagOne") ||
                (gamer_tag == "PlayerTagTwo")
                )
            {
                Set_IsPlayerAllowedToSeeDetailedOnlineInfo(true);
            }
            else
            {
                Set_IsPlayerAllowedToSeeDetailedOnlineInfo(false);
            }
        }

        static void Set_IsPlayerAllowedToSeeDetailedOnlineInfo(bool state)
        {
            // Static, so the value is shared across instances.
            mIsPlayerAllowedToSeeDetailedOnlineInfo = (state);
        }

        static public bool Get_IsPlayerAllowedToSeeDetailedOnlineInfo()
        {
            return mIsPlayerAllowedToSeeDetailedOnlineInfo;
        }
        #endregion // ShouldPlayerBeAbleToSeeHisInsideScoring
        #region AddScoreToList
        public void AddScoreToList()
        {
            // Adds the current score through the main menu's scoreboards.
            mMainMenu.GetScoreboards().AddScoreToList();
        }

        public void AddScoreToList(int listIndex, TopScoreEntry entry)
        {
            // Adds an explicit entry to one list by index.
            mMainMenu.GetScoreboards().AddScoreToList(listIndex, entry);
        }
        #endregion // AddScoreToList

        #region Run Tests
        public void DEBUG_DeleteScoreFile()
        {
            mSaveLoadManager.DEBUG_DeleteScoreFile();
        }

        public void DEBUG_PopulateRandomScoreEntries()
        {
            mMainMenu.GetScoreboards().DEBUG_PopulateRandomScoreEntries();
        }

        public void DEBUG_VerifyAllQuestions()
        {
            // Every question index from 0 to Count-1 is requested with the second argument true.
            for (int question_index = 0; question_index < mPlayField.mQuestionManager.mQuestions.Count; question_index++)
            {
                mPlayField.mQuestionManager.GetQuestionFromIndex(question_index, true);
            }
        }
        #endregion // DEBUG
        
        #region Clear Scores
        public void ClearScores()
        {
            // Only clears when a score container exists.
            if (GetScores() != null)
            {
                GetScoreboards().ClearScores();
            }
        }


        public void ResetScores()
        {
            if (GetScores() != null)
            {
                // ResetScores rebuilds the lists, whereas ClearScores only empties them.
                GetScoreboards().CreateScores();
            }
        }
        #endregion // Clear Scores
        
        #region GetScoreboards
        public Scoreboards GetScoreboards()
        {
            // All score access goes through the main menu, so it needs global assets.
            return (mMainMenu.GetScoreboards());
        }


        public TopScoreListContainer GetScores()
        {
            return (mMainMenu.GetScoreboards().GetScores());
        }


        #region SaveScore
        public void SaveScore()
        {
            // For three fixed gamertags, the "Saving..." overlay shows for two seconds.
            if ((GetSignedInGamerTag() == ASK_MY_AVATAR_SERVER_NAME) ||
                (GetSignedInGamerTag() == GALDETIX_SERVER_NAME) ||
                (GetSignedInGamerTag() == "PlayerTagOne") 
                )
            {
                mDEBUG_ShowSavingMessage = true;
                mDEBUG_ShowSavingMessage_Timer = TimeSpan.Zero;
            }


            // The scores are saved, then mSaveRequired is cleared.
            mSaveLoadManager.SaveScore();
            SetGameNeedsToSaveScores(false);
        }
        #endregion // SaveScore

        #region DisplayLeaderBoards
        public bool LoadScores()
        {
            // Returns the save manager's load result.
            return mSaveLoadManager.LoadScores();
        }
        #endregion // DisplayLeaderBoards
        #endregion // GetScoreboards



        #region MySQL Server Name
        public static void SetServerName(string server_name)
        {
            // Static, so online code can set it without an instance.
            mServerName = server_name;
        }


        public string GetServerName()
        {
            return (mServerName);
        }
        #endregion // MySQL Server Name




        public int GetPercentageOfSameResponses(int question_index, QuestionManager.eQuestionState question_response, out int number_of_people_who_responded_to_this_question, out int number_of_friends_who_responded_the_same)
        {
            // If we're not signed in, don't accidentally route it to the same response as the player's
            if (IsUserSignedInToLive() == false)
            {
                // When not signed in, it reports one responder, no friends, and a count of 1.
                number_of_people_who_responded_to_this_question = 1;
                number_of_friends_who_responded_the_same = 0;
                return (1);
            }


            // Reads up to MAX_SCOREBOARD_ENTRIES_COUNT_PER_GAME_MODE entries from the start of the
            // full list; empty slots stay null.
            int entries_count = Globals.MAX_SCOREBOARD_ENTRIES_COUNT_PER_GAME_MODE;

            int offset = 0;

            TopScoreEntry[] entries = new TopScoreEntry[entries_count];
            GetScores().fillPageFromFullList(offset, 0, entries);

            int total_times_same_response_received = 0;
            number_of_people_who_responded_to_this_question = 0;
            number_of_friends_who_responded_the_same = 0;

            string current_user_gamertag = GetSignedInGamerTag();
            // Safe to dereference here because the Live check above ensures a signed-in gamer.
            FriendCollection friends = GetSignedInGamer().GetFriends();

            for (int index = 0; index < entries.Length; index++)
            {
                if (entries[index] != null)
                {
                    // If this entry hasn't even been READ by this user, don't even include it yet.
                    QuestionManager.eQuestionState local_user_state = mPlayField.mQuestionManager.GetQuestionState(entries[index].QuestionsInfo, question_index);
                    // Only YES or NO answers count as responders.
                    if ((local_user_state == QuestionManager.eQuestionState.QUESTION_STATE__RESPONSE_YES) || (local_user_state == QuestionManager.eQuestionState.QUESTION_STATE__RESPONSE_NO))
                    {
                        number_of_people_who_responded_to_this_question++;
                    }


                    // How many times has this specific response been been the selected response?
                    if (local_user_state == question_response)
                    {
                        // The return value is a count, not a percentage. For example, entries
                        // answered YES, NO and unanswered, with question_response YES, give 2
                        // responders and 1 match. A response value other than YES or NO can match
                        // without counting as a responder.
                        total_times_same_response_received++;

                        // A matching entry counts once as a friend at most.
                        foreach (FriendGamer friend in friends)
                        {
                            if (entries[index].Gamertag == friend.Gamertag)
                            {
                                number_of_friends_who_responded_the_same++;
                                break;
                            }
                        }
                    }
                }
            }

            return (total_times_same_response_received);
        }


        public string GetHighestGamerTag()
        {
            string gamer_tag = "";


            #region Determine Highest Score
            // Reads only the first entry of the full list; with no entries the result is "".
            int entries_count = 1;
            int offset = 0;

            TopScoreEntry[] entries = new TopScoreEntry[entries_count];
            GetScores().fillPageFromFullList(offset, 0, entries);

            if (entries[0] != null)
            {
                gamer_tag = entries[0].Gamertag;
            }
            #endregion // Determine Highest Score


            return (gamer_tag);
        }


        #region OnlineSystemMessage
        public static void SetOnlineSystemMessage(string message)
        {
            // Static; ResetToPressStartScreen clears it.
            mOnlineSystemMessage = message;
        }


        public string GetOnlineSystemMessage()
        {
            return (mOnlineSystemMessage);
        }
        #endregion // OnlineSystemMessage



        #region OnlineSystemMessage_Detailed
        public static void SetOnlineSystemMessage_Detailed(string message)
        {
            // Static; ResetToPressStartScreen clears it.
            mOnlineSystemMessage_Detailed = message;
        }


        public string GetOnlineSystemMessage_Detailed()
        {
            return (mOnlineSystemMessage_Detailed);
        }
        #endregion // OnlineSystemMessage_Detailed


        public bool IsFreeCamActive()
        {
            // Same flag IsDebugMenu_FreeCam reads.
            return (mDebugMenu.mDebugOption_FreeCam);
        }


        #region Camera
        public void SetCameraFOV( float fov )
        {
            // Sets the camera's FOV directly, without a transition.
            camera.SetCameraFOV(fov);
        }

        public void SetCameraFOVToReach( float fov, float fov_speed )
        {
            camera.SetCameraFOVToReach(fov, fov_speed);
        }

        
        public void SetCameraFOVToReach_IN_GAME(GameTime game_time)
        {
            // The camera moves toward the in-game FOV at speed 0.95, and its offsets move to their
            // default position and target.
            camera.SetCameraFOVToReach(Globals.CAMERA_FOV__IN_GAME, 0.95f);
            
            
            camera.TransitionTo( ref camera.mPositionOffsetInfo, TPSCamera.PositionOffset, TPSCamera.tPositionOffsetInfo.mTRANSITION_TO_POSITION_DURATION, game_time );
            camera.TransitionTo( ref camera.mTargetOffsetInfo, TPSCamera.TargetOffset, TPSCamera.tPositionOffsetInfo.mTRANSITION_TO_TARGET_DURATION, game_time );
        }

        public void SetCameraFOVToReach_PAUSE_MENU(GameTime game_time)
        {
            // Nothing changes while the player is out of camera bounds.
            if ( camera.mPlayerOutOfCameraBounds == false )
            {
                camera.SetCameraFOVToReach(Globals.CAMERA_FOV__PAUSE_MENU, Globals.FOV_TRANSITION_SPEED_TO_FROM_PAUSE_MENU);


                camera.TransitionTo(ref camera.mPositionOffsetInfo, TPSCamera.PositionOffset_ForQuestion, TPSCamera.tPositionOffsetInfo.mTRANSITION_TO_POSITION_DURATION, game_time);
                camera.TransitionTo(ref camera.mTargetOffsetInfo, TPSCamera.TargetOffset_ForQuestion, TPSCamera.tPositionOffsetInfo.mTRANSITION_TO_TARGET_DURATION, game_time);
            }
        }

        public void SetCameraFOVToReach_QUESTIONS(GameTime game_time)
        {
            // Same as the pause menu but with the question FOV and speed. Nothing changes while
            // the player is out of bounds.
            if (camera.mPlayerOutOfCameraBounds == false)
            {
                camera.SetCameraFOVToReach(Globals.CAMERA_FOV__QUESTIONS, Globals.FOV_TRANSITION_SPEED_TO_FROM_QUESTIONS_MENU);


                camera.TransitionTo(ref camera.mPositionOffsetInfo, TPSCamera.PositionOffset_ForQuestion, TPSCamera.tPositionOffsetInfo.mTRANSITION_TO_POSITION_DURATION, game_time);
                camera.TransitionTo(ref camera.mTargetOffsetInfo, TPSCamera.TargetOffset_ForQuestion, TPSCamera.tPositionOffsetInfo.mTRANSITION_TO_TARGET_DURATION, game_time);
            }
        }

        
        float GetCameraFOV(GameTime game_time)
        {
            // Update uses this each frame to build the projection.
            return( camera.GetCameraFOV(game_time) );
        }

        public void ResetCameraFOV()
        {
            // Delegates to the camera.
            camera.ResetCameraFOV();
        }
        #endregion // Camera

        #region Avatar
        public void ResetBeforeEnviornmentChange()
        {
			// The play field is reset before the main menu.
			mPlayField.ResetBeforeEnviornmentChange();
			mMainMenu.ResetBeforeEnviornmentChange();
        }

        public void ReloadAfterEnviornmentChange()
        {
            // Reloads happen in order, then a full collection runs at once rather than next frame,
            // and the scene's object manager is optimized.
            mPlayField.ReloadAfterEnviornmentChange();
			mMainMenu.ReloadAfterEnviornmentChange();
            mAvatarManager.ReloadAfterEnviornmentChange();
            Do_GarbageCollection();
            mSceneInterface.ObjectManager.Optimize();
        }


        public void ClearAvatarsWordBubble(int avatar_index)
        {
            // Delegates by avatar index to the avatar manager.
            mAvatarManager.ClearAvatarsWordBubble(avatar_index);
        }


        public void AvatarManager_DisableAvatar(int avatar_index)
        {
            // An index of -1 is ignored.
            if (avatar_index != -1)
            {
                mAvatarManager.DisableAvatar(avatar_index);
            }
        }


        public AvatarManagerBase.tAvatarInfo GetAvatarInfo(int avatar_index)
        {
            // Returns the avatar manager's info struct for that index.
            return (mAvatarManager.GetAvatarInfo(avatar_index));
        }


        public void DisableAllAvatars()
        {
            mAvatarManager.DisableAllAvatars();
        }

        public void DisableAllAvatars_ExceptPlayer()
        {
            mAvatarManager.DisableAllAvatars();
        }


        public void EnableAvatar(int machine_index, int avatar_index, bool is_player_1)
        {
            mcAudioManager.EnableAvatar(machine_index);
        }

        public void DisableAvatar(int avatar_index)
        {
            mcAudioManager.DisableAvatar();
        }

        public void SetAvatarPositionAndRotation(int avatar_index, Vector3 position, float rotation)
        {
            // Delegates to the avatar manager.
            mAvatarManager.SetAvatarPositionAndRotation(avatar_index, position, rotation);
        }
        #endregion // Avatar




        #region Users Input Requests
		public bool IsUsersInputRequest_UP()
		{
            // Just-pressed only. Arrow keys, WASD and the D-pad are checked first, then the left
            // stick of the current player's pad, read fresh on every call.
            if (mInputManager.KeyWasJustPressed(Keys.Up) == true)
            {
                return (true);
            }
            else if (mInputManager.KeyWasJustPressed(Keys.W) == true)
            {
                return (true);
            }
			else if (mInputManager.ButtonWasJustPressed(Buttons.DPadUp) == true)
			{
				return (true);
			}

			if (mInputManager.LeftStickWasJustPushedUp(GamePad.GetState(GetPlayerIndex())) == true)
			{
                return (true);
			}

            return (false);
        }

        public bool IsUsersInputRequest_DOWN()
        {
            // Down uses the same order: arrow, S, D-pad, then the stick.
            if ( mInputManager.KeyWasJustPressed( Keys.Down ) == true )
			{
				return (true);
			}
            else if (mInputManager.KeyWasJustPressed(Keys.S) == true)
            {
                return (true);
            }
			else if ( mInputManager.ButtonWasJustPressed( Buttons.DPadDown ) == true )
			{
				return (true);
			}


			if (mInputManager.LeftStickWasJustPushedDown(GamePad.GetState(GetPlayerIndex())) == true)
			{
				return (true);
			}

			return (false);
		}

		public bool IsUsersInputRequest_LEFT()
		{
			// Left uses the same order: arrow, A, D-pad, then the stick.
			if ( mInputManager.KeyWasJustPressed( Keys.Left ) == true )
			{
				return (true);
			}
            else if (mInputManager.KeyWasJustPressed(Keys.A) == true)
            {
                return (true);
            }
			else if ( mInputManager.ButtonWasJustPressed(Buttons.DPadLeft) == true )
			{
				return (true);
			}
            

			if (mInputManager.LeftStickWasJustPushedLeft(GamePad.GetState(GetPlayerIndex())) == true)
			{
				return (true);
			}

            return (false);
		}

		public bool IsUsersInputRequest_RIGHT()
		{
            // Right uses the same order: arrow, D, D-pad, then the stick.
            if ( mInputManager.KeyWasJustPressed( Keys.Right ) == true )
			{
				return (true);
			}
            else if (mInputManager.KeyWasJustPressed(Keys.D) == true)
            {
                return (true);
            }
			else if ( mInputManager.ButtonWasJustPressed(Buttons.DPadRight) == true )
			{
				return (true);
			}
            


			if (mInputManager.LeftStickWasJustPushedRight(GamePad.GetState(GetPlayerIndex())) == true)
			{
				return (true);
			}
            
            return (false);
		}



		public bool IsUsersInputRequest_AutoRepeat_UP()
		{
			// Held-down checks for repeating. These cover arrows, D-pad and stick, but not the
			// WASD keys.
			if ( mInputManager.KeyIsDown( Keys.Up ) == true )
			{
				return (true);
			}
			else if ( mInputManager.ButtonIsDown(Buttons.DPadUp) == true )
			{
				return (true);
			}


			if (mInputManager.LeftStickIsPushedUp(GamePad.GetState(GetPlayerIndex())) == true)
			{
                return (true);
			}
            
            return (false);
		}

		public bool IsUsersInputRequest_AutoRepeat_DOWN()
		{
			// Held-down check for down: arrow, D-pad, then stick.
			if ( mInputManager.KeyIsDown( Keys.Down ) == true )
			{
				return (true);
			}
			else if ( mInputManager.ButtonIsDown(Buttons.DPadDown) == true )
			{
				return (true);
			}
            

			if (mInputManager.LeftStickIsPushedDown(GamePad.GetState(GetPlayerIndex())) == true)
			{
				return (true);
			}

			return (false);
		}

		public bool IsUsersInputRequest_AutoRepeat_LEFT()
		{
			// Held-down check for left: arrow, D-pad, then stick.
			if ( mInputManager.KeyIsDown( Keys.Left ) == true )
			{
				return (true);
			}
			else if ( mInputManager.ButtonIsDown(Buttons.DPadLeft) == true )
			{
				return (true);
			}
            

			if (mInputManager.LeftStickIsPushedLeft(GamePad.GetState(GetPlayerIndex())) == true)
			{
				return (true);
			}

			return (false);
		}

		public bool IsUsersInputRequest_AutoRepeat_RIGHT()
		{
			// Held-down check for right: arrow, D-pad, then stick.
			if ( mInputManager.KeyIsDown( Keys.Right ) == true )
			{
				return (true);
			}
			else if ( mInputManager.ButtonIsDown(Buttons.DPadRight) == true )
			{
				return (true);
			}
            

			if (mInputManager.LeftStickIsPushedRight(GamePad.GetState(GetPlayerIndex())) == true)
			{
				return (true);
			}

			return (false);
		}



        public bool IsUsersInputRequest_ANY_BUTTON()
        {
            // Keyboard
            if ( (mInputManager.KeyWasJustPressed(Keys.Enter) == true)
               || (mInputManager.KeyWasJustPressed(Keys.Space) == true) )
            {
                return (true);
            }

            // Controller
            if ( (mInputManager.ButtonWasJustPressed(Buttons.Start) == true)
                || (mInputManager.ButtonWasJustPressed(Buttons.A) == true)
                || (mInputManager.ButtonWasJustPressed(Buttons.B) == true)
               || (mInputManager.ButtonWasJustPressed(Buttons.X) == true)
                || (mInputManager.ButtonWasJustPressed(Buttons.Y) == true)
               )
            {
                return (true);
            }

            return (false);
        }
        #endregion // Users Input Requests





        #region Button Presses
        public bool KeyIsDown(Keys cKey)
        {
            // Held-key check forwarded to the input manager.
            return (mInputManager.KeyIsDown(cKey));
        }

        public bool ButtonIsDown(Buttons button)
        {
            return (mInputManager.ButtonIsDown(button));
        }


        public bool KeyIsDown(Keys cKey, float fTimeInSeconds)
        {
            // Passes the seconds threshold through to the input manager unchanged.
            return (mInputManager.KeyIsDown(cKey, fTimeInSeconds));
        }

        public bool ButtonIsDown(Buttons button, float fTimeInSeconds)
        {
            return (mInputManager.ButtonIsDown(button, fTimeInSeconds));
        }



        public bool KeyIsUp(Keys cKey)
        {
            return (mInputManager.KeyIsUp(cKey));
        }

        public bool ButtonIsUp(Buttons button)
        {
            return (mInputManager.ButtonIsUp(button));
        }




        public bool KeyWasJustPressed(Keys cKey)
        {
            // Forwards a just-pressed key check to the input manager.
            return (mInputManager.KeyWasJustPressed(cKey));
        }

        public bool ButtonWasJustPressed(Buttons button)
        {
            return (mInputManager.ButtonWasJustPressed(button));
        }



        public bool KeyWasJustReleased(Keys cKey)
        {
            return (mInputManager.KeyWasJustReleased(cKey));
        }

        public bool ButtonWasJustReleased(Buttons button)
        {
            return (mInputManager.ButtonWasJustReleased(button));
        }
        #endregion // Button Presses


        #region Joystick Pushes
        public bool LeftStickIsPushedUp(GamePadState gamepad)
        {
            // Stick queries take the caller's GamePadState rather than reading the pad themselves.
            return (mInputManager.LeftStickIsPushedUp(gamepad));
        }

        public bool LeftStickWasJustPushedUp(GamePadState gamepad)
        {
            return (mInputManager.LeftStickWasJustPushedUp(gamepad));
        }


        public bool LeftStickIsPushedDown(GamePadState gamepad)
        {
            return (mInputManager.LeftStickIsPushedDown(gamepad));
        }

        public bool LeftStickWasJustPushedDown(GamePadState gamepad)
        {
            return (mInputManager.LeftStickWasJustPushedDown(gamepad));
        }


        public bool LeftStickIsPushedLeft(GamePadState gamepad)
        {
            return (mInputManager.LeftStickIsPushedLeft(gamepad));
        }

        public bool LeftStickWasJustPushedLeft(GamePadState gamepad)
        {
            return (mInputManager.LeftStickWasJustPushedLeft(gamepad));
        }


        public bool LeftStickIsPushedRight(GamePadState gamepad)
        {
            return (mInputManager.LeftStickIsPushedRight(gamepad));
        }

        public bool LeftStickWasJustPushedRight(GamePadState gamepad)
        {
            return (mInputManager.LeftStickWasJustPushedRight(gamepad));
        }



        public bool RightStickIsPushedUp(GamePadState gamepad)
        {
            return (mInputManager.RightStickIsPushedUp(gamepad));
        }

        public bool RightStickWasJustPushedUp(GamePadState gamepad)
        {
            return (mInputManager.RightStickWasJustPushedUp(gamepad));
        }


        public bool RightStickIsPushedDown(GamePadState gamepad)
        {
            return (mInputManager.RightStickIsPushedDown(gamepad));
        }

        public bool RightStickWasJustPushedDown(GamePadState gamepad)
        {
            return (mInputManager.RightStickWasJustPushedDown(gamepad));
        }


        public bool RightStickIsPushedLeft(GamePadState gamepad)
        {
            return (mInputManager.RightStickIsPushedLeft(gamepad));
        }

        public bool RightStickWasJustPushedLeft(GamePadState gamepad)
        {
            return (mInputManager.RightStickWasJustPushedLeft(gamepad));
        }


        public bool RightStickIsPushedRight(GamePadState gamepad)
        {
            return (mInputManager.RightStickIsPushedRight(gamepad));
        }

        public bool RightStickWasJustPushedRight(GamePadState gamepad)
        {
            return (mInputManager.RightStickWasJustPushedRight(gamepad));
        }
        #endregion // Joystick Pushes

        #region Flush Keyboard And Controller
        public void FlushKeyboardAndController()
        {
            // Delegates to the input manager; PauseMenuRequested calls this before toggling.
            mInputManager.FlushKeyboardAndController();
        }
        #endregion // Flush Keyboard And Controller

        #region SetGamePadVibration
        public void SetGamePadVibration(float duration, float left_amount, float right_amount)
        {
            // Vibration is skipped when the player has turned it off.
            if (GetUserPreferences_ControllerVibration() == false)
            {
                return;
            }


            // Also skipped when the game was entered with the keyboard.
            if ( mUserIsEnteringGameWithKeyboard == true )
            {   // Debug feature. User has to exit to turn back on
                return;
            }
            

            mInputManager.SetGamePadVibration(duration, left_amount, right_amount);
        }
        #endregion // SetGamePadVibration

        #region Dead Zones
        public bool IsLeftStickInDeadZone()
        {
			// Returns the input manager's wait flag for the left stick.
			return (mInputManager.mcWaitForLeftStickDeadZone);
        }

        public bool IsRightStickInDeadZone()
        {
			return (mInputManager.mcWaitForRightStickDeadZone);
        }
        #endregion // Dead Zones







		#region Weather
		public void EnableWeather()
		{
			// Delegates to the weather manager.
			mWeatherManager.Enable();
		}

		public void DisableWeather()
		{
            mWeatherManager.Disable();
		}
		#endregion // Weather




        #region Pause Menu
        public void TogglePauseMenu(GameTime game_time)
        {
            // After the toggle, closing requests a collection and opening finishes the avatar
            // dialog's animated text at once.
            mPauseMenu.Toggle(game_time);

            if (mPauseMenu.IsEnabled() == false)
            {   // If the pause menu is disabled, run garbage collection
                Request_GarbageCollection();
            }
            else
            {
                mAvatarDialog.CompleteAnimatedText();
            }
        }


        public bool IsPauseMenuEnabled()
        {
            // Before global assets load, every dialog query reports false instead of dereferencing
            // null.
            if (mGlobalAssetsLoaded == false)
            {
                return (false);
            }

            return (mPauseMenu.IsEnabled());
        }
        #endregion // Pause Menu

        #region Confirmation Dialog
		public bool IsConfirmationDialogEnabled()
		{
			if (mGlobalAssetsLoaded == false)
			{
				return (false);
			}

			return (mConfirmationDialog.IsEnabled());
		}
		#endregion // Confirmation Dialog


        #region Message Dialog
        public bool IsMessageDialogEnabled()
        {
            if (mGlobalAssetsLoaded == false)
            {
                return (false);
            }

            return (mMessageDialog.IsEnabled());
        }
        #endregion // Message Dialog


        #region Avatar Dialog
        public bool IsAvatarDialogEnabled()
		{
            if (mGlobalAssetsLoaded == false)
            {
                return (false);
            }

            return (mAvatarDialog.IsEnabled());
        }
        #endregion // Avatar Dialog


        #region Stats Dialog
        public bool IsStatsDialogEnabled()
        {
            if (mGlobalAssetsLoaded == false)
            {
                return (false);
            }

            return (mStatsDialog.IsEnabled());
        }
        #endregion // Stats Dialog


        public void StartNewGameAfterConfirmationPrompt(GameTime game_time)
        {
			// Delegates to the main menu.
			mMainMenu.StartNewGameAfterConfirmationPrompt(game_time);
        }








		#region Confirmation Menu
        public void AskIfUserWantsToQuitGame()
		{
			// The dialog builds and shows its quit prompt.
			mConfirmationDialog.AskIfUserWantsToQuitGame_PROMPT();
		}


		public void AskIfUserWantsToQuitToMainMenu()
		{
			mConfirmationDialog.AskIfUserWantsToQuitToMainMenu_PROMPT();
		}


		public void AskIfUserWantsToStartOver()
		{
			mConfirmationDialog.AskIfUserWantsToStartOver_PROMPT();
		}
		#endregion // Confirmation Menu




        #region Message Dialog
        public void EnableMessageDialog(string message_text, string header_text)
        {
            // Opening a dialog requests a collection for the next frame.
            mMessageDialog.Enable(message_text, header_text);
            Request_GarbageCollection();
        }


        public void DisableMessageDialog(GameTime game_time)
        {
            // game_time is not used.
            mMessageDialog.Disable();
        }
        #endregion // Message Dialog




        #region Avatar Dialog
        public void EnableAvatarDialog(string message_text, int avatar_index)
        {
            // The text and avatar index go to the dialog, and then a collection is requested.
            mAvatarDialog.Enable(message_text, avatar_index);

            Request_GarbageCollection();
        }


        public void DisableAvatarDialog()
        {
            mAvatarDialog.Disable();
        }
        #endregion // Avatar Dialog


        #region Stats Dialog
        public void EnableStatsDialog(int avatar_index, bool player_responded_yes)
        {
            // Opens with the avatar and the player's answer, and then requests a collection.
            mStatsDialog.Enable(avatar_index, player_responded_yes);

            Request_GarbageCollection();
        }


        public void DisableStatsDialog()
        {
            mStatsDialog.Disable();
        }
        #endregion // Stats Dialog



		#region watermarks
		private void DrawWatermarkInfo()
        {
			
		}
		#endregion watermarks


        #region String
        public void RemoveUnsupportedCharsFromString(ref string text)
        {
            // "any Unicode control characters will throw an exception, as will tricky combining characters, which may not have 
            // a defined mapping to a single glyph"
            if (text == null)
            {
                return;
            }

            StringBuilder builder = new StringBuilder();
            for (int index = 0; index < text.Length; ++index)
            {
                // Unicode separators, for example a no-break space, become a plain space. Control
                // characters such as a newline are not separators and are kept as they are.
                if (Char.IsSeparator(text, index) == true)
                {
                    builder.Append(" ");
                }
                else
                {
                    builder.Append(text[index]);
                }
            }

            // Replaces the caller's string through the ref parameter.
            text = builder.ToString();
        }

        public bool ContainsVulgarWord(string message)
        {
            bool status = false;
            // ToUpper uses the current culture, and a null message throws here.
            message = message.ToUpper();


            // A plain substring test against a fixed list, including spaced-out forms. A listed
            // term inside a longer harmless word also matches.
            if ((message.Contains("FUCK") == true) ||
				(message.Contains("TITS") == true) ||
				(message.Contains("DICK") == true) ||
				(message.Contains("SHIT") == true) ||
				(message.Contains("FAG") == true) ||
				(message.Contains("COCK") == true) ||
				(message.Contains("CACK") == true) ||
				(message.Contains("NIGGER") == true) ||
				(message.Contains("WAP ") == true) ||
				(message.Contains("HOMO") == true) ||
				(message.Contains("JEW") == true) ||
				(message.Contains("CHINK") == true) ||
				(message.Contains("CRACKER") == true) ||
				(message.Contains("HONKY") == true) ||
				(message.Contains("HITLER") == true) ||
				(message.Contains("KKK") == true) ||
				(message.Contains("K K K") == true) ||
				(message.Contains("CUNT") == true) ||
				(message.Contains("PORN") == true) ||
				(message.Contains("BITCH") == true) ||
				(message.Contains("NUDE") == true) ||
				(message.Contains("SLUT") == true) ||
				(message.Contains("PUSSY") == true) ||
				(message.Contains("GAY") == true) ||
				(message.Contains("NIGGA") == true) ||
				(message.Contains("NAZI") == true) ||
				(message.Contains("PENIS") == true) ||
				(message.Contains("P E N I S") == true) ||
				(message.Contains("WHORE") == true) ||
				(message.Contains("BASTARD") == true) ||
				(message.Contains("C U N T") == true) ||
				(message.Contains("FUKER") == true) ||
				(message.Contains("B I T C H") == true) ||
				(message.Contains("ASSHOLE") == true) ||
				(message.Contains("SEX") == true) 
			   )
            {
                status = true;
            }

            // True if any listed term appears.
            return (status);
        }
        #endregion // String



		#region Debug Lines
		public void SetDebugLine(Vector3 point_A, Vector3 point_B, Color color)
		{
        }


		private void ResetDebugLine()
		{
		}


		private void DrawDebugLines()
		{
		}
		#endregion // Debug Lines




		public bool LineIntersectPoint( Vector3 A, Vector3 B, Vector3 p, float dist, ref float actualDistance )
		{
			// The measured distance is written back through the ref parameter whatever the result.
			actualDistance = DistanceLineSegmentToPoint( A, B, p );

			// The test is inclusive, so a distance exactly equal to dist counts as a hit.
			if( actualDistance <= dist )
				return true;

			return false; 
		}

		/// <summary>
		/// Distance from point p to the line segment AB.
		/// </summary>
		private float DistanceLineSegmentToPoint(Vector3 A, Vector3 B, Vector3 p)
		{
			// If A equals B, normalizing the zero vector gives NaN. The distance is then NaN, and
			// LineIntersectPoint returns false.
			Vector3 uPlayerWall = B - A;
			uPlayerWall.Normalize();

			// wb is the length of (p - A) along the unit direction. For A at the origin, B at
			// (10,0,0) and p at (4,3,0), wb is 4, the closest point is (4,0,0), and the distance
			// is 3.
			float wb = Vector3.Dot(p, uPlayerWall) - Vector3.Dot(A, uPlayerWall);
			Vector3 closest;
			// Projections before A clamp to A. For example, p at (-2,1,0) gives wb -2 and a
			// distance of about 2.236.
			if (wb < 0.0f)
				closest = A;

			else if (wb > Vector3.Distance(A, B))
				closest = B;

			else // point on the line
				closest = A + (wb * uPlayerWall);
			
			// get distance
			float dB = Vector3.Distance(closest, p);

			// The distance from p to the clamped closest point.
			return dB;
		}
    }
}
