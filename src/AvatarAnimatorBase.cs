using System;
using System.Linq;

using Microsoft.Xna.Framework.GamerServices;

namespace AskMyAvatar
{
    // Contains the common code for animations that are both platform specific
    // WARNING! Make sure to add an entry to mAnimationPool when you add a new AvatarAnimationType
    public class AvatarAnimatorBase
    {
        public const float ANGRY_AVATAR_FALLING_SPEED = 0.05f;
        public const float ANGRY_AVATAR_FALLING_MAX_HEIGHT_OFF_GROUND = 0.3f;

        private AskMyAvatarGame askmyavatar_game;
        public AskMyAvatarGame AskMyAvatarGame
        {
            get { return this.askmyavatar_game; }
            set { this.askmyavatar_game = value; }
        }

        // The avatars to animate
        public AvatarManagerBase mAvatarManagerBase;
        public AvatarAnimatorXbox mAvatarAnimator;

        //---------------------
        // Misc Vars
        public bool mPlayPopMachineAudioThisTime;

        //---------------------
        // Some animations like Stand3, we will want to have multiple of them that are exactly the same.. We will keep
        // track of how many we have here
        public enum AnimationType
        {
            /// <summary>
            /// Stand_3 is the fallback used when there are no avatars and when an animation fails
            /// to play.
            /// </summary>
            Stand_3 = 0,    // Male or Female
            Stand_4,        // Male or Female
            Stand_6,        // Male or Female

            FemaleConfused,
            FemaleIdleCheckNails,
            FemaleIdleFixShoe,
            FemaleIdleLookAround,
            FemaleIdleShiftWeight,
            FemaleLaugh,
            FemaleShocked,
            FemaleYawn,

            MaleConfused,
            MaleIdleLookAround,
            MaleIdleShiftWeight,
            MaleIdleStretch,
            MaleLaugh,
            MaleSurprised,
            MaleYawn,

            Celebrate,      // Male and Female
            Wave,           // Male and Female
            Walk,           // Male and Female
            Clap,           // Male and Female

            /// <summary>
            /// Doubles as the count of real types. ANIMATION_TYPE_INVALID sits past it, so it has
            /// no pool entry.
            /// </summary>
            MAX_UNIQUE_AVATAR_ANIMATION_TYPES,
            ANIMATION_TYPE_INVALID
        };

        // Note: the number of animations, we will want to have more of than the others
        public const int MAX_ANIMS_PER_TYPE__STAND_3                = 1;        // Stand_3     MUST be 0
        public const int MAX_ANIMS_PER_TYPE__STAND_4                = 1;        // Stand_4
        public const int MAX_ANIMS_PER_TYPE__STAND_6                = 1;        // Stand_6
        public const int MAX_ANIMS_PER_TYPE__FEMALE_CONFUSED        = 1;        
        public const int MAX_ANIMS_PER_TYPE__FEMALE_IDLE_CHECK_NAILS= 1;
        public const int MAX_ANIMS_PER_TYPE__FEMALE_IDLE_FIX_SHOE   = 1;
        public const int MAX_ANIMS_PER_TYPE__FEMALE_IDLE_LOOK_AROUND= 1;
        public const int MAX_ANIMS_PER_TYPE__FEMALE_IDLE_SHIFT_WEIGHT=1;
        public const int MAX_ANIMS_PER_TYPE__FEMALE_LAUGH           = 1;
        public const int MAX_ANIMS_PER_TYPE__FEMALE_SHOCKED         = 1;
        public const int MAX_ANIMS_PER_TYPE__FEMALE_YAWN            = 1;
        public const int MAX_ANIMS_PER_TYPE__MALE_CONFUSED          = 1;
        public const int MAX_ANIMS_PER_TYPE__MALE_IDLE_LOOK_AROUND  = 1;
        public const int MAX_ANIMS_PER_TYPE__MALE_IDLE_SHIFT_WEIGHT = 1;
        public const int MAX_ANIMS_PER_TYPE__MALE_IDLE_STRETCH      = 1;
        public const int MAX_ANIMS_PER_TYPE__MALE_LAUGH             = 1;
        public const int MAX_ANIMS_PER_TYPE__MALE_SURPRISED         = 1;
        public const int MAX_ANIMS_PER_TYPE__MALE_YAWN              = 1;
        public const int MAX_ANIMS_PER_TYPE__CELEBRATE              = 1;
        public const int MAX_ANIMS_PER_TYPE__WAVE                   = 1;
        public const int MAX_ANIMS_PER_TYPE__WALK                   = 1;
        public const int MAX_ANIMS_PER_TYPE__CLAP                   = 1;

