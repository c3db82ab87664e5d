using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Design;

using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;

using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;
using SynapseGaming.LightingSystem.Effects;

#if WINDOWS

    #if DEBUG
    #endif

#endif




namespace AskMyAvatar
{
    public class AvatarManagerBase
    {
        #region Avatar Info
        public struct tAvatarInfo
        {
            public IAvatarAnimation mCurrentAnimation;
            public AvatarAnimatorBase.AnimationType mCurrentAnimationType;
            public bool mAnimationIsIdleType;

            private bool mIsActive;
            public Vector3 mPosition;
            public float mRotation;
            public float mScaleFactor;
            public TimeSpan mTimeUntilWordBubbleActive;
            public string mWordBubbleText;
            public Color mWordBubbleTextColor;
            public TimeSpan mTimeUntilMessageDisplay;
            public int mQuestionIndex;
            public TimeSpan mTimeForNewMessageTimer;
            public TimeSpan mTimeUntilWeStartWalking;
            public TimeSpan mHowLongWeveBeenWalkingTimer;
            public bool mIsWalking;

            public AvatarCollider mAvatarCollider;
            public Avatar mSunburnsAvatarObject;
            public AvatarRenderer mAvatarRenderer;
            public AvatarDescription mAvatarDescription;

            public void Init()
            {
                mIsActive = false;
                mPosition = Vector3.Zero;
                mRotation = 0.0f;
                mScaleFactor = 1.0f;
                mTimeUntilMessageDisplay = TimeSpan.Zero;
                mTimeForNewMessageTimer = TimeSpan.Zero;
                mTimeUntilWordBubbleActive = TimeSpan.Zero;
                mWordBubbleText = "";
                mWordBubbleTextColor = Color.Black;
                mTimeUntilWeStartWalking = TimeSpan.Zero;
                mHowLongWeveBeenWalkingTimer = TimeSpan.Zero;
                mIsWalking = false;

                mSunburnsAvatarObject = null;
                mAvatarRenderer = null;
                mAvatarDescription = null;
                
                mCurrentAnimation = null;
                mCurrentAnimationType = AvatarAnimatorBase.AnimationType.ANIMATION_TYPE_INVALID;
                mAnimationIsIdleType = false;
            }

            public void Disable()
            {
                mIsActive = false;
                mSunburnsAvatarObject.Visibility = ObjectVisibility.None;
                mTimeUntilMessageDisplay = TimeSpan.Zero;
                mTimeForNewMessageTimer = TimeSpan.Zero;
                mTimeUntilWordBubbleActive = TimeSpan.Zero;
                mWordBubbleText = "";
                mWordBubbleTextColor = Color.Black;
                mTimeUntilWeStartWalking = TimeSpan.Zero;
                mHowLongWeveBeenWalkingTimer = TimeSpan.Zero;
                mIsWalking = false;

                mCurrentAnimation = null;
                mCurrentAnimationType = AvatarAnimatorBase.AnimationType.ANIMATION_TYPE_INVALID;
                mAnimationIsIdleType = false;
            }

            public void Enable()
            {
                mIsActive = true;
                if (mSunburnsAvatarObject != null)
                {
                    mSunburnsAvatarObject.Visibility = ObjectVisibility.Rendered;
                }
                mTimeUntilMessageDisplay = TimeSpan.Zero;
                mTimeForNewMessageTimer = TimeSpan.Zero;
                mTimeUntilWordBubbleActive = TimeSpan.Zero;
                mWordBubbleText = "";
                mWordBubbleTextColor = Color.Black;
                mTimeUntilWeStartWalking = TimeSpan.FromSeconds(RNG.GetRandomInt(MIN_SECONDS_BEFORE_STARTING_TO_WALK, MAX_SECONDS_BEFORE_STARTING_TO_WALK));
                mHowLongWeveBeenWalkingTimer = TimeSpan.Zero;
                mIsWalking = false;
            }
            public bool IsActive()
            {
                return mIsActive && mAvatarRenderer.State == AvatarRendererState.Ready;
            }
        }
        #endregion
        private AskMyAvatarGame askmyavatar_game;
        public AskMyAvatarGame AskMyAvatarGame
        {
          get { return this.askmyavatar_game; }
          set { this.askmyavatar_game = value; }
        }
        public const int INVALID_AVATAR_INDEX = -1;
        private const int MIN_SECONDS_BEFORE_STARTING_TO_WALK = 4;
        private const int MAX_SECONDS_BEFORE_STARTING_TO_WALK = 10;
        private const int MIN_SECONDS_TO_WALK = 3;
        private const int MAX_SECONDS_TO_WALK = 5;
        private const float MIN_AVATAR_WALKING_SPEED = 0.02f;
        private const float MAX_AVATAR_WALKING_SPEED = 0.05f;
        private const int MIN_SECONDS_BEFORE_WORDBUBBLE_BECOMES_ACTIVE = 1; 
        
