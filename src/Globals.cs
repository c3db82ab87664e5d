using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using SynapseGaming.LightingSystem.Core;    // Needed for ISceneState

namespace AskMyAvatar
{
    public class Globals
    {
        #region Constants - Area/Grid Size
            public const float EPSILON = 1e-5f;

        // Scaling factor (model size)
            public const float WORLD_SCALE_MULTIPLIER = 100.0f;

        // Flip Y axis to reverse Direction of Up/Down Movement
            public const bool INVERT_Y_AXIS = true;

        // World Bounds
            public const float WORLD_BOUNDS__TOP = -57;
            /// <summary>
            /// TOP (-57) is numerically below BOTTOM (-10), so the vertical range runs from TOP up
            /// to BOTTOM. The bounds span 68 - 11 = 57 units across and -10 - (-57) = 47 units
            /// deep.
            /// </summary>
            public const float WORLD_BOUNDS__LEFT = 11;
            public const float WORLD_BOUNDS__RIGHT = 68;
            public const float WORLD_BOUNDS__BOTTOM = -10;
            public const float WORLD_BOUNDS__CENTER_RECT_SIZE = 10;
        #endregion
        #region Constants - Avatar
            // ---------------------
            // --- Avatar Related --
            // ---------------------
            public const int MAX_AVATARS = 40;

        // How close to player are Avatars allowed to get before leaving the screen?
            public const float AVATAR_NOT_TOO_CLOSE_TO_PLAYER_BUT_CAN_BE_SEEN = 3;

        // Avatar Rotatation
            public const float AVATAR_ROTATION_SPEED_WHEN_FACING_PLAYER = 1.0f;

        // Player Distance To Avatar
            public const float PLAYER_DISTANCE_TO_AVATAR_BEFORE_DISPLAYING_MESSAGE = 1.3f;
            /// <summary>
            /// The walking-into cone is narrower than the engaging cone: 20 against 45.
            /// </summary>
            public const float ANGLE_OF_CONE_FOR_PLAYER_WALKING_INTO_AVATAR = 20;
            public const float ANGLE_OF_CONE_FOR_PLAYER_ENGAGING_AVATAR = 45;

        // Casting Shadows (that way avatars on the right and left of Camera don't cast shadows)
            public const float AVATAR_DISTANCE_TO_PLAYER_TO_ENABLE_SHADOWS = 13 ;

        // How many seconds should avatar wait until changing their mind, and letting player see a differnet answer?
            public const float NUM_SECONDS_FOR_AVATAR_TO_RETAIN_MESSAGE = 30;

        // How many seconds until color is lost and Avatar will be able to display message again?
            public const float NUM_SECONDS_UNTIL_AVATAR_CAN_DISPLAY_MESSAGE_AGAIN = 30;

        // -------------------
        // - Custom Avatars  -
        // -------------------
        public const string AVATARS__PLACEHOLDER_FOR_CUSTOM = "Placeholder for Custom Avatar";
        #endregion
        #region Constants - Questions
        // ------------------------
        // --- Question Constants -
        // ------------------------
            public const int MAX_QUESTIONS = 523;
            /// <summary>
            /// A negative sentinel, so it can never match a real question index, which runs from 0
            /// to MAX_QUESTIONS - 1 (0 to 522).
            /// </summary>
            public const int INVALID_QUESTION_INDEX = -1;
        #endregion
        #region Constants - Drawing Text
            public const int MAX_WITDH_FOR_WORD_WRAPPING = 450;
        #endregion
        #region Constants - Scoreboard Networking
        public const int MAX_SCOREBOARD_ENTRIES_COUNT_PER_GAME_MODE = 5000;
        #endregion
        #region Constants - Online
        public const bool ONLINE__STOP_SYNCING_DURING_GAME = false;
        /// <summary>
        /// The in-game value is five times the menu value (20 against 4).
        /// </summary>
        public const int ONLINE_SLEEP_DURATION_DURING_MENUS = 4;
        public const int ONLINE_SLEEP_DURATION_DURING_GAME  = 20;
        #endregion

        #region Constants - Video Resolution And Camera FOV
        public const bool USE_FIXED_CAMERA_MODE = true;

        /// <summary>
        /// The pause and question views use half the in-game field of view (20 against 40), so the
        /// camera narrows when those menus open.
        /// </summary>
        public const float CAMERA_FOV__IN_GAME = 40;
        public const float CAMERA_FOV__PAUSE_MENU = 20;
        public const float CAMERA_FOV__QUESTIONS = 20;         

        public const float FOV_TRANSITION_SPEED_DEFAULT = 0.2f;
        /// <summary>
        /// Transitions to and from the pause and question menus use 0.95, a much larger step than
        /// the default 0.2.
        /// </summary>
        public const float FOV_TRANSITION_SPEED_TO_FROM_PAUSE_MENU = 0.95f;
        public const float FOV_TRANSITION_SPEED_TO_FROM_QUESTIONS_MENU = 0.95f;
        #endregion
        #region Constants - Particle Engine Updates
        public const int miPARTICLE_SYSTEM_UPDATES_PER_SECOND = 30;
        #endregion        
        #region Constants - Disabled Buttons
        public const float BUTTON_DISABLED_TRANSPARENCY = 130;
        #endregion
        #region Constants - Error Messages
        /// <summary>
        /// The line breaks are embedded so the message wraps at fixed points.
        /// </summary>
        public const string EVENT_STRING__GameCouldNotBeSaved = "Your Game could not be saved.\n\nMake sure your storage device\nis connected.";
        #endregion
        #region Constants - Messages for Host And Clients
        public const float HOT_SQUARE_SPIN_SPEED = 0.15f;
        #endregion
    }
}