        //--------------------------------------------------
        // We want to have an animation pool for each type so we can play back to back animations of the same type. In some cases we will only have
        // one animation per type and we will play it based on a pose name. But some animations repeat when played back to back
        public struct tAnimationPoolInfo
        {
            public AnimationType mAnimationType;
            public int mCurrentAnimIndexInPool;
            public IAvatarAnimation[] mAnimationPoolPerType;
            
            /// <summary>
            /// When false, SetAvatarAnimation rewinds the clip to zero, and UpdateAllAnimations
            /// swaps in a random idle once the position reaches Length.
            /// </summary>
            public bool mLoopAnim;      // Whether we should have this anim loop or not, default should be true

            /// <summary>
            /// A default-constructed struct has mLoopAnim false and mAnimationType 0, which is
            /// Stand_3. Init is what sets the looping default and the INVALID marker.
            /// </summary>
            public void Init()
            {
                mAnimationType = AnimationType.ANIMATION_TYPE_INVALID;
                mCurrentAnimIndexInPool = 0;
                mAnimationPoolPerType = null;
                mLoopAnim = true;
            }
        }
        /// <summary>
        /// Indexed by (int)AnimationType, and read directly by SetAvatarAnimation and
        /// UpdateAllAnimations. It needs an entry with a non-null mAnimationPoolPerType for every
        /// type below MAX_UNIQUE_AVATAR_ANIMATION_TYPES, or those reads throw.
        /// </summary>
        public tAnimationPoolInfo[] mAnimationPool;

        /// <summary>
        /// These lists must be assigned and non-empty before a random pick. Indexing an empty array
        /// throws for any value GetRandomInt returns.
        /// </summary>
        public AnimationType[] mMaleIdleAnims;
        public AnimationType[] mFemaleIdleAnims;

        public AnimationType[] mMalePlayerIdleAnims;
        public AnimationType[] mFemalePlayerIdleAnims;

        public AnimationType[] mMaleAnswerResponsesAnims;
        public AnimationType[] mFemaleAnswerResponsesAnims;

        //--------------------------------------------------
        // Called when the AskMyAvatarGame recreates this class.
        public void Initialize(AskMyAvatarGame askmyavatar, AvatarManagerBase avatar_manager, AvatarAnimatorXbox avatar_animator)
        {
            this.AskMyAvatarGame = askmyavatar;

            // Store off this pointer
            mAvatarManagerBase = avatar_manager;
            mAvatarAnimator = avatar_animator;

            Reset();

        }

        //--------------------------------------------------
        // Called when the AskMyAvatarGame recreates this class.
        public void Reset()
        {
            // Only the audio flag is cleared. The pool and the animation lists are left as they
            // are.
            mPlayPopMachineAudioThisTime = false;
        }

        //--------------------------------------------------
        //--------------------------------------------------
        public AnimationType GetIdleAnimForPlayer()
        {
            // The signed-in player's avatar body type decides between the male and female player
            // idle lists.
            return GetRandomIdle(mAvatarManagerBase.mSignedInPlayerIndex);
        }

        //--------------------------------------------------
        //--------------------------------------------------
        private AnimationType GetRandomIdle(int avatar_index)
        {
            // Only an empty or null list is handled here. avatar_index itself is not
            // range-checked.
            if (   mAvatarManagerBase.mAvatars == null 
                || mAvatarManagerBase.mAvatars.Count == 0 )
            {
                return AnimationType.Stand_3;
            }

            AnimationType type;
            // Any body type other than Male uses the female lists.
            if (mAvatarManagerBase.mAvatars[avatar_index].mAvatarDescription.BodyType == AvatarBodyType.Male)
            {
                int x = RNG.GetRandomInt(0, mMalePlayerIdleAnims.Length - 1);
                type = mMalePlayerIdleAnims[x];
            }
            else
            {
                int x = RNG.GetRandomInt(0, mFemalePlayerIdleAnims.Length - 1);
                type = mFemalePlayerIdleAnims[x];
            }

            return type;
        }

        //--------------------------------------------------
        //--------------------------------------------------
        private AnimationType GetRandomResponse(int avatar_index)
        {
            // There is no empty-list guard here; PlayRandomResponse checks Count before calling.
            AnimationType type;
            if (mAvatarManagerBase.mAvatars[avatar_index].mAvatarDescription.BodyType == AvatarBodyType.Male)
            {
                int x = RNG.GetRandomInt(0, mMaleAnswerResponsesAnims.Length - 1);
                type = mMaleAnswerResponsesAnims[x];
            }
            else
            {
                int x = RNG.GetRandomInt(0, mFemaleAnswerResponsesAnims.Length - 1);
                type = mFemaleAnswerResponsesAnims[x];
            }

            return type;
        }