        public AvatarLoaderXbox mAvatarLoader;
        public AvatarAnimatorXbox mAvatarAnimator;
        public AvatarSpawner mAvatarSpawner;
        private WordBubbles mWordBubbles;
       

        #region Initialize, Load Content, Destroy

        public void Initialize(AskMyAvatarGame askmyavatar)
        {
            this.AskMyAvatarGame = askmyavatar;

            this.mAvatarLoader = new AvatarLoaderXbox();
            this.mAvatarAnimator = new AvatarAnimatorXbox();
            this.mAvatarSpawner = new AvatarSpawner();

            this.mAvatarLoader.Initialize(this.AskMyAvatarGame, this);
            this.mAvatarAnimator.Initialize(this.AskMyAvatarGame, this);
            this.mAvatarSpawner.Initialize(this.AskMyAvatarGame, this);
            mWordBubbles = new WordBubbles();
            mWordBubbles.Initialize(this.AskMyAvatarGame, this);

            this.mSignedInPlayerIndex = INVALID_AVATAR_INDEX;


        }
        public void LoadContent_Global()
        {
            AskMyAvatarGame.DisplayWhatsBeingLoaded("Load Avatar Animations");
            mAvatarAnimator.LoadAllAnimations();

        }
        public void LoadContent_InGame()
        {
            LoadTexturesBasedOnResolution();
            mWordBubbles.LoadContent();
        }

        private void LoadTexturesBasedOnResolution()
        {
            this.SetVarsBasedOnResolution();
        }
        private void SetVarsBasedOnResolution()
        {
            
        }

        public void VideoResolutionChanged(bool is_swapping_hi_low_res_textures)
        {
            this.LoadTexturesBasedOnResolution();
            mWordBubbles.VideoResolutionChanged(is_swapping_hi_low_res_textures);
        }

        public void UnloadContent()
        {
            this.UnloadAvatars();
            mAvatars = null;   
        }

        public void UnloadAvatar(int avatar_index)
        {
            if (avatar_index >= 0 && avatar_index < mAvatars.Count)
            {
                DisableAvatar(avatar_index);
                if (mAvatars[avatar_index].mAvatarCollider != null)
                {
                    AskMyAvatarGame.mSceneInterface.ObjectManager.Remove(mAvatars[avatar_index].mAvatarCollider);
                }                
                AskMyAvatarGame.mSceneInterface.AvatarManager.Remove(mAvatars[avatar_index].mSunburnsAvatarObject);    
                mAvatars.Remove(mAvatars[avatar_index]);
            }
        }

        public void UnloadAvatars()
        {
            if (mAvatars != null)
            {
                while (mAvatars.Count > 0)
                {
                    UnloadAvatar(0);
                }
                mAvatars.Clear();
            }
            mSignedInPlayerIndex = INVALID_AVATAR_INDEX;
        }

        public void DisableAllAvatars()
        {
            for (int i = 0; i < mAvatars.Count; ++i)
            {
               DisableAvatar(i);
            }
            mAvatars.Clear();
        }

        public void DisableAllAvatars_ExceptPlayer()
        {
            for (int i = 0; i < mAvatars.Count; ++i)
            {
               if (i != mSignedInPlayerIndex)
               { 
                    if (mAvatars[i].IsActive())
                    {
                        DisableAvatar(i);
                    }
               }
            }
        }


        #endregion

        #region Update, Draw
        public List<tAvatarInfo> mAvatars = new List<tAvatarInfo>(Globals.MAX_AVATARS);
      
        
        public int mSignedInPlayerIndex = INVALID_AVATAR_INDEX;

