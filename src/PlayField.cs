/*
 * Runs the arcade play field each frame. It keeps the player's collider at a fixed height, moves
 * it from controller input and copies its position and heading onto the signed-in player's avatar.
 * It also paces footstep audio, turns nearby avatars toward the player and opens a question dialog
 * when the player stands still beside an avatar. Update does nothing until SetPlayFieldStateReady
 * switches the state to in-arcade. Its steps run in a fixed order so the footstep and dialog steps
 * read the movement flag set that same frame. Avatar records are value types, so each method
 * copies a record out of the avatar list, edits it and stores it back. Scene objects that block
 * the view during a question are hidden, listed, and restored when the dialog closes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using SynapseGaming.LightingSystem.Rendering;
using SynapseGaming.LightingSystem.Core;
using DPSF;
using SynapseGaming.LightingSystem.Collision.Controllers;

namespace AskMyAvatar
{
    /// <summary>
    /// Owns the question manager and the hot-square marker, and drives the player, nearby avatars
    /// and dialog opening from Update.
    /// </summary>
    public class PlayField : ObjectEntity
    {
        /// <summary>
        /// Play-field states; Count is not a real state and equals the number of states before it
        /// (2).
        /// </summary>
        public enum Actions
        {
            ARCADE_ROOM_STATE__NOT_IN_ARCADE = 0,
            ARCADE_ROOM_STATE__IN_ARCADE,

            Count 
        }
        /// <summary>
        /// Marker shown at the questioned avatar; mPosition is already in scaled world units and
        /// mSpin is in degrees, kept between 0 and 360 by UpdateHotSquarePosition.
        /// </summary>
        public struct tHotSquareInfo
        {
            public SceneObject      mSceneObj;
            public Vector3          mPosition;
            public float            mSpin;        

            public void Init()
            {
                mSceneObj = null;
                mPosition = Vector3.Zero;
                mSpin = 0.0f;
            }
        }
        /// <summary>
        /// Pacing data for repeating the player's footstep sound while the walking flag stays set.
        /// </summary>
        private struct tPlayerFootstepAudioInfo
        {
            /// <summary>
            /// Seconds that must pass, strictly exceeded, before the footstep sound is triggered
            /// again.
            /// </summary>
            public const float      FOOTSTEPS_WALKING_AUDIO_SPEED = 0.5f;

            public bool             mIsPlayingFootsteps;    // our interval timer and animation can out of sync,
                                                            // so we should track whether or not we are playing our footstep audio.
            public TimeSpan         mFootstepsTimer_Walking;


            public void Init()
            {
                mIsPlayingFootsteps = false;
                mFootstepsTimer_Walking = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Rich-presence mode sent when the play field becomes ready; it is cast from an integer
        /// rather than taken from a named enum member.
        /// </summary>
        private const GamerPresenceMode PRESENCE_MODE_IN_ARCADE = (GamerPresenceMode)12;

        public Actions                  mState;
        public tHotSquareInfo           mHotSquare;                                 
        public QuestionManager          mQuestionManager;
        public bool                     mPlayerIsMoving;


        /// <summary>
        /// Set again on every start or resume; cleared on the first paused frame in UpdatePlayer,
        /// which then places the avatar and may spawn the others.
        /// </summary>
        private bool                    mFirstTimeIn = true;  

        /// <summary>
        /// Half the collider height plus 0.1, used both as the ceiling and as the reset height for
        /// the collider's Y; a collider 1.8 tall gives 1.0.
        /// </summary>
        private float                   mPlayerHeightOffset;

        /// <summary>
        /// A ray hit counts as a collision only when its distance is strictly between 0 and this
        /// value.
        /// </summary>
        private float                   MIN_DISTANCE_FOR_COLLISION_CHECK = 1.0f;

        /// <summary>
        /// Objects hidden by HideObjectIfItsInTheWay, kept so ShowObjectThatWeHidDuringQuestion can
        /// restore them; cleared after each restore.
        /// </summary>
        private List<SceneObject>       mSceneObjectsToHideDuringQuestion;

        private tPlayerFootstepAudioInfo mPlayerFootstepAudioInfo;
        
        /// <summary>
        /// The question manager must be created before LoadContent, because LoadContent calls into
        /// it; mPlayerCollider must already exist on the game object, since its height is read
        /// here.
        /// </summary>
        public override void Initialize( AskMyAvatarGame askmyavatar, SceneInterface sceneinterface, string path, Matrix worldmatrix )
        {
            AskMyAvatarGame = askmyavatar;

            mHotSquare.Init();

            mQuestionManager = new QuestionManager();
            mQuestionManager.Initialize( AskMyAvatarGame );

            mState = Actions.ARCADE_ROOM_STATE__NOT_IN_ARCADE;

            // For example, a collider 1.8 tall gives 0.9, and with the 0.1 added below the offset
            // becomes 1.0.
            mPlayerHeightOffset = AskMyAvatarGame.mPlayerCollider.Height / 2.0f;
            mPlayerHeightOffset += 0.1f;

            mSceneObjectsToHideDuringQuestion = new List<SceneObject>();

            LoadContent( AskMyAvatarGame, sceneinterface, worldmatrix );
        }

        /// <summary>
        /// Only place that enters the in-arcade state, which lets Update and UpdatePlayer do any
        /// work.
        /// </summary>
        public void SetPlayFieldStateReady()
        {
            mState = Actions.ARCADE_ROOM_STATE__IN_ARCADE;
            AskMyAvatarGame.SetRichPresence( PRESENCE_MODE_IN_ARCADE );
        }

        /// <summary>
        /// True for any state other than not-in-arcade, so Count would also count as ready.
        /// </summary>
        public bool IsArcadeRoomStateReady()
        {
            return (mState != Actions.ARCADE_ROOM_STATE__NOT_IN_ARCADE);
        }

        public override void SetDefaultObjectVisibilityOptions()
        {
            SceneObject.Visibility = ObjectVisibility.RenderedAndCastShadows;
            AskMyAvatarGame.mEnvironmentManager.SetDefaultObjectVisibilityOptions_ForEnvironment();
        }

        /// <summary>
        /// The play field has no model of its own: after the question content and hot square load,
        /// Model and SceneObject are cleared.
        /// </summary>
        public override void LoadContent(AskMyAvatarGame askmyavatar, SceneInterface sceneinterface, Matrix worldmatrix)
        {
            mQuestionManager.LoadContent();
            LoadHotSquareModel();

            Model           = null;
            SceneObject     = null;
        }

        /// <summary>
        /// Only the first mesh of the model is used; the scene object is submitted once here, and
        /// each frame afterwards only its mesh transform changes.
        /// </summary>
        public void LoadHotSquareModel()
        {
            Model hot_square_model = AskMyAvatarGame.mContentRepository.Load<Model>("Models/HotSquare");      // sunburn
            ModelMesh mesh = hot_square_model.Meshes[0];

            mHotSquare.mSceneObj = new SceneObject(mesh);
            mHotSquare.mSceneObj.World = AskMyAvatarGame.msWorldMatrix;
            // Dynamic update type, because UpdateHotSquarePosition rewrites the mesh transform
            // every frame while the marker is shown.
            mHotSquare.mSceneObj.UpdateType = UpdateType.Dynamic;
            AskMyAvatarGame.mSceneInterface.ObjectManager.Submit(mHotSquare.mSceneObj);     

            // The marker starts hidden until a question opens.
            DisableHotSquare();
        }

        /// <summary>
        /// Drops the question manager and marker references; Update and DisableHotSquare use both,
        /// so this must only run once those calls have stopped.
        /// </summary>
        public override void UnloadContent()
        {
            mQuestionManager.UnloadContent();
            mQuestionManager        = null;

            mHotSquare.mSceneObj = null;
        }

        public void ResetBeforeEnviornmentChange()
        {
        }

        public void ReloadAfterEnviornmentChange()
        {
        }

        /// <summary>
        /// Enable and Disable are empty; the play field is switched on and off through mState
        /// instead.
        /// </summary>
        public override void Enable()
        {
        }

        public override void Disable()
        {
        }

        /// <summary>
        /// Returns early when the play field is not in the arcade, when the free camera is active
        /// or when the scene editor is attached, so none of the gameplay steps run in those cases.
        /// </summary>
        public override void Update(GameTime game_time)
        {
            if (mState == Actions.ARCADE_ROOM_STATE__NOT_IN_ARCADE)
             return;

            if (AskMyAvatarGame.IsFreeCamActive())
                return;

            if (AskMyAvatarGame.mSceneInterface.Editor != null && AskMyAvatarGame.mSceneInterface.Editor.EditorAttached)     // if sunburn editor is active
                return;

            // UpdatePlayer sets mPlayerIsMoving, which the footstep and dialog steps below read,
            // so it has to run first.
            UpdatePlayer(game_time);
            SetDebugLine();
            UpdatePlayerFootsteps(game_time);


            // higher level things
            CheckIfAvatarsShouldBeFacingThePlayer(game_time);
            DisplayMessageIfPlayerCloseToAvatar(game_time);
            UpdateHotSquarePosition(game_time);
        }

        /// <summary>
        /// Keeps the collider's height in range, handles the paused case, then moves the player
        /// from input and copies the result onto the avatar.
        /// </summary>
        public void UpdatePlayer(GameTime game_time)
        {
            if (mState != Actions.ARCADE_ROOM_STATE__IN_ARCADE)
                return;



            if (AskMyAvatarGame.mAvatarManager.mSignedInPlayerIndex == -1)      // protect against player over writes the first avatar
                return;

            // Example with offset 1.0: a Y of 1.3 is pulled down to 1.0, a Y of -0.2 is lifted to
            // 1.0, and a Y of 0.5 is left alone; the rebuilt world matrix is a pure translation,
            // so any rotation in it is dropped.
            Vector3 pos = AskMyAvatarGame.mPlayerCollider.World.Translation;

            if (pos.Y > mPlayerHeightOffset)
            {
                pos.Y = mPlayerHeightOffset;
                Matrix new_world = Matrix.CreateTranslation(pos);
                AskMyAvatarGame.mPlayerCollider.World = new_world;
            }
            else if (pos.Y < 0.0f)
            {
                pos.Y = mPlayerHeightOffset;
                Matrix new_world = Matrix.CreateTranslation(pos);
                AskMyAvatarGame.mPlayerCollider.World = new_world;
            }

            // pause
            if (AskMyAvatarGame.IsPauseMenuEnabled())
            {
                // While paused, the player's avatar turns to face the camera every frame.
                RotatePlayerAvatarToFaceTheCamera();

                // first time in
                if (mFirstTimeIn)
                {
                    mFirstTimeIn = false;

                    // The first paused frame after a start or resume places the avatar at the
                    // collider.
                    SetNewPlayerPosition();

                    // All avatars are spawned only when the flag is already false; if it was true,
                    // spawning is skipped here and the flag is simply cleared.
                    if (AskMyAvatarGame.mAvatarsNeedToBeLoaded == false)
                    {
                        AskMyAvatarGame.mAvatarManager.mAvatarLoader.SpawnAllAvatars();
                    }

                    AskMyAvatarGame.mAvatarsNeedToBeLoaded = false;

                }



                // No movement input is read while the pause menu is up.
                return;
            }

           // can't move while these menus are up
            if( AskMyAvatarGame.IsStatsDialogEnabled() || AskMyAvatarGame.IsMessageDialogEnabled())
                return;

            // get input
            float time_delta = (float)game_time.ElapsedGameTime.TotalSeconds;
            KeyboardState keyboard_state = Keyboard.GetState();
            GamePadState pad_state = GamePad.GetState(AskMyAvatarGame.GetPlayerIndex());
            

            int character_index = 0;
            // Each character controller gets the player's index and feeds one update of the
            // collider, so mPlayerIsMoving holds the result of the last controller; with no
            // controllers it keeps last frame's value.
            foreach (SynapseGaming.LightingSystem.Collision.Controllers.ICharacterController character_controller in SynapseGaming.LightingSystem.Collision.Controllers.PhysicsMoveCharacterController.CharacterControllers)
            {
                character_controller.PlayerIndex = AskMyAvatarGame.GetPlayerIndex();
               
                mPlayerIsMoving = AskMyAvatarGame.mPlayerCollider.UpdateThirdPersonInput(game_time, AskMyAvatarGame.camera, character_controller as SynapseGaming.LightingSystem.Collision.Controllers.PhysicsMoveCharacterController);

                character_index++;
            }


            // Runs after input so the avatar follows the collider's new position and heading in
            // the same frame.
            SetNewPlayerPosition();
        }

        /// <summary>
        /// Copies the collider's ground position and heading onto the signed-in player's avatar and
        /// picks the walk or idle animation from mPlayerIsMoving.
        /// </summary>
        void SetNewPlayerPosition()
        {

            if (AskMyAvatarGame.mAvatarManager.mAvatars.Count == 0 || AskMyAvatarGame.mPlayerCollider == null)
                return;

            // set new player position
            AvatarManagerBase.tAvatarInfo avatar_info = AskMyAvatarGame.mAvatarManager.mAvatars[AskMyAvatarGame.mAvatarManager.mSignedInPlayerIndex];
            avatar_info.mPosition = AskMyAvatarGame.mPlayerCollider.World.Translation;
            avatar_info.mPosition.Y = 0.0f;

            // The collider's Y rotation in radians becomes degrees plus 180; a rotation of 0 gives
            // 180, and π/2 gives 270.
            float current_rotation = AskMyAvatarGame.mPlayerCollider.RotationY;
            current_rotation = MathHelper.ToDegrees(current_rotation);
            current_rotation += 180.0f;
            AskMyAvatarGame.mAvatarManager.SetAvatarPositionAndRotation(AskMyAvatarGame.mAvatarManager.mSignedInPlayerIndex, avatar_info.mPosition, current_rotation);
            // The record is a copy, so the new position is stored back into the list.
            AskMyAvatarGame.mAvatarManager.mAvatars[AskMyAvatarGame.mAvatarManager.mSignedInPlayerIndex] = avatar_info;


            // player animation
            if (mPlayerIsMoving)
            {
                AskMyAvatarGame.mAvatarManager.mAvatarAnimator.PlayAnimation(AskMyAvatarGame.mAvatarManager.mSignedInPlayerIndex, AvatarAnimatorBase.AnimationType.Walk, false);
            }
            else
            {
                AskMyAvatarGame.mAvatarManager.mAvatarAnimator.PlayAnimation(AskMyAvatarGame.mAvatarManager.mSignedInPlayerIndex, AskMyAvatarGame.mAvatarManager.mAvatarAnimator.GetIdleAnimForPlayer(), true);
            }
        }

        /// <summary>
        /// The first moving frame plays a footstep at once and starts the timer; later frames add
        /// elapsed time and play again when it exceeds 0.5 s. With 20 ms frames, 25 frames reach
        /// exactly 500 ms, which is not more, so the 26th frame (520 ms) plays and resets. Stopping
        /// clears the flag, so the next movement plays at once.
        /// </summary>
        void UpdatePlayerFootsteps(GameTime game_time)
        {
            if (mPlayerIsMoving)
            {
                // start walking audio
                if (mPlayerFootstepAudioInfo.mIsPlayingFootsteps == false)
                {
                    mPlayerFootstepAudioInfo.mIsPlayingFootsteps = true;
                    AskMyAvatarGame.mcAudioManager.PlayPlayerFootstepsAudio();
                    mPlayerFootstepAudioInfo.mFootstepsTimer_Walking = TimeSpan.Zero;
                }
                // walking we need audio sync with walking animation
                else
                {
                    mPlayerFootstepAudioInfo.mFootstepsTimer_Walking += game_time.ElapsedGameTime;
                    if (mPlayerFootstepAudioInfo.mFootstepsTimer_Walking > TimeSpan.FromSeconds(tPlayerFootstepAudioInfo.FOOTSTEPS_WALKING_AUDIO_SPEED))
                    {
                        AskMyAvatarGame.mcAudioManager.PlayPlayerFootstepsAudio();
                        mPlayerFootstepAudioInfo.mFootstepsTimer_Walking = TimeSpan.Zero;
                    }
                }
            }
            else
            {
                // not walking, so the next step starts the footstep audio again
                mPlayerFootstepAudioInfo.mIsPlayingFootsteps = false;
            }
        }


        /// <summary>
        /// Turns the player's avatar along the flat direction from the camera to the player; both
        /// heights are zeroed so the avatar only yaws.
        /// </summary>
        public void RotatePlayerAvatarToFaceTheCamera()
        {
            if (AskMyAvatarGame.mAvatarManager.mAvatars.Count == 0 || AskMyAvatarGame.mAvatarManager.mSignedInPlayerIndex >= AskMyAvatarGame.mAvatarManager.mAvatars.Count)
                return;

            AvatarManagerBase.tAvatarInfo avatar_info = AskMyAvatarGame.mAvatarManager.mAvatars[AskMyAvatarGame.mAvatarManager.mSignedInPlayerIndex];


            Vector3 pos = AskMyAvatarGame.mPlayerCollider.World.Translation;
            pos.Y = 0.0f;

            Vector3 camera_pos = AskMyAvatarGame.camera.Position;
            camera_pos.Y = 0.0f;

            // Moving the camera X by 0.1 when the X values match keeps the difference nonzero, so
            // the normalize never gets a zero vector when the camera is straight above the player.
            if (camera_pos.X == pos.X)
                camera_pos.X += 0.1f;

            Vector3 dir = Vector3.Normalize(pos - camera_pos);
            AskMyAvatarGame.mAvatarManager.SetAvatarPositionAndRotation(ref avatar_info, dir);
        }
        public void SetDebugLine()
        {
        }

        /// <summary>
        /// Casts a ray forward from new_pos, raised by 0.1, against environment boxes and other
        /// active avatars. A hit strictly between 0 and MIN_DISTANCE_FOR_COLLISION_CHECK counts as
        /// a collision: 0.6 collides, 1.2 does not. Only environment hits fill
        /// scene_object_collided_with; an avatar hit returns true with it still null.
        /// </summary>
        public bool DoesCollide(int avatar_index, Vector3 current_pos, Vector3 new_pos, Vector3 forward_direction, ref SceneObject scene_object_collided_with)
        {
            scene_object_collided_with = null;

            Vector3 start = new_pos;
            start.Y += 0.1f;        // make it higher waist height

            // Normalizing makes the ray's hit distance a distance in world units, which the range
            // check needs.
            forward_direction = Vector3.Normalize(forward_direction);

            Ray ray = new Ray(start, forward_direction);
            Vector3 startray_pos = start;


            // The debug line runs 10 units ahead and is scaled by WORLD_SCALE_MULTIPLIER only for
            // drawing; the ray itself keeps unscaled positions.
            Vector3 End = startray_pos;
            End = startray_pos + forward_direction * 10.0f;

            startray_pos *= Globals.WORLD_SCALE_MULTIPLIER;
            End *= Globals.WORLD_SCALE_MULTIPLIER;

            AskMyAvatarGame.SetDebugLine(startray_pos, End, Color.Red);


            // check environment
            foreach (SceneEntity entity in AskMyAvatarGame.mEnvironmentManager.mEnvironment_1.mFoundSceneObjects)
            {
                // A direct cast, so any entity in the list that is not a SceneObject throws
                // InvalidCastException.
                SceneObject found_scene_object = (SceneObject)entity;

                // trees don't work, It always collides so we are skipping them
                if (found_scene_object.Name == "Tree")
                    continue;

                float? intersects_result = ray.Intersects(found_scene_object.WorldBoundingBox);
                if (intersects_result != null)
                {
                    if(intersects_result > 0.0f && (float)intersects_result < MIN_DISTANCE_FOR_COLLISION_CHECK)         // we have to check if it's in front of us, for the avatar we do it because the camera could be behind but not the environment.
                    {
                        scene_object_collided_with = found_scene_object;
                        return true;
                    }
                }
            }


            // check other avatars
            int avatar_index_to_check = 0;
            for (avatar_index_to_check = 0; avatar_index_to_check < AskMyAvatarGame.mAvatarManager.mAvatars.Count; avatar_index_to_check++)
            {
                // avatar_index is the avatar doing the move, so its own box is skipped.
                if (avatar_index_to_check == avatar_index)          // don't check against yourself
                    continue;

                if( AskMyAvatarGame.mAvatarManager.mAvatars[avatar_index_to_check].IsActive() == false )
                    continue;
                
                Avatar avatar = AskMyAvatarGame.mAvatarManager.mAvatars[avatar_index_to_check].mSunburnsAvatarObject;

                float? intersects_result = ray.Intersects(avatar.WorldBoundingBox);
                if (intersects_result !=null)
                {
                    if (intersects_result > 0.0f && (float)intersects_result < MIN_DISTANCE_FOR_COLLISION_CHECK)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// For each other active avatar that is standing still: one within the message distance
        /// always turns toward the player; one closer than 3.0 turns only when it lies in the
        /// player's view cone.
        /// </summary>
        void CheckIfAvatarsShouldBeFacingThePlayer(GameTime game_time)
        {
            Vector3 player_pos = AskMyAvatarGame.mPlayerCollider.World.Translation;
            player_pos.Y = 0.0f;

            for (int i = 0; i < AskMyAvatarGame.mAvatarManager.mAvatars.Count; i++)
            {
                if (i == AskMyAvatarGame.mAvatarManager.mSignedInPlayerIndex)
                    continue;

                if (AskMyAvatarGame.mAvatarManager.mAvatars[i].IsActive() == false)
                    continue;

                AvatarManagerBase.tAvatarInfo avatar_info = AskMyAvatarGame.mAvatarManager.mAvatars[i];
                if (avatar_info.mIsWalking == false)         // if we are walking the player might walk past the avatar if we rotate then.
                {
                    Vector3 avatar_pos = avatar_info.mPosition;
                    float avatar_distance = Vector3.Distance(player_pos, avatar_pos);


                    bool should_rotate_to_look_player = false;
                    
                    // short distance
                    if (avatar_distance < Globals.PLAYER_DISTANCE_TO_AVATAR_BEFORE_DISPLAYING_MESSAGE)
                    {
                        should_rotate_to_look_player = true;
                    }
                    // long distance, only when we are near him
                    else if (avatar_distance < 3.0f)
                    {
                        if (IsAvatarInPlayersCone(i, Globals.ANGLE_OF_CONE_FOR_PLAYER_ENGAGING_AVATAR))
                        {
                            should_rotate_to_look_player = true;
                        }
                    }

                    if (should_rotate_to_look_player)
                    {
                        // The target is the flat direction from the player to the avatar; the
                        // avatar's current forward is blended toward it rather than snapped.
                        Vector3 avatar_dir = Vector3.Normalize(avatar_pos - player_pos);
                        avatar_dir.Y = 0;

                        // The blend factor is the elapsed milliseconds times the speed; with a
                        // speed of 0.01 a 16 ms frame gives 0.16, so the facing moves 16% of the
                        // way that frame. Milliseconds is only the millisecond part of the elapsed
                        // time.
                        float time_step = game_time.ElapsedGameTime.Milliseconds * Globals.AVATAR_ROTATION_SPEED_WHEN_FACING_PLAYER;

                        Vector3 cur_avatar_dir = avatar_info.mSunburnsAvatarObject.World.Forward;
                        Vector3 new_avatar_dir = Vector3.Lerp(cur_avatar_dir, avatar_dir, time_step);

                        new_avatar_dir = Vector3.Normalize(new_avatar_dir);
                        new_avatar_dir.Y = 0;

                        AskMyAvatarGame.mAvatarManager.SetAvatarPositionAndRotation(ref avatar_info, new_avatar_dir);
                        // Turning also stops the avatar walking; the edited copy is then stored
                        // back.
                        AskMyAvatarGame.mAvatarManager.StopWalking(ref avatar_info, i);

                        AskMyAvatarGame.mAvatarManager.mAvatars[i] = avatar_info;
                    }
                }
            }
        }

        /// <summary>
        /// With a dialog already open, it keeps that avatar's message timer refreshed while the
        /// player stays near and disengages once the player leaves. With no dialog open and the
        /// player standing still, the first active avatar in range whose display timer has run out
        /// gets a dialog: a new random question if its retain timer has expired, otherwise its
        /// previous question.
        /// </summary>
        void DisplayMessageIfPlayerCloseToAvatar(GameTime game_time)
        {
            if (mQuestionManager.mNoMoreQuestionsToView)
                return;

            if (AskMyAvatarGame.IsFadeToBlackSystemActive())
                return;

            // can't move while these menus are up
            if (AskMyAvatarGame.IsPauseMenuEnabled() || AskMyAvatarGame.IsStatsDialogEnabled() || AskMyAvatarGame.IsMessageDialogEnabled() )
                return;

            Vector3 player_pos = AskMyAvatarGame.mPlayerCollider.World.Translation;
            player_pos.Y = 0.0f;

           

            // update avatar dialog
            if (AskMyAvatarGame.IsAvatarDialogEnabled())
            {
                int avatar_index = AskMyAvatarGame.mAvatarDialog.mAvatarIndex;
                // The dialog records which avatar it belongs to, and that index picks the distance
                // check.
                Vector3 avatar_pos = AskMyAvatarGame.mAvatarManager.mAvatars[avatar_index].mPosition;
                float avatar_distance = Vector3.Distance(player_pos, avatar_pos);

                // if we are still close say there is no new message
                if (avatar_distance < Globals.PLAYER_DISTANCE_TO_AVATAR_BEFORE_DISPLAYING_MESSAGE)
                {
                    AvatarManagerBase.tAvatarInfo info = AskMyAvatarGame.mAvatarManager.mAvatars[avatar_index];
                    info.mTimeForNewMessageTimer = TimeSpan.FromSeconds(Globals.NUM_SECONDS_FOR_AVATAR_TO_RETAIN_MESSAGE);      // after 30 seconds  
                    AskMyAvatarGame.mAvatarManager.mAvatars[avatar_index] = info;
                }
                // we had left the avatar so disable it
                else 
                {
                    if (AskMyAvatarGame.IsStatsDialogEnabled() == false)        // some dialogs will fight
                    {
                        DisengageFromAvatar(avatar_index, game_time);
                    }
                }

                return;
            }

            // No dialog opens while the player is moving, so walking past an avatar does not stop
            // the player.
            if (mPlayerIsMoving)        // let's walk past them
                return;

            for (int i = 0; i < AskMyAvatarGame.mAvatarManager.mAvatars.Count; i++)
            {
                if (i == AskMyAvatarGame.mAvatarManager.mSignedInPlayerIndex)
                    continue;

                if (AskMyAvatarGame.mAvatarManager.mAvatars[i].IsActive() == false)
                    continue;

                Vector3 avatar_pos = AskMyAvatarGame.mAvatarManager.mAvatars[i].mPosition;
                float avatar_distance = Vector3.Distance(player_pos, avatar_pos);


                if (avatar_distance < Globals.PLAYER_DISTANCE_TO_AVATAR_BEFORE_DISPLAYING_MESSAGE)
                {
                    AvatarManagerBase.tAvatarInfo info = AskMyAvatarGame.mAvatarManager.mAvatars[i];        // structs are copies not reference


                    // let the user interact with the avatar
                    info.mSunburnsAvatarObject.Visibility = (ObjectVisibility.Rendered | ObjectVisibility.Visible | ObjectVisibility.RenderedAndCastShadows);

                    if (info.mTimeUntilMessageDisplay <= TimeSpan.Zero)
                    {
                        // Blocking objects are hidden, the avatar stops and the camera starts
                        // zooming before the question is chosen.
                        HideObjectIfItsInTheWay();

                        AskMyAvatarGame.mAvatarManager.StopWalking(ref info, i);   // stop idle animating

                        AskMyAvatarGame.SetCameraFOVToReach_QUESTIONS(game_time);   // zoom in 

                        string avatar_question = "";
                        int question_index = -1;

                        // first encounter, get next question
                        if (info.mTimeForNewMessageTimer <= TimeSpan.Zero)
                        {
                            avatar_question = mQuestionManager.GetNextRandomQuestion(out question_index, i);
                            // -1 means no question was returned; break ends the search this frame
                            // without opening a dialog.
                            if (question_index == -1)
                                break;


                            if (avatar_question == "")
                                return;

                            info.mQuestionIndex = question_index;
                        }
                        else        // get the same question we last had
                        {
                            // Reuses the stored question index, so coming back inside the retain
                            // time shows the same question.
                            avatar_question = mQuestionManager.GetQuestionFromIndex(info.mQuestionIndex, true);
                        }

                        AskMyAvatarGame.EnableAvatarDialog(avatar_question, i);             // load the question into the dialog window

                        EnableHotSquare(avatar_pos);

                        // Restarting the retain timer lets the same question return if the player
                        // walks off and comes back.
                        info.mTimeForNewMessageTimer = TimeSpan.FromSeconds(Globals.NUM_SECONDS_FOR_AVATAR_TO_RETAIN_MESSAGE); // set timer

                        AskMyAvatarGame.mAvatarManager.mAvatars[i] = info;          // save the changes

                        return;
                    }

                }
            }


            
        }

        /// <summary>
        /// Casts a ray from a point 2 units along +Z from the player toward the camera and hides
        /// every visible environment object whose bounds it hits, at any distance. Each hidden
        /// object is added to the list; objects already hidden are skipped, so none is listed
        /// twice.
        /// </summary>
        public void HideObjectIfItsInTheWay()       // let's make sure the avatar is visible
        {
            Vector3 startray_pos = AskMyAvatarGame.mPlayerCollider.World.Translation;
            startray_pos.Z += 2.0f;

            Vector3 camera_pos = AskMyAvatarGame.camera.Position;

            if (camera_pos.X == startray_pos.X)
                camera_pos.X += 0.1f;

            Vector3 dir = Vector3.Normalize(startray_pos - camera_pos);
            // The difference points from the camera to the start point, so it is negated to aim
            // the ray at the camera.
            dir = -dir; // the normal should be going towards the player and not backwards  

            Ray ray = new Ray(startray_pos, dir);

            foreach (SceneEntity entity in AskMyAvatarGame.mEnvironmentManager.mEnvironment_1.mFoundSceneObjects)
            {
                SceneObject scene_obj = (SceneObject)entity;

                if (scene_obj.Visibility == ObjectVisibility.None)
                    continue;

                float? intersects_result = ray.Intersects(scene_obj.WorldBoundingBox);
                if (intersects_result != null)
                {
                    mSceneObjectsToHideDuringQuestion.Add(scene_obj);
                    scene_obj.Visibility = ObjectVisibility.None;       // turn off rendering for this object

                }
            }
        }

        /// <summary>
        /// Restores the listed objects' visibility; objects named COL_Tree are left hidden, yet
        /// still removed from the list when it is cleared.
        /// </summary>
        public void ShowObjectThatWeHidDuringQuestion()
        {
            for (int i = 0; i < mSceneObjectsToHideDuringQuestion.Count; i++)
            {
                if (mSceneObjectsToHideDuringQuestion[i].Name == "COL_Tree")
                    continue;

                mSceneObjectsToHideDuringQuestion[i].Visibility = (ObjectVisibility.Rendered | ObjectVisibility.Visible | ObjectVisibility.RenderedAndCastShadows);

            }

            mSceneObjectsToHideDuringQuestion.Clear();
        }

        /// <summary>
        /// Does nothing unless the avatar dialog is open. With the stats dialog up, it only marks
        /// the question done; otherwise it closes the dialog, hides the marker and returns the
        /// camera. In both cases the objects hidden for the question are shown again.
        /// </summary>
        void DisengageFromAvatar(int avatar_index, GameTime game_time)
        {
            if (AskMyAvatarGame.IsAvatarDialogEnabled())
            {
                if (AskMyAvatarGame.IsStatsDialogEnabled())
                {
                    mQuestionManager.SetQuestionToDone(avatar_index, game_time);      
                }
                else
                {
                    AskMyAvatarGame.DisableAvatarDialog();
                    DisableHotSquare();

                    AskMyAvatarGame.SetCameraFOVToReach_IN_GAME(game_time);         // return the camera
                }

                ShowObjectThatWeHidDuringQuestion();
            }

            
        }

        /// <summary>
        /// The avatar is in the cone when the dot product of the collider's direction and the unit
        /// vector to the avatar is strictly above the cosine of the cone angle; for 30° that is cos
        /// 30° ≈ 0.866. An avatar exactly at the player's position normalizes to NaN, so the test
        /// fails.
        /// </summary>
        bool IsAvatarInPlayersCone(int avatar_index, float cone_angle)
        {

            Matrix player_world = AskMyAvatarGame.mPlayerCollider.World;
            Vector3 player_pos = player_world.Translation;
            player_pos.Y = 0.0f;



            double DOT_PRODUCT_PREDEFINE_CONE_ANGLE = Math.Cos(MathHelper.ToRadians(cone_angle));
            
            Vector3 dir_to_avatar = AskMyAvatarGame.mAvatarManager.mAvatars[avatar_index].mPosition - player_pos;
            dir_to_avatar.Normalize();


            Vector3 player_forward = AskMyAvatarGame.mPlayerCollider.World.Forward;
            player_forward.Normalize();

            if (Vector3.Dot(AskMyAvatarGame.mPlayerCollider.direction, dir_to_avatar) > DOT_PRODUCT_PREDEFINE_CONE_ANGLE)
            {
                return true;
            }


            return false;
        }

        /// <summary>
        /// The avatar position is scaled into world units before 2 is added to Y, so the lift is in
        /// scaled units; an avatar at (10, 0, 5) with a multiplier of 2 puts the marker at (20, 2,
        /// 10).
        /// </summary>
        void EnableHotSquare(Vector3 avatar_pos)
        {
            mHotSquare.mPosition = avatar_pos;
            mHotSquare.mPosition *= Globals.WORLD_SCALE_MULTIPLIER;
            mHotSquare.mPosition.Y += 2.0f;


            mHotSquare.mSceneObj.Visibility = ObjectVisibility.RenderedAndCastShadows;
        }

        /// <summary>
        /// A visibility of None is also the flag UpdateHotSquarePosition checks to skip its
        /// per-frame work.
        /// </summary>
        public void DisableHotSquare()
        {
            mHotSquare.mSceneObj.Visibility = ObjectVisibility.None;
            mHotSquare.mPosition = Vector3.Zero;
            mHotSquare.mSpin = 0.0f;
        }

        /// <summary>
        /// Lowers the spin by elapsed milliseconds times the frame-based rate and wraps negative
        /// values by adding 360: 5 minus 8 gives -3, then 357. The mesh is turned -1.57 rad (about
        /// a quarter turn) around X, then spun around Y, then moved to the marker position. This
        /// transform goes on the first renderable mesh, because the object's World stays the shared
        /// world matrix.
        /// </summary>
        void UpdateHotSquarePosition(GameTime game_time)
        {
            if (mHotSquare.mSceneObj.Visibility == ObjectVisibility.None)
                return;

          
            mHotSquare.mSpin -= game_time.ElapsedGameTime.Milliseconds * AskMyAvatarGame.GetFrameBasedTimer(game_time, Globals.HOT_SQUARE_SPIN_SPEED);       // can play with this to make the spin slower
            if (mHotSquare.mSpin < 0)
                mHotSquare.mSpin = 360.0f + mHotSquare.mSpin;

            RenderableMesh render_mesh = mHotSquare.mSceneObj.RenderableMeshes[0];


            Matrix trans_matrix = Matrix.CreateTranslation(mHotSquare.mPosition);

            Matrix mesh_to_object_rot = Matrix.CreateRotationX(-1.57f);
            mesh_to_object_rot *= Matrix.CreateRotationY(MathHelper.ToRadians(mHotSquare.mSpin));       // spin on the y axis

            Matrix final_matrix = mesh_to_object_rot * trans_matrix;

            render_mesh.MeshToObject = final_matrix;

            // Bounds are recomputed because the mesh transform moved the marker; the scene would
            // otherwise keep its old bounds.
            mHotSquare.mSceneObj.CalculateBounds();
        }

        /// <summary>
        /// Returns while the editor, a pause, confirmation, message or debug menu, or a fade is
        /// active; in the arcade state the switch takes no action.
        /// </summary>
        public void ProcessInput(GameTime game_time)
        {
            if (AskMyAvatarGame.mSceneInterface.Editor != null && AskMyAvatarGame.mSceneInterface.Editor.EditorAttached)     // if sunburn editor is active
            {
                return;
            }

            if (AskMyAvatarGame.IsPauseMenuEnabled() || AskMyAvatarGame.IsConfirmationDialogEnabled() || AskMyAvatarGame.IsMessageDialogEnabled() || AskMyAvatarGame.IsDebugMenuActive())
            {
                return;
            }

            if (AskMyAvatarGame.IsFadingToBlack())
            {
                return;
            }
           
           
            switch (mState)
            {
                case Actions.ARCADE_ROOM_STATE__IN_ARCADE:
                    break;
            }
        }

        public void DrawText(SpriteBatch sprite_batch)
        {
        }


        public void HandleTheUsersGamertagChanging(GameTime game_time)
        {
        }


        public void PressStartActivated()
        {
            ResetPlayerPosition();
        }

        /// <summary>
        /// Puts the collider at the fixed spawn (40, height offset, -29.5), the avatar at the same
        /// point on the ground, and the camera 1 unit toward -Z at ground height. Nothing happens
        /// if no player is signed in, the index is outside the avatar list or the collider is null.
        /// </summary>
        public void ResetPlayerPosition()       // player 1 always resets if they want to, this is to help unblock other from being stuck
        {

            if (AskMyAvatarGame.mAvatarManager.mSignedInPlayerIndex != -1)
            {
                if (AskMyAvatarGame.mAvatarManager.mAvatars.Count > AskMyAvatarGame.mAvatarManager.mSignedInPlayerIndex)
                {
                    // set avatar back to original position
                    if (AskMyAvatarGame.mPlayerCollider != null)
                    {

                        Vector3 pos = new Vector3(40.0f, mPlayerHeightOffset, -29.5f);
                        Vector3 dir = Vector3.Zero;

                        Matrix new_world = Matrix.CreateTranslation(pos);
                        AskMyAvatarGame.mPlayerCollider.World = new_world;

                        AvatarManagerBase.tAvatarInfo avatar_info = AskMyAvatarGame.mAvatarManager.mAvatars[AskMyAvatarGame.mAvatarManager.mSignedInPlayerIndex];
                        // The avatar record stores ground-level positions, so Y is cleared before
                        // it is copied in and before the camera uses it.
                        pos.Y = 0.0f;
                        avatar_info.mPosition = pos;
               

                        AskMyAvatarGame.mAvatarManager.SetAvatarPositionAndRotation(ref avatar_info, dir);
                        AskMyAvatarGame.mAvatarManager.mAvatars[AskMyAvatarGame.mAvatarManager.mSignedInPlayerIndex] = avatar_info;

                        pos.Z -= 1.0f;
                        AskMyAvatarGame.camera.Position = pos; 
                    }
                }
            }
        }

        public override void Game_StartNew(GameTime game_time)
        {
            Game_StartNewOrResume(game_time);
        }

        public override void Game_Resume(GameTime game_time)
        {
            Game_StartNewOrResume(game_time);
        }

        /// <summary>
        /// Start and resume reset alike: the first-time flag is set again so the next paused frame
        /// re-places and may spawn avatars, the marker is hidden, and movement and footstep pacing
        /// are cleared before the player goes back to spawn.
        /// </summary>
        public override void Game_StartNewOrResume(GameTime game_time)
        {

            mFirstTimeIn = true;
            DisableHotSquare();
            mPlayerIsMoving = false;

            mPlayerFootstepAudioInfo.Init();

            ResetPlayerPosition();
        }

        /// <summary>
        /// Leaving the arcade state makes Update and UpdatePlayer return at once until
        /// SetPlayFieldStateReady runs again.
        /// </summary>
        public override void Game_End(GameTime game_time)
        {
            mState = Actions.ARCADE_ROOM_STATE__NOT_IN_ARCADE;
        }

        /// <summary>
        /// With a writer, it writes only the section token; without one, it reads a string and
        /// succeeds only if it equals the token. Any exception, including a null reader, gives
        /// false; no other play-field state is saved or restored.
        /// </summary>
        public bool Serialize( System.IO.BinaryReader reader, System.IO.BinaryWriter writer, string version_number )
        {
            bool success = false;

            string token = "ARCADE_ROOM";

            try
            {

                // write out 
                if (writer != null)
                {

                    writer.Write(token);

                    success = true;
                }
                // read in 
                else
                {
                    string token_check = reader.ReadString();

                    if (token_check == token)
                    {
                        success = true;
                    }
                }
            }
            catch
            {
                success = false;
            }

            return success;
        }
    }
}
