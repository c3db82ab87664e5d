/*
 * Fills a table of avatar animations, indexed by animation type, for the Xbox build and groups
 * those types into lists for picking idle and reaction animations. LoadAllAnimations must run
 * before anything reads the pool or the lists, because it allocates the table that both loaders
 * fill. Each slot holds one or more animation instances: built-in presets are wrapped in
 * AvatarAnimation, and the walk clip is read from content and played by
 * CustomAvatarAnimationPlayer. The gender-specific lists are stored in inherited fields for the
 * base class to choose from.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;


// Custom Avatar Animation
using CustomAvatarAnimation;


namespace AskMyAvatar
{
    //***********************************************************************************************************
    //
	public class AvatarAnimatorXbox : AvatarAnimatorBase
	{
        public void Initialize(AskMyAvatarGame askmyavatar, AvatarManagerBase avatar_manager)
        {
            // Passes itself as the third argument, so the shared base initialisation receives this
            // Xbox animator.
            Initialize(askmyavatar, avatar_manager, this);
        }

        //***********************************************************************************************
        // Don't forget to declare the enum in AvatarAnimatorBase.cs and sync up the correct index !!!	
        public void LoadAllAnimations()
        {
            // The table is indexed by casting an AnimationType to int, so every type loaded below
            // must have a value lower than MAX_UNIQUE_AVATAR_ANIMATION_TYPES or the store throws
            // IndexOutOfRangeException.
            mAnimationPool = new AvatarAnimatorBase.tAnimationPoolInfo[(int)AnimationType.MAX_UNIQUE_AVATAR_ANIMATION_TYPES];	// nust sync up with the number of animation types

            // Arguments are the slot, the built-in preset, the number of instances for the slot,
            // and whether it loops. Every call here asks for one instance. The reactions
            // (confused, laugh, shocked, surprised, celebrate, clap) are loaded non-looping, while
            // the standing and idle clips loop.
            LoadAnimation(AnimationType.Stand_3, AvatarAnimationPreset.Stand3, 1, true);
            LoadAnimation(AnimationType.Stand_4, AvatarAnimationPreset.Stand4, 1, true);
            LoadAnimation(AnimationType.Stand_6, AvatarAnimationPreset.Stand6, 1, true);
            
            LoadAnimation(AnimationType.FemaleConfused, AvatarAnimationPreset.FemaleConfused, 1, false);
            LoadAnimation(AnimationType.FemaleIdleCheckNails, AvatarAnimationPreset.FemaleIdleCheckNails, 1, true);
            LoadAnimation(AnimationType.FemaleIdleFixShoe, AvatarAnimationPreset.FemaleIdleFixShoe, 1, true);
            LoadAnimation(AnimationType.FemaleIdleLookAround, AvatarAnimationPreset.FemaleIdleLookAround, 1, true);
            LoadAnimation(AnimationType.FemaleIdleShiftWeight, AvatarAnimationPreset.FemaleIdleShiftWeight, 1, true);
            LoadAnimation(AnimationType.FemaleLaugh, AvatarAnimationPreset.FemaleLaugh, 1, false);
            LoadAnimation(AnimationType.FemaleShocked, AvatarAnimationPreset.FemaleShocked, 1, false);
            LoadAnimation(AnimationType.FemaleYawn, AvatarAnimationPreset.FemaleYawn, 1, true);
            
            LoadAnimation(AnimationType.MaleConfused, AvatarAnimationPreset.MaleConfused, 1, false);
            LoadAnimation(AnimationType.MaleIdleLookAround, AvatarAnimationPreset.MaleIdleLookAround, 1, true);
            LoadAnimation(AnimationType.MaleIdleShiftWeight, AvatarAnimationPreset.MaleIdleShiftWeight, 1, true);
            LoadAnimation(AnimationType.MaleIdleStretch, AvatarAnimationPreset.MaleIdleStretch, 1, true);
            LoadAnimation(AnimationType.MaleLaugh, AvatarAnimationPreset.MaleLaugh, 1, false);
            LoadAnimation(AnimationType.MaleSurprised, AvatarAnimationPreset.MaleSurprised, 1, false);
            LoadAnimation(AnimationType.MaleYawn, AvatarAnimationPreset.MaleYawn, 1, true);
            
            LoadAnimation(AnimationType.Celebrate, AvatarAnimationPreset.Celebrate, 1, false);
            LoadAnimation(AnimationType.Wave, AvatarAnimationPreset.Wave, 1, true);
            LoadAnimation(AnimationType.Clap, AvatarAnimationPreset.Clap, 1, false);
          
            // The walk clip comes from a content asset rather than a preset, so it goes through
            // the custom loader.
            LoadCustomAnimation("walk", AnimationType.Walk, 1);

            // Full idle sets for male and female avatars. Both share the three stand clips and the
            // wave and add gender-specific idles.
            mMaleIdleAnims = new AnimationType[] { AnimationType.Stand_3, AnimationType.Stand_4, AnimationType.Stand_6, 
                                        AnimationType.MaleIdleLookAround,
                                        AnimationType.MaleIdleShiftWeight, 
                                        AnimationType.MaleIdleStretch,
                                        AnimationType.MaleYawn,
                                        AnimationType.Wave
                                    };
                                    
            mFemaleIdleAnims = new AnimationType[] { AnimationType.Stand_3, AnimationType.Stand_4, AnimationType.Stand_6, 
                                        AnimationType.FemaleIdleCheckNails,
                                        AnimationType.FemaleIdleFixShoe,
                                        AnimationType.FemaleIdleLookAround,
                                        AnimationType.FemaleIdleShiftWeight,
                                        AnimationType.FemaleYawn,
                                        AnimationType.Wave
                                    };

            // Smaller idle sets, presumably for the player's own avatar: only stands and quiet
            // idles, without yawn, stretch, fix-shoe or wave.
            mMalePlayerIdleAnims = new AnimationType[] { AnimationType.Stand_3, AnimationType.Stand_4, AnimationType.Stand_6, 
                                        AnimationType.MaleIdleLookAround,
                                        AnimationType.MaleIdleShiftWeight
                                    };

            mFemalePlayerIdleAnims = new AnimationType[] { AnimationType.Stand_3, AnimationType.Stand_4, AnimationType.Stand_6, 
                                        AnimationType.FemaleIdleCheckNails,
                                        AnimationType.FemaleIdleLookAround,
                                        AnimationType.FemaleIdleShiftWeight
                                    };
            
            // Reactions used when an answer is shown. The male and female sets differ only in the
            // confused, laugh and shocked or surprised clip.
            mMaleAnswerResponsesAnims = new AnimationType[] { AnimationType.MaleConfused, 
                                                            AnimationType.MaleLaugh, 
                                                            AnimationType.MaleSurprised, 
                                                            AnimationType.Celebrate, 
                                                            AnimationType.Clap
                                                    };

            mFemaleAnswerResponsesAnims = new AnimationType[] { AnimationType.FemaleConfused, 
                                                            AnimationType.FemaleLaugh, 
                                                            AnimationType.FemaleShocked, 
                                                            AnimationType.Celebrate, 
                                                            AnimationType.Clap
                                                    };
        }

        //*********************************************************************************************
        private void LoadAnimation(AnimationType anim_type, AvatarAnimationPreset avatar_anim, int num_anims_per_type, bool loop_anim)
        {
            // Init runs first so the slot starts from a known state before its fields are set.
            mAnimationPool[(int)anim_type].Init();
            mAnimationPool[(int)anim_type].mAnimationType = anim_type;
            // The array length sets how many independent instances of this clip the slot holds.
            mAnimationPool[(int)anim_type].mAnimationPoolPerType = new IAvatarAnimation[num_anims_per_type];
            mAnimationPool[(int)anim_type].mLoopAnim = loop_anim;

            for (int i = 0; i < num_anims_per_type; i++)
            {
                // Each element gets its own AvatarAnimation built from the same preset, so
                // instances can be played separately.
                mAnimationPool[(int)anim_type].mAnimationPoolPerType[i] = new AvatarAnimation(avatar_anim);
            }
        }

        //*********************************************************************************************
        private void LoadCustomAnimation(string anim_asset_name, AnimationType anim_type, int max_anims_per_type)
        {
            // Mirrors LoadAnimation, except that no loop flag is set here, so the slot keeps
            // whatever Init leaves in mLoopAnim.
            mAnimationPool[(int)anim_type].Init();
            mAnimationPool[(int)anim_type].mAnimationType = anim_type;
            mAnimationPool[(int)anim_type].mAnimationPoolPerType = new IAvatarAnimation[max_anims_per_type];

            CustomAvatarAnimationData animationData;
            // The asset path is the Xbox animation folder plus the given name; for "walk" it loads
            // "AvatarAnimations/Xbox/walk".
            animationData = AskMyAvatarGame.mContentRepository.Load<CustomAvatarAnimationData>(string.Concat("AvatarAnimations/Xbox/", anim_asset_name));

            for (int i = 0; i < max_anims_per_type; i++)
            {
                // The data is loaded once, and each instance gets a separate player built from its
                // name, length, body keyframes and expression keyframes.
                mAnimationPool[(int)anim_type].mAnimationPoolPerType[i] = new CustomAvatarAnimationPlayer(
                                                                            animationData.Name,
                                                                            animationData.Length,
                                                                            animationData.Keyframes,
                                                                            animationData.ExpressionKeyframes);
            }
                                                                
        }
    }
}
