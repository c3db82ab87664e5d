using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using SynapseGaming.LightingSystem.Rendering;

// Primitive Avatar Spawner, just need to pick random locations inside the
// Environment bounding volumes and put an Avatar there..
namespace AskMyAvatar
{
    /// <summary>
    /// Picks spawn points by cycling through four corner regions of the world bounds and rejecting
    /// points that fall inside a scene object or the signed-in player's box.
    /// </summary>
    public class AvatarSpawner
    {
        AskMyAvatarGame askmyavatar_game;
        public AskMyAvatarGame AskMyAvatarGame
        {
            get { return askmyavatar_game; }
            set { askmyavatar_game = value; }
        }
        AvatarManagerBase mAvatarManagerBase;

        /// <summary>
        /// This is the region to sample next: 0 top-left, 1 top-right, 2 bottom-right, 3
        /// bottom-left. It persists across calls, so successive spawns and retries rotate through
        /// all four.
        /// </summary>
        int mCurrentQuadrantForSpawning;

        /// <summary>
        /// X runs from mLeft to mRight and Z from mTop to mBottom. Z grows from WORLD_BOUNDS__TOP
        /// toward WORLD_BOUNDS__BOTTOM, matching the range check at the end of SpawnAvatar.
        /// </summary>
        struct tQuadrantInfo {
            public float mTop;
            public float mLeft;
            public float mRight;
            public float mBottom;
        }
        tQuadrantInfo mTopLeftQuadrant;
        tQuadrantInfo mTopRightQuadrant;
        tQuadrantInfo mBottomRightQuadrant;
        tQuadrantInfo mBottomLeftQuadrant;

        public float WORLD_BOUNDS__HEIGHT;
        public float WORLD_BOUNDS__WIDTH;

        public float MAX_QUADRANT_HEIGHT;
        public float MAX_QUADRANT_WIDTH;

        /// <summary>
        /// Must run before SpawnAvatar. The region bounds are computed once from Globals here, so
        /// changed world bounds need another call.
        /// </summary>
        public void Initialize(AskMyAvatarGame askmyavatar, AvatarManagerBase avatar_manager)
        {
            AskMyAvatarGame = askmyavatar;
            mAvatarManagerBase = avatar_manager;

            mCurrentQuadrantForSpawning = 0;

            // Establish the spawning bounds:
            WORLD_BOUNDS__HEIGHT = Math.Abs(Globals.WORLD_BOUNDS__TOP-Globals.WORLD_BOUNDS__BOTTOM);
            WORLD_BOUNDS__WIDTH = Globals.WORLD_BOUNDS__RIGHT-Globals.WORLD_BOUNDS__LEFT;

            // Each region is half the world minus 5 units, which leaves a 10-unit strip through
            // the middle on each axis that is never sampled. With a width of 100, regions are 45
            // wide: LEFT..LEFT+45 and RIGHT-45..RIGHT.
            MAX_QUADRANT_HEIGHT = (WORLD_BOUNDS__HEIGHT/2) - 5.0f;
            MAX_QUADRANT_WIDTH = (WORLD_BOUNDS__WIDTH/2) - 5.0f;

            // Top-Left Quadrant
            mTopLeftQuadrant.mLeft = Globals.WORLD_BOUNDS__LEFT;
            mTopLeftQuadrant.mTop = Globals.WORLD_BOUNDS__TOP;
            mTopLeftQuadrant.mRight = Globals.WORLD_BOUNDS__LEFT + MAX_QUADRANT_WIDTH;
            mTopLeftQuadrant.mBottom = Globals.WORLD_BOUNDS__TOP + MAX_QUADRANT_HEIGHT;

            // Top-Right Quadrant
            mTopRightQuadrant.mLeft = Globals.WORLD_BOUNDS__RIGHT - MAX_QUADRANT_WIDTH;
            mTopRightQuadrant.mTop = Globals.WORLD_BOUNDS__TOP;
            mTopRightQuadrant.mRight = Globals.WORLD_BOUNDS__RIGHT;
            mTopRightQuadrant.mBottom = Globals.WORLD_BOUNDS__TOP + MAX_QUADRANT_HEIGHT;

            // Bottom-Right Quadrant
            mBottomRightQuadrant.mLeft = Globals.WORLD_BOUNDS__RIGHT - MAX_QUADRANT_WIDTH;
            mBottomRightQuadrant.mTop = Globals.WORLD_BOUNDS__BOTTOM - MAX_QUADRANT_HEIGHT;
            mBottomRightQuadrant.mRight = Globals.WORLD_BOUNDS__RIGHT;
            mBottomRightQuadrant.mBottom = Globals.WORLD_BOUNDS__BOTTOM;

            // Bottom-Left Quadrant
            mBottomLeftQuadrant.mLeft = Globals.WORLD_BOUNDS__LEFT;
            mBottomLeftQuadrant.mTop = Globals.WORLD_BOUNDS__BOTTOM - MAX_QUADRANT_HEIGHT;
            mBottomLeftQuadrant.mRight = Globals.WORLD_BOUNDS__LEFT + MAX_QUADRANT_WIDTH;
            mBottomLeftQuadrant.mBottom = Globals.WORLD_BOUNDS__BOTTOM;

        }