        //--------------------------------------------------
        //--------------------------------------------------
        public bool PlayRandomIdle(int avatar_index)
        {
            bool success = false;

            // mAvatars must be non-null here, unlike in GetRandomIdle.
            if (mAvatarManagerBase.mAvatars.Count == 0)
            {
                return false;
            }

            // Get which anim to play
            AnimationType type = GetRandomIdle(avatar_index);

            // Play those animations
            success = PlayAnimation(avatar_index, type, /*animation_is_idle_type=*/ true);

            return success;
        }

        //--------------------------------------------------
        //--------------------------------------------------
        public bool PlayRandomResponse(int avatar_index)
        {
            bool success = false;

            if (mAvatarManagerBase.mAvatars.Count == 0)
            {
                return false;
            }

            // Get which anim to play
            AnimationType type = GetRandomResponse(avatar_index);

            // Play those animations
            success = PlayAnimation(avatar_index, type, /*animation_is_idle_type=*/ false);

            return success;
        }

        //--------------------------------------------------
        //--------------------------------------------------
        public bool PlayAnimation(
            int            avatar_index,
            AnimationType  animation_type, 
            bool           animation_is_idle_type)
        {
            bool success = false;

            // A true result means either the requested animation or the Stand_3 fallback was set.
            // False means both attempts threw.
            try
            {
                mAvatarAnimator.SetAvatarAnimation(avatar_index, animation_type, animation_is_idle_type);
                success = true;
            }
            catch
            {
                // Just go ahead and force a stand3. On Xbox360 minimum profile, depending on the payloads (which we guess ahead of time)
                // we might not have downloaded the animation payload, which will fail for these animations.
                try
                {
                    mAvatarAnimator.SetAvatarAnimation(avatar_index, AnimationType.Stand_3, /*animation_is_idle_type=*/ true);
                    success = true;
                }
                catch
                {
                    success = false;
                }
            }

            return success;
        }