        public void Update(GameTime game_time)
        {
            bool recheck_avatars = true;
            if (mAvatarLoader.mAvatarLoadingState == AvatarLoaderBase.eAvatarLoadingState.AVATAR_LOADING_STATE__DONE)
            {
                recheck_avatars = false;
            }


            if (this.AskMyAvatarGame.AreGlobalAssetsLoaded() == false)
            {
                return;
            }

            

            if(AskMyAvatarGame.GetGameState() == AskMyAvatarGame.Actions.GAMESTATE_UNKNOWN ||
                AskMyAvatarGame.GetGameState() == AskMyAvatarGame.Actions.GAMESTATE_PRESS_START_SCREEN ||
                AskMyAvatarGame.mGameIsExiting == true)
            {
                return;
            }


            if (mAvatarLoader.mAvatarsHaveBeenLoaded == false)
            {
                mAvatarLoader.LoadAllAvatars();
            }

            if (this.AskMyAvatarGame.IsFreeCamActive() == true)
            {
                return;
            }


            if (mAvatars == null || mAvatars.Count == 0)
            {
                return;
            }

            UpdateOurTimers(game_time);

            mAvatarAnimator.UpdateAllAnimations(game_time);

            EnableAvatarShadowsIfValid();

            for (int i = 0; i < mAvatars.Count; ++i)
            {
                if (mAvatars[i].IsActive() && mAvatars[i].mAvatarCollider != null)
                {
                    Matrix scale = Matrix.CreateScale(1);  
                    Vector3 position = mAvatars[i].mPosition;
                    position.Y += 1;
                    mAvatars[i].mAvatarCollider.World = scale * Matrix.CreateRotationY(0.0f) * Matrix.CreateTranslation(position);
                }
            }
            
  
        }

        private void EnableAvatarShadowsIfValid()
        {
            if (AskMyAvatarGame.mCurrentUpdateFrame % 5 == 0)
            {
                return;
            }

            int num_rendered = 0;
            int num_not_rendered = 0;
            Vector3 player_pos = AskMyAvatarGame.mPlayerCollider.World.Translation;
            for (int i = 0; i < mAvatars.Count; ++i)
            {
                if (i != mSignedInPlayerIndex)
                {
                    if (!mAvatars[i].IsActive())
                    {
                        continue;
                    }
                    if (i == mSignedInPlayerIndex)
                    {
                        mAvatars[i].mSunburnsAvatarObject.Visibility = ObjectVisibility.RenderedAndCastShadows;
                        continue;
                    }
                    Vector3 avatar_pos = mAvatars[i].mPosition;
                    float distance = Vector3.Distance(player_pos, avatar_pos);
                    if (distance < Globals.AVATAR_DISTANCE_TO_PLAYER_TO_ENABLE_SHADOWS)
                    {
                        num_rendered++;
                        mAvatars[i].mSunburnsAvatarObject.Visibility = ObjectVisibility.RenderedAndCastShadows;
                    }
                    else
                    {
                        if (AskMyAvatarGame.IsFreeCamActive() == true)
                        {
                            mAvatars[i].mSunburnsAvatarObject.Visibility = ObjectVisibility.RenderedAndCastShadows;
                        }
                        else
                        {
                            num_not_rendered++;
                            mAvatars[i].mSunburnsAvatarObject.Visibility = ObjectVisibility.None;
                        }
                    }
                }
            }
        }

        private float CAMERA_BOUNDS_LEFT_OF_PLAYER = 5.0f;
        private float CAMERA_BOUNDS_RIGHT_OF_PLAYER = 5.0f;
        private float CAMERA_BOUNDS_BELOW_PLAYER = 3.0f; 


        private bool AvatarOutOfCameraView(Vector3 player_pos, Vector3 avatar_pos)
        {
            Vector3 camera_pos = AskMyAvatarGame.camera.Position;


            return true;
        }

