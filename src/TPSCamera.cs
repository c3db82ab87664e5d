/*
 * Third-person follow camera for a PlayerCollider, with a gamepad-driven free-fly mode chosen by
 * mIsFreeCam. In follow mode, each Update places a look target and an eye position at the player's
 * translation plus offsets rotated by transform. It then clamps the target to player bounds and
 * the eye to camera bounds, and rebuilds view with CreateLookAt. The two offsets live in
 * tPositionOffsetInfo structs that TransitionTo retargets and UpdateTransitionTo steps by a fixed
 * amount per call, so glides are counted in updates rather than seconds. Field of view is eased
 * separately, one fixed step per GetCameraFOV call toward the value set by SetCameraFOVToReach.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AskMyAvatar
{
    //---------------------------------------------------
    public class TPSCamera : Camera
    {
        //---------------------------------------------------
        public AskMyAvatarGame AskMyAvatarGame
        { get { return askmyavatar_game; } set { askmyavatar_game = value; } }

        //---------------------------------------------------
        public override Vector3 Position
        {
            get { return position; }
            // Unlike the base setter, this one rebuilds view at once, so a position assigned from
            // outside shows up without waiting for Update.
            set { position = value; view = GetViewMatrix(); }
        }

        //---------------------------------------------------
        public Matrix Transform
        { get { return transform; } }

        //---------------------------------------------------
        public float Yaw
        { get { return yaw; } }

        //---------------------------------------------------
        public Vector3 Forward
        {
            get { return forward; }
        }

        //---------------------------------------------------
        // Constants
        //---------------------------------------------------
        public Vector3 mFreeCam_ViewPosition = new Vector3(26.58f, 5.0f, -24.42f);
        /// <summary>
        /// X, Y and Z are passed as yaw, pitch and roll to CreateFromYawPitchRoll in free-cam mode.
        /// </summary>
        Vector3 mFreeCam_ViewRotation = new Vector3(-3.134f,0.238f,0.0f);

        /// <summary>
        /// Free-cam movement per second at full stick deflection, before the right-trigger
        /// slowdown.
        /// </summary>
        const float mFreeCam_MoveScale = 15.0f;

        /// <summary>
        /// Radians per second of yaw or pitch at full input in UpdateRotation.
        /// </summary>
        float turnSpeed = 2.5f;

        /// <summary>
        /// Pitch limits are in degrees; Rotate converts them to radians before clamping.
        /// </summary>
        float mMinimumPitchAngle = -25.0f;
        float mMaximumPitchAngle = 10.0f;


        //----------------------------------------------------
        //----------------------------------------------------
        public static Vector3 PositionOffset = new Vector3(0.1f, 5.0f, -6.0f);
        /// <summary>
        /// Default offsets copied into the two transition structs by the constructor; Rotate keeps
        /// using PositionOffset directly.
        /// </summary>
        public static Vector3 TargetOffset = new Vector3(0.0f, 1.0f, 0.0f);



        //----------------------------------------------------
        //----------------------------------------------------
        public static Vector3 PositionOffset_ForQuestion = new Vector3(0.1f, 2.0f, -6.0f);
        /// <summary>
        /// A lower pair of offsets (eye height 2 instead of 5, target height 0.3 instead of 1) that
        /// can be passed to TransitionTo.
        /// </summary>
        public static Vector3 TargetOffset_ForQuestion = new Vector3(0.0f, 0.3f, 0.0f);

        //---------------------------------------------------
        // Class Structs
        //---------------------------------------------------
        public struct tPositionOffsetInfo
        {
            /// <summary>
            /// A transition snaps to its destination once the remaining distance falls below this.
            /// </summary>
            public const float mTRANSITION_POSITION_MIN_DISTANCE_TO_BE_CONSIDERED_DONE = 0.001f;
            public const float mTRANSITION_TO_POSITION_DURATION = 20.0f;
            public const float mTRANSITION_TO_TARGET_DURATION = 20.0f;


            public bool mIsTransitioning;
            public Vector3 mCurrent;
            public Vector3 mTransitionTo;
            /// <summary>
            /// A fixed step added once per UpdateTransitionTo call; elapsed time does not scale it.
            /// </summary>
            public Vector3 mTransitionPerFrame;

            /// <summary>
            /// Puts the struct at rest on the given offset with no transition pending.
            /// </summary>
            public void Init(Vector3 offset)
            {
                mIsTransitioning = false;
                mCurrent = offset;
                mTransitionTo = Vector3.Zero;
                mTransitionPerFrame = Vector3.Zero;
            }

        }

        /// <summary>
        /// These are structs, so they are passed by ref to TransitionTo and UpdateTransitionTo; a
        /// copy would drop the changes.
        /// </summary>
        public tPositionOffsetInfo mPositionOffsetInfo;
        public tPositionOffsetInfo mTargetOffsetInfo;



        //---------------------------------------------------
        private AskMyAvatarGame askmyavatar_game;

        private Vector3 target;
        private Vector3 forward;
        /// <summary>
        /// The player target after SetPlayerBounds clamping, and the point the follow-mode view
        /// looks at.
        /// </summary>
        private Vector3 mAdjustedTargetWithinBounds = Vector3.Zero;

        //----------------------------------------------------
        //----------------------------------------------------
        float PLAYER_BOUNDS__TOP = -59.641136f;
        float PLAYER_BOUNDS__LEFT = 9.75f;
        float PLAYER_BOUNDS__RIGHT = 70.0f;
        float PLAYER_BOUNDS__BOTTOM = -6.0f;

        //----------------------------------------------------
        //----------------------------------------------------
        float CAM_BOUNDS__TOP = -53.61f;
        float CAM_BOUNDS__LEFT = 9.75f;
        float CAM_BOUNDS__RIGHT = 70.0f;
        float CAM_BOUNDS__BOTTOM = -1.0f;


        //---------------------------------------------------
        public PlayerCollider player;
        /// <summary>
        /// Update_GameCamera writes this into yaw every frame, so in follow mode it replaces any
        /// yaw accumulated by Rotate.
        /// </summary>
        float DEFAULT_YAW = MathHelper.Pi;
        float yaw;
        float pitch;

        //---------------------------------------------------
        public bool mIsFreeCam;
        /// <summary>
        /// Set each follow-mode update from the X checks in SetPlayerBounds; while it is true the
        /// offset transitions are paused.
        /// </summary>
        public bool mPlayerOutOfCameraBounds;

        //---------------------------------------------------
        Matrix transform;
        /// <summary>
        /// Set by UpdateRotation from the left trigger or LeftShift.
        /// </summary>
        bool strafing;

        float mCameraFOV;
        float mCameraFOVSpeed = Globals.FOV_TRANSITION_SPEED_DEFAULT;
        /// <summary>
        /// Target for the per-call FOV easing in GetCameraFOV; mCameraFOVSpeed is the step size.
        /// </summary>
        float mCameraFOVToReach;



        //---------------------------------------------------
        public TPSCamera(PlayerCollider player, AskMyAvatarGame askmyavatar)
        {
            AskMyAvatarGame = askmyavatar;
            this.player = player;

            mPlayerOutOfCameraBounds = false;
            mAdjustedTargetWithinBounds = Vector3.Zero;

            // Starts with the current and target FOV equal, so GetCameraFOV returns a steady value
            // until a new target is set.
            ResetCameraFOV();
            mPositionOffsetInfo.Init(PositionOffset);
            mTargetOffsetInfo.Init(TargetOffset);
        }


        //---------------------------------------------------
        public override void Update(float elapsed)
        {
            if (mIsFreeCam == false)
            {
                Update_GameCamera(elapsed);

                // While the player is outside the X bounds, offset glides freeze and resume later
                // from where they stopped.
                if (mPlayerOutOfCameraBounds == false)
                {
                    UpdateTransitionTo(ref mPositionOffsetInfo, elapsed);
                    UpdateTransitionTo(ref mTargetOffsetInfo, elapsed);
                }
            }
            else
            {
                Update_FreeCamera(elapsed);
            }

            // View is rebuilt after either mode has updated its position and target.
            view = GetViewMatrix();
        }

        //---------------------------------------------------
        private void Update_GameCamera(float elapsed)
        {
            if ((!AskMyAvatarGame.IsAvatarDialogEnabled()) && (!AskMyAvatarGame.IsStatsDialogEnabled()))
            {
                
            }

            // Uses transform as it stood before this update, because transform is only rebuilt
            // further down; the target lags rotation changes by one update.
            target = player.World.Translation + Vector3.TransformNormal(mTargetOffsetInfo.mCurrent, transform);


            mAdjustedTargetWithinBounds = target;
            // Only X overshoot is reported; Z overshoot is clamped in mAdjustedTargetWithinBounds
            // without setting the flag.
            mPlayerOutOfCameraBounds = SetPlayerBounds(target, ref mAdjustedTargetWithinBounds);


            // Computed from the previous update's eye position, since position is recomputed
            // below.
            forward = Vector3.Normalize(this.mAdjustedTargetWithinBounds - position);

            yaw = DEFAULT_YAW;

            // With yaw = Pi and pitch 0, Forward becomes (0,0,1), Up is (0,1,0), and Right =
            // Cross(Up, Forward) = (1,0,0); only these three rows are written here.
            transform.Forward = Vector3.Transform(Vector3.Forward, Matrix.CreateRotationX(pitch) * Matrix.CreateRotationY(yaw));
            transform.Up = Vector3.Up;
            transform.Right = Vector3.Cross(transform.Up, transform.Forward);


            // With those axes, the default offset (0.1, 5, -6) maps to (0.1, 5, 6), because the
            // Forward setter stores its negation as the third row; the eye sits 5 up and 6 toward
            // +Z from the player.
            position  = player.World.Translation + Vector3.TransformNormal(mPositionOffsetInfo.mCurrent, transform);



            //===============================
            SetCameraBounds();
            
        }


        //--------------------------------------
        //--------------------------------------
        private bool SetPlayerBounds(Vector3 target, ref Vector3 mAdjustedTargetWithinBounds)
        {
            // Only X overshoot marks the player out of bounds; each clamp writes only the ref
            // copy, so the target parameter is left unchanged.
            bool player_out_of_bounds = false;


            if (target.X < PLAYER_BOUNDS__LEFT)
            {
                player_out_of_bounds = true;
                mAdjustedTargetWithinBounds.X = PLAYER_BOUNDS__LEFT;
            }

            if (target.X > PLAYER_BOUNDS__RIGHT)
            {
                player_out_of_bounds = true;
                mAdjustedTargetWithinBounds.X = PLAYER_BOUNDS__RIGHT;
            }



            if (target.Z > PLAYER_BOUNDS__BOTTOM)
            {
                mAdjustedTargetWithinBounds.Z = PLAYER_BOUNDS__BOTTOM;
            }

            if (target.Z < PLAYER_BOUNDS__TOP)
            {
                mAdjustedTargetWithinBounds.Z = PLAYER_BOUNDS__TOP;
            }

            return player_out_of_bounds;
        }


        //--------------------------------------
        //--------------------------------------
        private void SetCameraBounds()
        {
            //--------------------------
            // Bounds Logic
            //--------------------------
            if (position.X < CAM_BOUNDS__LEFT)
            {
                // Clamping happens after the eye is placed, so the eye stops at a bound while the
                // player keeps moving; for example, X = 5 becomes 9.75.
                position.X = CAM_BOUNDS__LEFT;
            }

            if (position.X > CAM_BOUNDS__RIGHT)
            {
                position.X = CAM_BOUNDS__RIGHT;
            }

            if (position.Z > CAM_BOUNDS__BOTTOM)
            {
                position.Z = CAM_BOUNDS__BOTTOM;
            }

            if (position.Z < CAM_BOUNDS__TOP)
            {
                position.Z = CAM_BOUNDS__TOP;
            }
        }

        //--------------------------------------
        //--------------------------------------
        //----------------------------------------------------
        // Free Control the camera.
        //----------------------------------------------------
        private void Update_FreeCamera(float elapsed)
        {


            GamePadState game_pad = GamePad.GetState(PlayerIndex.One);
            Keyboard.GetState();
            MouseState mouse_state = Mouse.GetState(); //dont STICK the result ofthe call or else we miss mouse wheel input!

            //------------------------------------
            //------------------------------------
            float look_scale = elapsed;
            // Look speed is 3 radians per second scaled by elapsed time.
            float look_speed_up_down_left_right = ((3.0f) * look_scale);
            float look_speed_forward_backward_left_right = (look_scale * mFreeCam_MoveScale);



            //---------------------------
            if (game_pad.IsConnected)
            {
                // A fully pulled right trigger halves both speeds, giving a factor of 1 - 1 * 0.5
                // = 0.5.
                look_speed_up_down_left_right = look_speed_up_down_left_right * (1f - (game_pad.Triggers.Right * 0.5f));
                look_speed_forward_backward_left_right = look_speed_forward_backward_left_right * (1f - (game_pad.Triggers.Right * 0.5f));
            }
            else if ((mouse_state.RightButton == ButtonState.Pressed))
            {
                // Without a connected pad, holding the right mouse button cuts the movement speed
                // to a quarter.
                look_speed_forward_backward_left_right = look_speed_forward_backward_left_right * (0.25f);
            }

            if (game_pad.IsConnected)
            {
                // Right stick X changes yaw and Y changes pitch; both are subtracted, so stick
                // direction maps to the opposite rotation sign.
                mFreeCam_ViewRotation -= new Vector3(game_pad.ThumbSticks.Right.X * look_speed_up_down_left_right, (-game_pad.ThumbSticks.Right.Y) * look_speed_up_down_left_right, 0);
            }
            //----------------------------
            if (mFreeCam_ViewRotation.Y > 1.5607964f)
            {
                // Pitch stays 0.01 below pi/2 (1.5707964) in either direction so the view never
                // points straight up or down.
                mFreeCam_ViewRotation.Y = 1.5607964f;
            }
            else if (mFreeCam_ViewRotation.Y < -1.5607964f)
            {
                mFreeCam_ViewRotation.Y = -1.5607964f;
            }


            Quaternion viewDirection = Quaternion.CreateFromYawPitchRoll(mFreeCam_ViewRotation.X, mFreeCam_ViewRotation.Y, mFreeCam_ViewRotation.Z);

            if (game_pad.IsConnected)
            {
                // Stick input is scaled per axis and then rotated by the view, so forward follows
                // where the camera faces; left stick X is negated.
                mFreeCam_ViewPosition += Vector3.Transform((new Vector3(look_speed_forward_backward_left_right, 0.0f, look_speed_forward_backward_left_right)) * new Vector3(-game_pad.ThumbSticks.Left.X, 0, game_pad.ThumbSticks.Left.Y), viewDirection);
            }
                      
        }


        //---------------------------------------------------
        private void Rotate(float yawAmount, float pitchAmount)
        {
            yaw += yawAmount;
            pitch += pitchAmount;
            // Pitch is held between -25 and 10 degrees, converted to radians.
            pitch = MathHelper.Clamp(pitch, MathHelper.ToRadians(mMinimumPitchAngle), MathHelper.ToRadians(mMaximumPitchAngle));

            // Resetting to identity clears any translation before the three axes are rewritten.
            transform = Matrix.Identity;
            transform.Forward = Vector3.Transform(Vector3.Forward, Matrix.CreateRotationX(pitch) * Matrix.CreateRotationY(yaw));
            transform.Up = Vector3.Up;
            transform.Right = Vector3.Cross(transform.Up, transform.Forward);

            // Uses the static PositionOffset, not mPositionOffsetInfo.mCurrent, so any offset
            // transition in progress is ignored here.
            position = player.World.Translation + Vector3.TransformNormal(PositionOffset, transform);
        }

        //---------------------------------------------------
        public void UpdateRotation(GamePadState gamePad, float elapsed)
        {
            // Right stick X is negated for yaw; at full deflection with elapsed 0.016, yaw changes
            // by 0.04 radians.
            Rotate(-gamePad.ThumbSticks.Right.X * elapsed * turnSpeed, gamePad.ThumbSticks.Right.Y * elapsed * turnSpeed);

            //Camera is moved towards the player when aiming
            strafing = (gamePad.Triggers.Left > 0.05f);
        }

        //---------------------------------------------------
        public void UpdateRotation(KeyboardState keyState, float elapsed)
        {
            // These locals shadow the yaw and pitch fields and hold only -1, 0 or 1 per axis.
            float yaw = 0;
            float pitch = 0;

            if (keyState.IsKeyDown(Keys.Left))
            {
                // Left wins when both Left and Right are held; Up likewise wins over Down.
                yaw--;
            }
            else if (keyState.IsKeyDown(Keys.Right))
            {
                yaw++;
            }

            if (keyState.IsKeyDown(Keys.Up))
            {
                pitch++;
            }
            else if (keyState.IsKeyDown(Keys.Down))
            {
                pitch--;
            }

            // Pitch is negated, so Up gives a negative pitch step; with elapsed 0.016 that is
            // -0.04 radians.
            Rotate(yaw * elapsed * turnSpeed, -pitch * elapsed * turnSpeed);

            //Camera is moved towards the player when aiming
            strafing = keyState.IsKeyDown(Keys.LeftShift);
        }

        //---------------------------------------------------
        private Matrix GetViewMatrix()
        {
            if (mIsFreeCam == false)
            {
                // CreateLookAt cannot build a direction from identical eye and target points, so
                // the target is nudged 0.1 on X.
                if (position == mAdjustedTargetWithinBounds)
                {
                    mAdjustedTargetWithinBounds.X = mAdjustedTargetWithinBounds.X + 0.1f;
                }
                return Matrix.CreateLookAt(position, mAdjustedTargetWithinBounds, Vector3.Up);
            }
            {
                // Free-cam target is one unit along Backward (+Z) rotated by the view angles.
                Matrix camRotation = Matrix.CreateFromYawPitchRoll(mFreeCam_ViewRotation.X, mFreeCam_ViewRotation.Y, mFreeCam_ViewRotation.Z);
                Vector3 camTarget = mFreeCam_ViewPosition + Vector3.Transform(Vector3.Backward, camRotation);
                return Matrix.CreateLookAt(mFreeCam_ViewPosition, camTarget, Vector3.Up);
            }
        }

        //---------------------------------------------------
        public void SetCameraFOV(float fov)
        {
            // Sets the current FOV at once, with no easing.
            mCameraFOV = fov;
        }

        //---------------------------------------------------
        public void SetCameraFOVToReach(float fov, float fov_speed)
        {
            mCameraFOVToReach = fov;
            // The speed is a step per GetCameraFOV call, not per second.
            mCameraFOVSpeed = fov_speed;
        }

        //---------------------------------------------------
        public float GetCameraFOV(GameTime game_time)
        {
            //---------------------------
            float speed = mCameraFOVSpeed;
            

            // Moves one step per call and stops once within one step of the target; for example,
            // 45 toward 60 with step 2 climbs 47, 49 and so on to 59, then stays there.
            if (mCameraFOVToReach > mCameraFOV + speed)
            {
                mCameraFOV = mCameraFOV + speed;
            }
            else if (mCameraFOVToReach < mCameraFOV -speed)
            {
                mCameraFOV = mCameraFOV - speed;
            }

            // The easing runs inside this getter, so each call advances it; calling it more than
            // once per frame speeds it up.
            return mCameraFOV;
        }

        //---------------------------------------------------
        public void ResetCameraFOV()
        {
            mCameraFOV = Globals.CAMERA_FOV__IN_GAME;
            mCameraFOVToReach = Globals.CAMERA_FOV__IN_GAME;
        }

        //---------------------------------------------------
        public void TransitionTo(ref tPositionOffsetInfo offset_info, Vector3 new_pos, float transition_duration, GameTime game_time)
        {
            // Retargeting to the current offset returns early and leaves any pending state
            // untouched.
            if (new_pos != offset_info.mCurrent)
            {
                offset_info.mTransitionTo = new_pos;
                offset_info.mIsTransitioning = true;
            }
            else
            { return; }

            offset_info.mTransitionPerFrame = Vector3.Zero;

            //--------------
            float x_offset = Math.Abs(offset_info.mCurrent.X - offset_info.mTransitionTo.X) / transition_duration;
            float y_offset = Math.Abs(offset_info.mCurrent.Y - offset_info.mTransitionTo.Y) / transition_duration;
            float z_offset = Math.Abs(offset_info.mCurrent.Z - offset_info.mTransitionTo.Z) / transition_duration;

            if (offset_info.mTransitionTo.X < offset_info.mCurrent.X)
            {
                x_offset = -x_offset;
            }
            if (offset_info.mTransitionTo.Y < offset_info.mCurrent.Y)
            {
                y_offset = -y_offset;
            }
            if(offset_info.mTransitionTo.Z < offset_info.mCurrent.Z)
            {
                z_offset = -z_offset;
            }

            offset_info.mTransitionPerFrame = new Vector3(x_offset, y_offset, z_offset);
        }

        //---------------------------------------------------
        private void UpdateTransitionTo(ref tPositionOffsetInfo offset_info, float elapsed)
        {
            // Glides are paused while the game reports free cam active.
            if (AskMyAvatarGame.IsFreeCamActive())
            { return; }

            if (offset_info.mIsTransitioning)
            {
                // Adds one fixed step per call whatever the elapsed time, so frame rate sets the
                // glide speed.
                offset_info.mCurrent = offset_info.mCurrent + offset_info.mTransitionPerFrame;

                float dist_from_target = (offset_info.mCurrent - offset_info.mTransitionTo).Length();

                // Snapping to mTransitionTo clears the small float drift left after the
                // accumulated steps.
                if (dist_from_target < tPositionOffsetInfo.mTRANSITION_POSITION_MIN_DISTANCE_TO_BE_CONSIDERED_DONE)
                {
                    offset_info.mCurrent = offset_info.mTransitionTo;
                    offset_info.mIsTransitioning = false;
                }

            }
        }

    }
}