        //--------------------------------------------------
        // Bring in the new animation and restart it.
        //--------------------------------------------------
        public void SetAvatarAnimation(
            int avatar_index, 
            AnimationType animation_type,
            bool animation_is_idle_type)
        {
            // Indices outside the avatar list are ignored without error.
            if((avatar_index < 0) || (avatar_index >= mAvatarManagerBase.mAvatars.Count) )
            {
                return;
            }

            // Edits go to this local copy and are written back into the list further down, as
            // UpdateAllAnimations also does.
            AvatarManagerBase.tAvatarInfo avatar_info = mAvatarManagerBase.mAvatars[avatar_index];

            // Early out because we don't need to set the animation.
            if(avatar_info.mCurrentAnimationType == animation_type)
            {
                // Requesting the current type again neither restarts it nor advances its pool
                // index.
                return;
            }

            // Don't overwrite an idle animation with another idle animation. Let it complete.
            if(animation_is_idle_type 
                && avatar_info.mAnimationIsIdleType)
            {
                // An idle request is dropped while an idle is playing. A non-idle request always
                // replaces the current animation, and an idle may replace a non-idle.
                return;
            }
            
            int max_anims_for_this_type = 0;
            {
                if( animation_type == AnimationType.Stand_3 )
                {
                    max_anims_for_this_type = MAX_ANIMS_PER_TYPE__STAND_3;
                }
                else if( animation_type == AnimationType.Stand_4 )
                {
                    max_anims_for_this_type = MAX_ANIMS_PER_TYPE__STAND_4;
                }
                else if( animation_type == AnimationType.Stand_6 )
                {
                    max_anims_for_this_type = MAX_ANIMS_PER_TYPE__STAND_6;
                }
                else if( animation_type == AnimationType.FemaleConfused )
                {
                    max_anims_for_this_type = MAX_ANIMS_PER_TYPE__FEMALE_CONFUSED;
                }
                else if( animation_type == AnimationType.FemaleIdleCheckNails )
                {
                    max_anims_for_this_type = MAX_ANIMS_PER_TYPE__FEMALE_IDLE_CHECK_NAILS;
                }
                else if( animation_type == AnimationType.FemaleIdleFixShoe )
                {
                    max_anims_for_this_type = MAX_ANIMS_PER_TYPE__FEMALE_IDLE_FIX_SHOE;
                }
                else if( animation_type == AnimationType.FemaleIdleLookAround )
                {
                    max_anims_for_this_type = MAX_ANIMS_PER_TYPE__FEMALE_IDLE_LOOK_AROUND;
                }
                else if( animation_type == AnimationType.FemaleIdleShiftWeight )
                {
                    max_anims_for_this_type = MAX_ANIMS_PER_TYPE__FEMALE_IDLE_SHIFT_WEIGHT;
                }
                else if( animation_type == AnimationType.FemaleLaugh )
                {
                    max_anims_for_this_type = MAX_ANIMS_PER_TYPE__FEMALE_LAUGH;
                }
                else if( animation_type == AnimationType.FemaleShocked )
                {
                    max_anims_for_this_type = MAX_ANIMS_PER_TYPE__FEMALE_SHOCKED;
                }
                else if( animation_type == AnimationType.FemaleYawn )
                {
                    max_anims_for_this_type = MAX_ANIMS_PER_TYPE__FEMALE_YAWN;
                }
                else if( animation_type == AnimationType.MaleConfused )
                {
                    max_anims_for_this_type = MAX_ANIMS_PER_TYPE__MALE_CONFUSED;
                }
                else if( animation_type == AnimationType.MaleIdleLookAround )
                {
                    max_anims_for_this_type = MAX_ANIMS_PER_TYPE__MALE_IDLE_LOOK_AROUND;
                }
                else if( animation_type == AnimationType.MaleIdleShiftWeight )
                {
                    max_anims_for_this_type = MAX_ANIMS_PER_TYPE__MALE_IDLE_SHIFT_WEIGHT;
                }
                else if( animation_type == AnimationType.MaleIdleStretch )
                {
                    max_anims_for_this_type = MAX_ANIMS_PER_TYPE__MALE_IDLE_STRETCH;
                }
                else if( animation_type == AnimationType.MaleLaugh )
                {
                    max_anims_for_this_type = MAX_ANIMS_PER_TYPE__MALE_LAUGH;
                }
                else if( animation_type == AnimationType.MaleSurprised )
                {
                    max_anims_for_this_type = MAX_ANIMS_PER_TYPE__MALE_SURPRISED;
                }
                else if( animation_type == AnimationType.MaleYawn )
                {
                    max_anims_for_this_type = MAX_ANIMS_PER_TYPE__MALE_YAWN;
                }
                else if( animation_type == AnimationType.Wave )
                {
                    max_anims_for_this_type = MAX_ANIMS_PER_TYPE__WAVE;
                }
                else if( animation_type == AnimationType.Clap )
                {
                    max_anims_for_this_type = MAX_ANIMS_PER_TYPE__CLAP;
                }
                else if( animation_type == AnimationType.Celebrate )
                {
                    max_anims_for_this_type = MAX_ANIMS_PER_TYPE__CELEBRATE;
                }
                else if( animation_type == AnimationType.Walk )
                {
                    max_anims_for_this_type = MAX_ANIMS_PER_TYPE__WALK;
                }
            }

            // The problem with animations like Stand_3. There are a number of Stand_3 animations each with a different pose name. Unfortunately, just changing the
            // pose name and applying the same animation will not cause the animation's pose to refresh, but simply continue. We want to quickly switch between
            // the different Stand_3 animations. Therefore we will just assign different animation_type class objects to the avatar. 
            int current_anim_index_in_pool = mAnimationPool[(int)animation_type].mCurrentAnimIndexInPool;
            // With MAX_ANIMS_PER_TYPE at 1, every avatar given this type receives the same
            // IAvatarAnimation instance and shares one playhead. UpdateAllAnimations relies on
            // this by advancing such a shared instance only once per frame. The pool index must
            // stay below the pool array length, or this throws.
            avatar_info.mCurrentAnimation = mAnimationPool[(int)animation_type].mAnimationPoolPerType[current_anim_index_in_pool];
            // Reset the playhead position to the beginning of the animation.
            if (!mAnimationPool[(int)animation_type].mLoopAnim)
            {
                // Only non-looping animations are rewound. A looping one resumes from wherever its
                // instance already is.
                avatar_info.mCurrentAnimation.CurrentPosition = TimeSpan.Zero;
            }

            avatar_info.mCurrentAnimationType = animation_type;        // Remember it in this case
            avatar_info.mAnimationIsIdleType = animation_is_idle_type;

            mAvatarManagerBase.mAvatars[avatar_index] = avatar_info;

            // Move the animations to the next slot in the pool. Loop back to 0.
            mAnimationPool[(int)animation_type].mCurrentAnimIndexInPool++;
            // Example: with a limit of 3 the index runs 0, 1, 2, 0. With the current limit of 1 it
            // always returns to 0. Types not listed in the chain above leave the limit at 0, which
            // also wraps to 0.
            if( mAnimationPool[(int)animation_type].mCurrentAnimIndexInPool >= max_anims_for_this_type )
            {
                mAnimationPool[(int)animation_type].mCurrentAnimIndexInPool = 0;
            }
        }