        private void UpdateOurTimers(GameTime game_time)
        {

            for (int i = 0; i < mAvatars.Count; ++i)
            {
                if (i == mSignedInPlayerIndex)
                {
                    continue;
                }
                if (mAvatars[i].IsActive() == false)
                {
                    continue;
                }

                // variables
                var avatar_info = mAvatars[i];


                // timer for how long until messagge is displayed
                avatar_info.mTimeUntilMessageDisplay -= game_time.ElapsedGameTime;
                if (avatar_info.mTimeUntilMessageDisplay <= TimeSpan.Zero)
                {
                    avatar_info.mTimeUntilMessageDisplay = TimeSpan.Zero;
                }

                // timer for how long until new message is displayed
                avatar_info.mTimeForNewMessageTimer -= game_time.ElapsedGameTime;
                if (avatar_info.mTimeForNewMessageTimer <= TimeSpan.Zero)
                {
                    avatar_info.mTimeForNewMessageTimer = TimeSpan.Zero;
                }

                // walking information
                if (avatar_info.mIsWalking)
                {
                    UpdateWalking(ref avatar_info, i, game_time);
                }
                else
                {
                    if (mAvatarLoader.mAvatarLoadingState == AvatarLoaderBase.eAvatarLoadingState.AVATAR_LOADING_STATE__DONE)
                    {
                        avatar_info.mTimeUntilWeStartWalking -= game_time.ElapsedGameTime;
                        if (avatar_info.mTimeUntilWeStartWalking <= TimeSpan.Zero)
                        {
                            StartWalking(ref avatar_info, i);
                        }
                    }
                }
                
                // write our values back
                mAvatars[i] = avatar_info;
            }
        }

        private void StartWalking(ref tAvatarInfo avatar_info, int avatar_index)
        {
            float randomAngle = RNG.GetRandomFloat(45, 315);
            float new_rotation = avatar_info.mRotation + randomAngle;
            if (new_rotation > 360)
            {
                new_rotation -= 360;
            }
            
            mAvatars[avatar_index] = avatar_info;
            SetAvatarPositionAndRotation(avatar_index, avatar_info.mPosition, new_rotation);
            avatar_info = mAvatars[avatar_index];

           
            
            avatar_info.mIsWalking = true;
            avatar_info.mHowLongWeveBeenWalkingTimer = TimeSpan.FromSeconds(RNG.GetRandomInt(MIN_SECONDS_TO_WALK, MAX_SECONDS_TO_WALK));
            avatar_info.mTimeUntilWeStartWalking = TimeSpan.Zero;

            mAvatars[avatar_index] = avatar_info;
            mAvatarAnimator.PlayAnimation(avatar_index, AvatarAnimatorBase.AnimationType.Walk, false);
            avatar_info = mAvatars[avatar_index];
        }

        private void UpdateWalking(ref tAvatarInfo avatar_info, int avatar_index, GameTime game_time)
        {
            avatar_info.mHowLongWeveBeenWalkingTimer -= game_time.ElapsedGameTime;
            if (avatar_info.mHowLongWeveBeenWalkingTimer <= TimeSpan.Zero)
            {
                StopWalking(ref avatar_info, avatar_index);
                return;
            }


            Vector3 new_pos = avatar_info.mPosition;

            Vector3 transformed = Vector3.Normalize(avatar_info.mSunburnsAvatarObject.World.Forward);
            float distance_to_drive = RNG.GetRandomFloat(MIN_AVATAR_WALKING_SPEED, MAX_AVATAR_WALKING_SPEED); 

            new_pos = new_pos + (transformed * distance_to_drive);


            if (AskMyAvatarGame.mCurrentUpdateFrame % 5 == 0)
            {
                SceneObject test_object = null;
                if (AskMyAvatarGame.mPlayField.DoesCollide(avatar_index, avatar_info.mPosition, new_pos, avatar_info.mSunburnsAvatarObject.World.Forward, ref test_object) == true)
                {
                    StopWalking(ref avatar_info, avatar_index);

                    if (test_object != null)
                    {
                        if (test_object.Name == "FenceLeft" || test_object.Name == "FenceRight" ||
                            test_object.Name == "FenceFront" || test_object.Name == "FenceRear")
                        {
                            float new_rotation = avatar_info.mRotation + 180;
                            if (new_rotation > 360)
                            {
                                new_rotation -= 360;
                            }

                            avatar_info.mRotation = new_rotation;

                            mAvatars[avatar_index] = avatar_info;
                            SetAvatarPositionAndRotation(avatar_index, new_pos, new_rotation);
                            avatar_info = mAvatars[avatar_index];
                        }
                    }
                    return;
                }
            }
        
            mAvatars[avatar_index] = avatar_info;
            SetAvatarPositionAndRotation(avatar_index, new_pos, avatar_info.mRotation);
            avatar_info = mAvatars[avatar_index];
        }

