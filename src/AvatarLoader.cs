/*
 * Builds a renderable avatar record from an AvatarDescription and registers it with the Sunburn
 * scene and the avatar manager's list. Initialize must run first to supply the game and the
 * AvatarManagerBase. LoadAvatar reads and changes that manager's mAvatars list,
 * mSignedInPlayerIndex and mAvatarSpawner. Each successful load appends one tAvatarInfo, an
 * exception rolls the append back, and the new entry is then handed to the spawner. The
 * loading-state fields are public, and Reset returns them to their starting values.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using SynapseGaming.LightingSystem.Rendering;
using CustomAvatarAnimation;

namespace AskMyAvatar
{
    public class AvatarLoaderBase
    {
        public AvatarManagerBase mAvatarManagerBase;
        private AskMyAvatarGame askmyavatar_game;
        public AskMyAvatarGame AskMyAvatarGame
        {
            get { return askmyavatar_game; }
            set { askmyavatar_game = value; }
        }

        // Avatar Loading
        public bool mAvatarsHaveBeenLoaded = false;
        /// <summary>
        /// Stages of the avatar loading sequence; within this class only NOT_STARTED is ever
        /// assigned, by the field initializer and by Reset.
        /// </summary>
        public enum eAvatarLoadingState
        {
            AVATAR_LOADING_STATE__NOT_STARTED,
            AVATAR_LOADING_STATE__STARTED,
            AVATAR_LOADING_STATE__WAITING_FOR_LOAD,
            AVATAR_LOADING_STATE__DONE,
        }
        public eAvatarLoadingState mAvatarLoadingState = eAvatarLoadingState.AVATAR_LOADING_STATE__NOT_STARTED;
        /// <summary>
        /// -1 means no avatar index is currently being loaded; Reset puts it back to -1.
        /// </summary>
        public int mCurrentAvatarIndexLoading = -1;

        //---------------------------------------------------
        /// <summary>
        /// Clear/Initialize member variables.
        /// </summary>
        public void Initialize(AskMyAvatarGame askmyavatar, AvatarManagerBase avatar_manager)
        {
            AskMyAvatarGame = askmyavatar;
            mAvatarManagerBase = avatar_manager;

        }

        /// <summary>
        /// Returns the loading fields to their initial values so a new loading pass can begin; the
        /// avatar list itself is left untouched.
        /// </summary>
        public void Reset()
        {
            mAvatarsHaveBeenLoaded = false;
            mAvatarLoadingState = eAvatarLoadingState.AVATAR_LOADING_STATE__NOT_STARTED;
            mCurrentAvatarIndexLoading = -1;
        }

        /// <summary>
        /// Loads the avatar at the index avatar_index in the master avatar list.
        /// </summary>
        /// <param name="avatar_index">a desired avatar index to load</param>
        /// <param name="avatar_description">an AvatarDescription with all of the information we need to load the avatar</param>
        /// <returns>true if the avatar was successfully loaded, false if not</returns>
        public bool LoadAvatar(int avatar_index, AvatarDescription avatar_description, Vector3 avatar_position, float avatar_rotation, string avatar_name)
        {
            bool did_load_succeed = false;
            // Remembered so the catch block can tell whether the new record was already added
            // before the failure, and remove exactly that one entry.
            int avatar_count_before_load = mAvatarManagerBase.mAvatars.Count;

            try
            {
                // Set up the tAvatarInfo struct
                AvatarManagerBase.tAvatarInfo avatar_info = new AvatarManagerBase.tAvatarInfo();
                avatar_info.Init();
                avatar_info.mAvatarDescription = avatar_description;
                // Every avatar is placed at X = 31, Y = 0, Z = -30; the same vector feeds both the
                // world translation and mPosition below.
                Vector3 position = Vector3.Zero;
                position.X = 31;
                position.Z = -30;

                // Set up our Sunburn Avatar object and our avatar collider 
                bool is_remote = true;
                if (avatar_index == mAvatarManagerBase.mSignedInPlayerIndex)
                {
                    is_remote = false;
                }

                is_remote = false;
                avatar_info.mAvatarRenderer = new AvatarRenderer(avatar_info.mAvatarDescription, is_remote);
                avatar_info.mAvatarRenderer.Projection = AskMyAvatarGame.msProjectionMatrix;
                avatar_info.mSunburnsAvatarObject = new Avatar(avatar_info.mAvatarRenderer, avatar_info.mAvatarDescription);
                avatar_info.mSunburnsAvatarObject.UpdateType = SynapseGaming.LightingSystem.Core.UpdateType.Automatic;

                // Only avatars other than the signed-in player's get a collider submitted to the
                // scene. The player's record keeps a null collider, so any code reading
                // mAvatarCollider must allow for null.
                if (avatar_index != mAvatarManagerBase.mSignedInPlayerIndex)
                {
                    avatar_info.mAvatarCollider = new AvatarCollider();
                    avatar_info.mAvatarCollider.World = AskMyAvatarGame.msWorldMatrix;
                    AskMyAvatarGame.mSceneInterface.ObjectManager.Submit(avatar_info.mAvatarCollider);
                }
                else
                {
                    avatar_info.mAvatarCollider = null;
                }

                avatar_info.mSunburnsAvatarObject.World = Matrix.CreateTranslation(position);
                avatar_info.mSunburnsAvatarObject.Name = avatar_name;
                AskMyAvatarGame.mSceneInterface.AvatarManager.Submit(avatar_info.mSunburnsAvatarObject);

                
                // Set the Position 
                avatar_info.mPosition = position;
                avatar_info.mRotation = avatar_rotation;

                // Hand the avatar renderer to the resource manager for disposal
                AskMyAvatarGame.mSceneInterface.ResourceManager.AssignOwnership(avatar_info.mAvatarRenderer);

                // Disable the avatar
                avatar_info.Disable();

                // Finish off by adding the avatar record to the list of avatars
                mAvatarManagerBase.mAvatars.Add(avatar_info);
                
                if (mAvatarManagerBase.mAvatars.Count == 0)
                {
                    did_load_succeed = false;
                }
                else
                {
                    did_load_succeed = true;
                }
            }
            catch
            {
                // If the exception came after Add, the list grew by one, and removing the last
                // entry restores it: for example 3 avatars before, 4 after Add, back to 3.
                if (mAvatarManagerBase.mAvatars.Count > avatar_count_before_load)
                {
                    mAvatarManagerBase.mAvatars.RemoveAt(mAvatarManagerBase.mAvatars.Count - 1);
                }
                did_load_succeed = false;
            }

            if (did_load_succeed)
            {
                // An index past the end is clamped to the last entry, so index 5 with 3 avatars
                // spawns entry 2. An empty list returns false here even though the load path
                // reported success.
                if (avatar_index >= mAvatarManagerBase.mAvatars.Count)
                {
                    avatar_index = mAvatarManagerBase.mAvatars.Count - 1;
                    if (avatar_index < 0)
                    {
                        return false;
                    }
                }
                // Spawn failures are swallowed, so the return value reflects only whether the
                // record was built and added to the list.
                try
                {
                    mAvatarManagerBase.mAvatarSpawner.SpawnAvatar(avatar_index);
                }
                catch
                {
                }
            }

            return did_load_succeed;
        }
        
        /// <summary>
        /// Delegates to the manager's spawner for every avatar; Initialize must have set
        /// mAvatarManagerBase first.
        /// </summary>
        public void SpawnAllAvatars()
        {
            mAvatarManagerBase.mAvatarSpawner.SpawnAllAvatars();
        }

    }
}