        //--------------------------------------------------
        // Adjust the avatar animations
        //--------------------------------------------------
        public void UpdateAllAnimations(Microsoft.Xna.Framework.GameTime game_time)
        {
            // Holds one slot per avatar index, left null for avatars skipped this frame. It
            // records which IAvatarAnimation objects have already been advanced.
            IAvatarAnimation[] animations_updated = new IAvatarAnimation[mAvatarManagerBase.mAvatars.Count];

            // Update the animation on all avatars
            for (int i = 0; i < mAvatarManagerBase.mAvatars.Count; i++)
            {
                // Avatars that are inactive, have no animation, are invisible, or whose renderer
                // is not Ready are skipped entirely: they are not advanced, applied or recorded.
                if( mAvatarManagerBase.mAvatars[i].IsActive()
                    && mAvatarManagerBase.mAvatars[i].mCurrentAnimation != null
                    && (mAvatarManagerBase.mAvatars[i].mSunburnsAvatarObject.Visibility != SynapseGaming.LightingSystem.Core.ObjectVisibility.None)
                    && (mAvatarManagerBase.mAvatars[i].mAvatarRenderer.State == AvatarRendererState.Ready) )
                {
                    bool animation_already_updated = false;
                    try
                    {
                        // The <Player> and Answer avatars might be the same, so don't update twice
                        for (int j = 0; j < animations_updated.Length; j++)
                        {
                            // This is a reference comparison. A match means an earlier avatar
                            // holds this exact instance, and advancing it a second time this frame
                            // would play it at double speed.
                            if( animations_updated[j] != null 
                                && mAvatarManagerBase.mAvatars[i].mCurrentAnimation == animations_updated[j] )
                            {
                                animation_already_updated = true;
                                break;
                            }
                        }

                        animations_updated[i] = mAvatarManagerBase.mAvatars[i].mCurrentAnimation;

                    }
                    catch
                    {
                    }

                    // Temporary copy
                    AvatarManagerBase.tAvatarInfo temp_info = mAvatarManagerBase.mAvatars[i];

                    // If we want to loop the animation or stop at the end pose
                    bool animation_should_loop = mAnimationPool[(int)temp_info.mCurrentAnimationType].mLoopAnim;

                    // Get the time to see if we have passed the length
                    TimeSpan time = TimeSpan.Zero;
                    // The position is read before Update, so the end test below uses last frame's
                    // result. For example, a 2.0 s clip whose position reaches 2.0 during this
                    // frame only switches to an idle on the next frame.
                    time = temp_info.mCurrentAnimation.CurrentPosition;

                    // Adjust the animation
                    TimeSpan delta_time = game_time.ElapsedGameTime;
                    // A shared instance is skipped here but is still applied below, so every
                    // avatar using it shows the same pose.
                    if (!animation_already_updated)
                    {
                        temp_info.mCurrentAnimation.Update(delta_time, animation_should_loop);
                    }

                    // Apply the animation
                    temp_info.mSunburnsAvatarObject.ApplyAnimation(temp_info.mCurrentAnimation);
                    temp_info.mSunburnsAvatarObject.Update(game_time);

                    // If doesn't loop backe to idle
                    if (!animation_should_loop)
                    {
                        // Only non-looping clips end. Looping ones are never replaced from here.
                        double length_of_animation = temp_info.mCurrentAnimation.Length.TotalSeconds;
                        if (time.TotalSeconds >= length_of_animation)
                        {
                            // PlayRandomIdle works from the list entry, not from temp_info, so
                            // this frame's progress is stored first. Reading the entry back
                            // afterwards keeps the new idle; writing the stale temp_info at the
                            // end would restore the finished clip.
                            mAvatarManagerBase.mAvatars[i] = temp_info;     // SetAvatarAnimation uses the member avatar, copy bakc

                            // We are finished, play an idle animation.
                            PlayRandomIdle(i);

                            temp_info = mAvatarManagerBase.mAvatars[i];     // Grab member back
                        }
                    }
                    mAvatarManagerBase.mAvatars[i] = temp_info;     // copy back
                }
            }
        }
    }
}