        public void StopWalking(ref tAvatarInfo avatar_info, int avatar_index)
        {
            avatar_info.mHowLongWeveBeenWalkingTimer = TimeSpan.Zero;
            avatar_info.mTimeUntilWeStartWalking = TimeSpan.FromSeconds(RNG.GetRandomInt(MIN_SECONDS_BEFORE_STARTING_TO_WALK, MAX_SECONDS_BEFORE_STARTING_TO_WALK));

            if (avatar_info.mIsWalking == true)
            {
                avatar_info.mIsWalking = false;
                mAvatars[avatar_index] = avatar_info;
                mAvatarAnimator.PlayRandomIdle(avatar_index);
                avatar_info = mAvatars[avatar_index];
            }
        }

        public bool EnableAvatar(int avatar_index)
        {
            bool success = false;
            tAvatarInfo avatar_info = mAvatars[avatar_index];

            Vector3 random_pos = Vector3.Zero;
            float random_rot = 0;

            bool send_clip_message = true;


            avatar_info.Enable();
            avatar_info.mTimeUntilWordBubbleActive = TimeSpan.FromSeconds(MIN_SECONDS_BEFORE_WORDBUBBLE_BECOMES_ACTIVE);
            avatar_info.mWordBubbleText = mWordBubbles.GetWordBubbleText(avatar_index, AvatarManagerBase.INVALID_AVATAR_INDEX, ref avatar_info.mWordBubbleTextColor);
            avatar_info.mPosition = random_pos;
            avatar_info.mRotation = random_rot;
            mAvatars[avatar_index] = avatar_info;

            success = mAvatarAnimator.PlayRandomIdle(avatar_index);


            AskMyAvatarGame.EnableAvatar(AvatarManagerBase.INVALID_AVATAR_INDEX, avatar_index, send_clip_message);    

            
            SetAvatarPositionAndRotation(avatar_index, random_pos, random_rot);            

            return success;
        }

        public void DisableAvatar(int avatar_index)
        {
            tAvatarInfo avatar_info = mAvatars[avatar_index];
            avatar_info.Disable();
            mAvatars[avatar_index] = avatar_info;
            AskMyAvatarGame.DisableAvatar(avatar_index);
        }

        public void SetAvatarPositionAndRotation(int index, Vector3 position, float rotation)
        {
            tAvatarInfo avatar_info = mAvatars[index];
            avatar_info.mPosition = position;
            avatar_info.mRotation = rotation;
            mAvatars[index] = avatar_info;

            // Create the transformation matrix to orient the character.            
            Matrix rotationX = Matrix.CreateRotationX(0);
            Matrix scale = Matrix.CreateScale(mAvatars[index].mScaleFactor);

            rotationX *= Matrix.CreateRotationY(MathHelper.ToRadians(rotation));
            Matrix translation = Matrix.CreateTranslation(position);
            mAvatars[index].mSunburnsAvatarObject.World = scale * rotationX * translation;
        }

        public void SetAvatarPositionAndRotation(ref tAvatarInfo avatar_info, Vector3 direction)
        {
            Quaternion rotation = Quaternion.Identity;

            if (AvatarManagerBase.GetRotation(Vector3.Forward, direction, Vector3.Up, out rotation))
            {

                Matrix scaleMat = Matrix.CreateScale(avatar_info.mScaleFactor);
                Matrix rotationX = Matrix.CreateFromQuaternion(rotation);

                Matrix translation = Matrix.CreateTranslation(avatar_info.mPosition);

                Matrix world = scaleMat * rotationX * translation;

                avatar_info.mSunburnsAvatarObject.World = world;
            }
        }

        /// <summary>
        /// Returns true if rotation_result is initialized; false if the source and destination
        /// vectors are exactly opposed or exactly aligned.
        /// </summary>
        /// <returns>True if initialized; false if opposed or aligned.</returns>
        private static bool GetRotation(Vector3 source, Vector3 dest, Vector3 up,
            out Quaternion rotation_result)
        {
            rotation_result = Quaternion.Identity;
            float dot = Vector3.Dot(source, dest);

            if (Math.Abs(dot - -1.0f) < 0.000001f)
            {

                return false;
            }
            else if (Math.Abs(dot - 1.0f) < 0.000001f)
            {
                return false;
            }

            float rotAngle = (float)Math.Acos(dot);
            float flipAngle = MathHelper.ToRadians(180);
            rotAngle += flipAngle;

            Vector3 rotAxis = Vector3.Cross(source, dest);
            rotAxis = Vector3.Normalize(rotAxis);
            rotation_result = Quaternion.CreateFromAxisAngle(rotAxis, rotAngle);
            return true;
        }