        /// <summary>
        /// The signed-in player is skipped, so its current position is kept.
        /// </summary>
        public void SpawnAllAvatars()
        {
            for (int i = 0; i < AskMyAvatarGame.mAvatarManager.mAvatars.Count; i++)
            {
                if (i != AskMyAvatarGame.mAvatarManager.mSignedInPlayerIndex)
                {
                    SpawnAvatar(i);
                }
            }
        }

        // This spawn location algorithm could take some time deciding on a location.
        public void SpawnAvatar(int avatar_index)
        {
            // An index past the end is moved to the last avatar. With an empty list nothing is
            // spawned.
            if (avatar_index >= mAvatarManagerBase.mAvatars.Count)
            {
                avatar_index = mAvatarManagerBase.mAvatars.Count - 1;
                if (avatar_index < 0)
                {
                    return;
                }
            }

            Vector3 newpos = Vector3.Zero;
            float newrotation = 0.0f;

            // The signed-in player always goes to the origin with rotation 0, without any
            // collision tests.
            if (avatar_index == AskMyAvatarGame.mAvatarManager.mSignedInPlayerIndex)
            {
                newpos = Vector3.Zero;
                newrotation = 0.0f;
            }
            else
            {

                bool success = false;

                int attempts = 0;
                // Each pass samples a fresh point from the current region and then advances the
                // region, so a retry lands in the next quadrant.
                while (!success)
                {
                    // Pick a random spawn point in the current Rotating-Quadrant:
                    if (mCurrentQuadrantForSpawning == 0)
                    {
                        newpos = new Vector3(RNG.GetRandomFloat(mTopLeftQuadrant.mLeft, mTopLeftQuadrant.mRight), 0.0f, RNG.GetRandomFloat(mTopLeftQuadrant.mTop, mTopLeftQuadrant.mBottom));
                    }
                    else if (mCurrentQuadrantForSpawning == 1)
                    {
                        newpos = new Vector3(RNG.GetRandomFloat(mTopRightQuadrant.mLeft, mTopRightQuadrant.mRight), 0.0f, RNG.GetRandomFloat(mTopRightQuadrant.mTop, mTopRightQuadrant.mBottom));
                    }
                    else if (mCurrentQuadrantForSpawning == 2)
                    {
                        newpos = new Vector3(RNG.GetRandomFloat(mBottomRightQuadrant.mLeft, mBottomRightQuadrant.mRight), 0.0f, RNG.GetRandomFloat(mBottomRightQuadrant.mTop, mBottomRightQuadrant.mBottom));
                    }
                    else
                    {
                        newpos = new Vector3(RNG.GetRandomFloat(mBottomLeftQuadrant.mLeft, mBottomLeftQuadrant.mRight), 0.0f, RNG.GetRandomFloat(mBottomLeftQuadrant.mTop, mBottomLeftQuadrant.mBottom));
                    }

                    mCurrentQuadrantForSpawning++;
                    if (mCurrentQuadrantForSpawning > 3)
                    {
                        mCurrentQuadrantForSpawning = 0;
                    }

                    // Simulated Avatar point, this point is needed for several further tests.
                    Vector3 avatar_test_position = newpos;
                    avatar_test_position.Y += 0.1f; // 0.1 offset to account for Avatar offset in Character containers
                    
                    // Temporary Position made, assume success until proven otherwise:
                    success = true;

                    // Do not allow spawns on top of any Visible SceneObjects.
                    foreach (SceneEntity e in AskMyAvatarGame.mEnvironmentManager.mEnvironment_1.mFoundSceneObjects)
                    {
                        // Only ContainmentType.Contains rejects the point, and the first
                        // containing object ends the scan.
                        SceneObject so = (SceneObject)e;
                        BoundingBox bb = so.WorldBoundingBox;
                        ContainmentType contained_type = bb.Contains(avatar_test_position);
                        if (contained_type == ContainmentType.Contains)
                        {
                            // Position is within this SceneObject - bad position
                            success = false;
                            break;
                        }
                    }

                    // If we haven't failed yet, lets make sure other Avatars have been avoided!!
                    // Do not allow spawns on top of any other Avatar:
                    if (success && AskMyAvatarGame.mAvatarManager.mSignedInPlayerIndex != -1
                        && AskMyAvatarGame.mAvatarManager.mSignedInPlayerIndex < AskMyAvatarGame.mAvatarManager.mAvatars.Count)
                    {

                        // Only the signed-in player's avatar box is tested here. The guard above
                        // skips the test when no player is signed in (-1) or the index is past the
                        // list.
                        SceneObject so = (SceneObject)AskMyAvatarGame.mAvatarManager.mAvatars[AskMyAvatarGame.mAvatarManager.mSignedInPlayerIndex].mSunburnsAvatarObject;
                        BoundingBox bb = so.WorldBoundingBox;
                        ContainmentType contained_type = bb.Contains(avatar_test_position);
                        if (contained_type == ContainmentType.Contains)
                        {
                            // Position is within this SceneObject - bad position
                            success = false;
                        }
                    }

                    // If we haven't been successful after looking to spawn an Avatar in one quadrant, we should break
                    // and just force the spawn to the center of the environment at anyrate:
                    if (success == false)
                    {
                        attempts++;
                        // After 21 rejected points the loop ends and the fixed fallback point is
                        // used untested.
                        if (attempts > 20)
                        {
                            newpos.X = 31.0f;
                            newpos.Z = -30.0f;
                            success = true;
                        }
                    }
                }

                // During Spawning, I determined an Avatar was on top of the Lab Container without detecting it in the above tests.
                // We'll add an additional test by simply clamping the XZ plane Absolutely:
                if (newpos.X < Globals.WORLD_BOUNDS__LEFT || newpos.X > Globals.WORLD_BOUNDS__RIGHT
                    || newpos.Z < Globals.WORLD_BOUNDS__TOP || newpos.Z > Globals.WORLD_BOUNDS__BOTTOM)
                {

                    // Any point outside the world rectangle on X or Z is replaced by the same
                    // fixed fallback, and Y stays 0.
                    newpos.X = 31.0f;
                    newpos.Z = -30.0f;

                }

                // Generate a random rotation:
                newrotation = RNG.GetRandomFloat(0.0f, 360.0f);
            
            }

            // Reached for the player as well. Other avatars arrive here with a random rotation
            // between 0 and 360.
            AskMyAvatarGame.mAvatarManager.EnableAvatar(avatar_index);
            AskMyAvatarGame.SetAvatarPositionAndRotation(avatar_index, newpos, newrotation);

            return;
        }

    }
}