        #endregion
        public int GetNextAvailableAvatarIndex()
        {
            for (int i = 0; i < mAvatars.Count; ++i)
            {
                if (i == mSignedInPlayerIndex)
                {
                    continue;
                }
                else if (mAvatars[i].IsActive() == false)
                {
                    return i;
                }
            }

            return INVALID_AVATAR_INDEX;
        }







        //-------------------------------------------

        public bool PlayRandomIdle(int avatar_index)
        {
            return mAvatarAnimator.PlayRandomIdle(avatar_index);
        }

        public tAvatarInfo GetAvatarInfo(int avatar_index)
        {
            return mAvatars[avatar_index];
        }
        



        public void ClearAvatarsWordBubble(int avatar_index)
        {
            tAvatarInfo avatar_info = mAvatars[avatar_index];
            avatar_info.mWordBubbleText = "";
            mAvatars[avatar_index] = avatar_info;
        }


        public void ReloadAfterEnviornmentChange()
        {


        }

        public void DrawText(SpriteBatch sprite_batch)
        {
            if (this.AskMyAvatarGame.GetGameState() != AskMyAvatarGame.Actions.GAMESTATE_GAME)
            {
                return;
            }

            DrawQuestionMarkOverAvatars(sprite_batch);
            mWordBubbles.DrawText(sprite_batch);
        }

        private float HEIGHT_OFFSET_FOR_QUESTION_MARK_TEXT = 2.0f;
        private void DrawQuestionMarkOverAvatars(SpriteBatch sprite_batch)
        { 
            if (this.AskMyAvatarGame.mPlayField.mQuestionManager.mNoMoreQuestionsToView == true)
            {
                return;
            }
            if (this.AskMyAvatarGame.IsFadeToBlackSystemActive() == true)
            {
                return;
            }

         
            for (int i = 0; i < mAvatars.Count; ++i)
            { 
                if (i == mSignedInPlayerIndex)
                {
                    continue;
                }

                if (mAvatars[i].IsActive() == false)
                {
                    continue;
                }
                if(mAvatars[i].mTimeUntilMessageDisplay > TimeSpan.Zero)
                {
                    continue;
                }
                if (mAvatars[i].mSunburnsAvatarObject.Visibility != ObjectVisibility.RenderedAndCastShadows)//avatar hasn't been loaded yet
                {
                    continue;
                }           
                if (this.AskMyAvatarGame.IsAvatarDialogEnabled() == true && 
                    this.AskMyAvatarGame.mAvatarDialog.mAvatarIndex == i)
                {
                    continue;
                }

          
                
                Vector3 world_pos = mAvatars[i].mPosition;
                world_pos.Y += HEIGHT_OFFSET_FOR_QUESTION_MARK_TEXT;

                Vector3 projected_point = this.AskMyAvatarGame.GetViewPort().Project(world_pos,
                    this.AskMyAvatarGame.msProjectionMatrix,
                    this.AskMyAvatarGame.GetCameraView(),
                    Matrix.Identity);

                if (projected_point.Z >= 0 && projected_point.Z <= 1)
                {
                    int int_x = (int)projected_point.X;
                    int int_y = (int)projected_point.Y;
                    Vector2 vec_loc = new Vector2(int_x, int_y);
                    sprite_batch.DrawString(this.AskMyAvatarGame.mcFont_18, "?", vec_loc, Color.White);               
                }

            
            }
        }

        #region Start / End of Game Functions
        public void PressStartActivated()
        {
            mAvatarLoader.LoadAvatar_WithSignedInUser();
        }

        public void Game_StartNew(GameTime game_time)
        { 

            Game_StartNewOrResume(game_time);
        }
        public void Game_Resume(GameTime game_time)
        { 

            Game_StartNewOrResume(game_time);
        }
        public void Game_StartNewOrResume(GameTime game_time)
        {
            
        }

        public void Game_End(GameTime game_time)
        {

        }



        #endregion
    }

    public class AvatarManagerXbox : AvatarManagerBase
    {
        public void Initialize(AskMyAvatarGame askmyavatar)
        {
            base.Initialize(askmyavatar);
        }
    }


}
