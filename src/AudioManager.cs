using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;

namespace AskMyAvatar
{
    public class AudioManager
    {
        AskMyAvatarGame askmyavatar_game;

        public AskMyAvatarGame AskMyAvatarGame
        {
            get { return askmyavatar_game; }
            set { askmyavatar_game = value; }
        }

        //:: XAct Engine handles:
        //
        private AudioEngine mAudioEngine;
        private WaveBank mWaveBank;
        private WaveBank mMusicWaveBank;
        private SoundBank mSoundBank;

        //:: XAct internal handles:
        //
        private int activeCues_highWaterMark = 0;
        private float mCurrentGameTime;

        /// <summary>
        /// Soft cap on activeCues. Once the list reaches it, each new play first asks
        /// StopOldestCueIfMaxedOut to stop one cue.
        /// </summary>
        private const int MAX_CUES = AskMyAvatarGame.MAX_AUDIO_CUES_PLAYED_AT_ONCE;

        //:: Each of these categories includes a "volume" variable
        //
        public AudioCategory mCategory_Global;
        public AudioCategory mCategory_Default;
        public AudioCategory mCategory_Music;
        public AudioCategory mCategory_AmbientLoops;
        public AudioCategory mCategory_CustomMachines;


        /// ////////////////////////////////////////////////////////////////
        ///
        /// 3D Stuff
        /// http://msdn.microsoft.com/en-us/library/bb972347.aspx
        ///
        private AudioListener listener = new AudioListener();
        private AudioEmitter emitter = new AudioEmitter();


        public AudioListener Listener
        {
            get { return listener; }
        }


        /// ///////////////////////////////////////////////////////////////
        ///
        /// Description:  To make sure we don't perform unnecessary 3D computations, we will use a simple cue pool.
        ///
        public List<Cue3D> activeCues = new List<Cue3D>(MAX_CUES);
        private Stack<Cue3D> cuePool = new Stack<Cue3D>();
        

        /// ////////////////////////////////////////////////////////////////
        ///
        /// Constructor and Methods
        ///
        public AudioManager(Game game)
        {          
        }

        /// <summary>
        /// Instantiates the Audio Engine, which includes the Sound Bank, Wave Bank, and Category Bank.
        /// </summary>
        public void Initialize(AskMyAvatarGame askmyavatar, GameTime game_time)
        {
            this.AskMyAvatarGame = askmyavatar;

            // Game time in milliseconds. Each new cue is stamped with it, and
            // StopOldestCueIfMaxedOut compares these stamps to find the oldest cue.
            mCurrentGameTime = (float)game_time.TotalGameTime.TotalMilliseconds;

            //:: In case we fail, just load up null instances
            //
            try
            {
                string contentFolder = AskMyAvatarGame.CONTENT_ROOT_DIRECTORY;

                // Any failure while loading the engine or a bank sends every handle back to null.
                // The methods that touch the engine check mAudioEngine and return early.
                mAudioEngine = new AudioEngine(contentFolder + @"\Audio\cat.xgs");
                mSoundBank = new SoundBank(mAudioEngine, contentFolder + @"\Audio\Sound Bank.xsb");
                mWaveBank = new WaveBank(mAudioEngine, contentFolder + @"\Audio\Wave Bank.xwb");
                mMusicWaveBank = new WaveBank(mAudioEngine, contentFolder + @"\Audio\Music Wave Bank.xwb");     // MonoGame DesktopGL has no XACT streaming: the music bank is loaded in memory
            }
            catch (Exception)
            {
                mAudioEngine = null;
                mWaveBank = null;
                mMusicWaveBank = null;
                mSoundBank = null;
            }


            if (mAudioEngine != null)
            {
                // Categories are looked up only when the engine loaded. Otherwise these fields
                // keep their default values.
                mCategory_Global = mAudioEngine.GetCategory("Global");
                mCategory_Default = mAudioEngine.GetCategory("Default");
                mCategory_Music = mAudioEngine.GetCategory("Music");
                mCategory_AmbientLoops = mAudioEngine.GetCategory("AmbientLoops");
                mCategory_CustomMachines = mAudioEngine.GetCategory("CustomMachines");
            }

            //:: Finally finish off by calling the Update call
            //
            Update(game_time);
        }

        public void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Banks are disposed before the engine they were created from.
                if (mSoundBank != null)
                {
                    mSoundBank.Dispose();
                }
                if (mWaveBank != null)
                {
                    mWaveBank.Dispose();
                }
                if (mMusicWaveBank != null)
                {
                    mMusicWaveBank.Dispose();
                }
                if (mAudioEngine != null)
                {
                    mAudioEngine.Dispose();
                }
            }
        }

        /// <summary>
        /// Anytime Update is called, the XACT Engine and the 3D Sound Engine are both updated
        /// </summary>
        public void Update(GameTime game_time)
        {
            if (mAudioEngine == null)
                return;

            mCurrentGameTime = (float)game_time.TotalGameTime.TotalMilliseconds;
            UpdateAllActiveAudio(game_time);
        }

        /// <summary>
        /// This function updates all of the cues currently playing and applies any 3D properties to them
        /// </summary>
        /// <param name="game_time"></param>
        private void UpdateAllActiveAudio(GameTime game_time)
        {
            //:: Iterate through our cues and update them accordingly
            //
            int i = 0;
            // Uses a manual index because RemoveAt shifts the next cue into slot i. i only
            // advances when the current cue was kept.
            while (i < activeCues.Count)
            {
                Cue3D cue3D = activeCues[i];
                

                //:: Check to see if the Cue is finished playing; if so, we're going to need to kill it off
                //
                if (cue3D.Cue.IsStopped)
                {
                    //:: We're done with this particular cue, so get rid of it and recycle it
                    //
                    cue3D.Cue.Dispose();                    // Get rid of the old cue
                    // A pooled Cue3D keeps its old Emitter and time until Play3DCue overwrites
                    // them.
                    cuePool.Push(cue3D);                    // push this now empty cue back onto the stack
                    activeCues.RemoveAt(i);                 // remove the cue from the list
                }
                else
                {
                    //:: Apply 3D transformations if needed
                    //
                    Apply3D(cue3D);

                    //:: Since i wasn't removed, this value should remain the same.;
                    //
                    ++i;
                }
            }

            //:: Do any XACT Engine updates we need to do here
            //
            mAudioEngine.Update();
        }

        /// ////////////////////////////////////////////////////////////////
        ///
        /// Methods for Sound Effects
        ///
        public Cue Play3DCue(string cueName, IAudioEmitter emitter)
        {
            if (mAudioEngine == null)
                return null;

            if (cueName == "")
                return null;

            // Music never stacks. Both music names are rejected while AUDIO_STRING__GAME_MUSIC is
            // already playing, or while the music wave bank is not yet prepared.
            if (cueName == AskMyAvatarGame.AUDIO_STRING__GAME_MUSIC || cueName == AskMyAvatarGame.AUDIO_STRING__MUSIC_TRACK_01_DISPLAY_NAME)
            {
                if (this.IsPlaying(AskMyAvatarGame.AUDIO_STRING__GAME_MUSIC) == true)
                    return null;

                if (mMusicWaveBank.IsPrepared == false)
                    return null;
            }

            //:: Check to see that our 3D audio doesn't exceed what it should
            //
            StopOldestCueIfMaxedOut();

            //:: Try to grab a cue out of the stack; if empty, make a new one
            //
            Cue3D cue_new;

            if (cuePool.Count > 0)
            {
                cue_new = cuePool.Pop();
            }
            else
            {
                cue_new = new Cue3D();
            }

            // GetCue returns a fresh Cue on every call. UpdateAllActiveAudio disposes it once it
            // has stopped.
            cue_new.Cue = mSoundBank.GetCue(cueName);
            cue_new.Emitter = emitter;
            cue_new.CurrentGameTime = mCurrentGameTime;

            // Positions the cue before Play so its first audible output already has 3D placement.
            Apply3D(cue_new);

            cue_new.Cue.Play();
            activeCues.Add(cue_new);


            //:: highWater mark
            if (activeCues.Count > activeCues_highWaterMark)
            {
                ++activeCues_highWaterMark;
            }

            return cue_new.Cue;
        }


        /// <summary>
        /// This function makes sure that if there are too many audio cues, it checks to see which cue is eligible to be stopped; the main focus is to stop as few
        /// cues as possible and maintain the immiersive audio experience. Thus, if there are too many, ideally we stop looping ambient tracks and not really any other
        /// sounds. 
        /// </summary>
        private void StopOldestCueIfMaxedOut()
        {
            //:: Only stop audio cues if we're in game mode
            if (this.AskMyAvatarGame.GetGameState() != AskMyAvatarGame.Actions.GAMESTATE_GAME)
                return;

            //:: If there are too many cues being played, find the oldest cue that is playing and stop it
            //
            if (activeCues.Count >= MAX_CUES)
            {
                Cue3D cue3D;

                int i = 0;
                // -1 means no candidate was found. Exempt cues are skipped, so if every active cue
                // is exempt, nothing is stopped.
                int mostOldIndex = -1;
                float mostOldTime = 0.0f;
                for (; i < activeCues.Count; ++i)
                {
                    //:: Grab the cue out of the list
                    //
                    cue3D = activeCues[i];

                    //:: Check to see if the cue is in the exempt from being stopped list
                    //
                    if (AudioCueIsExemptFromStopping(cue3D.Cue.Name) == true)
                        continue;

                    //:: Track which sound is the oldest in the queue
                    //
                    if (mostOldIndex == -1)
                    {
                        //:: if it's the 1st value we see, we need to remember this. So log the time
                        //:: and remember this value
                        mostOldTime = cue3D.CurrentGameTime;
                        mostOldIndex = i;
                    }
                    else
                    {
                        //:: if we've found a cue that is perviously initalized that is older,
                        //:: we need to remember that. So log the time and the actual item in the list.
                        if (cue3D.CurrentGameTime < mostOldTime)
                        {
                            mostOldTime = cue3D.CurrentGameTime;
                            mostOldIndex = i;
                        }
                    }
                }

                //:: If we found a valid item, then we want to stop it from playing and update the list
                //
                if (mostOldIndex != -1)
                {
                    cue3D = activeCues[mostOldIndex];
                    if (cue3D.Cue.IsPlaying == true)
                    {
                        // Stop3DCue stops the first unstopped cue with this name in list order.
                        this.Stop3DCue(cue3D.Cue.Name);
                    }
                }
            }
        }

        /// <summary>
        /// There are certain audio cues that we don't want to stop if there are too many playing; such cues are those which are
        /// music cues, or the cue's for ambience / doppler shifts of space.
        /// </summary>
        /// <param name="cueName"></param>
        /// <returns></returns>
        public bool AudioCueIsExemptFromStopping(string cueName)
        {
            //:: any music cue can not be stopped by the system, for obvious reasons; likewise Ambience Genre cues
            if (cueName.Contains(AskMyAvatarGame.AUDIO_STRING__MUSIC_HEADER) == true)
                return true;

            if (cueName.Contains("AmbientGenre_") == true)
                return true;

            //:: Nothing to worry about here!
            return false;
        }

        public void StopAllAudioExceptMusic()
        {
            if (mAudioEngine == null)
                return;

            //:: Stop SFX cues that are currently playing;
            //
            StopAnyCustomAudioPlaying();

            //:: Stop any Ambient loops from playing
            //
            this.mCategory_Default.Stop(AudioStopOptions.Immediate);
            this.mCategory_AmbientLoops.Stop(AudioStopOptions.Immediate);
        }

        public void StopAnyCustomAudioPlaying()
        {
            if (mAudioEngine == null)
                return;

            mCategory_CustomMachines.Stop(AudioStopOptions.Immediate);
        }


        /// <summary>
        /// This function applys AudioEmitter values to the emitter object, then passes that transform information to each individual Cue
        /// that is attached to this particular emitter
        /// </summary>
        /// <param name="cue3D"></param>
        private void Apply3D(Cue3D cue3D)
        {
            // One shared AudioEmitter is overwritten for each cue. Cue.Apply3D reads it right
            // away, so each cue's values are used before the next overwrite.
            emitter.Position = cue3D.Emitter.Position;
            emitter.Forward = cue3D.Emitter.Forward;
            emitter.Up = cue3D.Emitter.Up;
            emitter.Velocity = cue3D.Emitter.Velocity;

            cue3D.Cue.Apply3D(listener, emitter);
        }


        /// <summary>
        /// This function attempts to find a matching 3D audio and stops it
        /// </summary>
        /// <param name="cueName"></param>
        /// <returns></returns>
        public bool Stop3DCue(string cueName)
        {
            //:: Look for a particular cue in our LIST of active Cues
            //
            for (int i = 0; i < activeCues.Count; ++i)
            {
                Cue3D cue3D = activeCues[i];

                //:: Compare the name with what we're passing
                //
                if (cue3D.Cue.IsStopped == false && cue3D.Cue.Name == cueName)
                {
                    cue3D.Cue.Stop(AudioStopOptions.Immediate);             // Stop it

                    //:: highWater mark
                    //
                    --activeCues_highWaterMark;

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This function stops an audio cue via the Unique Machine ID. If the cue for with the same UniqueMachine id hasen't stopped, then we stop it
        /// </summary>
        /// <param name="unique_machine_identifier"></param>
        /// <returns></returns>
        public bool Stop3DCue(int unique_machine_identifier)
        {
            //:: Look for a particular cue in our LIST of active Cues
            //
            for (int i = 0; i < activeCues.Count; ++i)
            {
                Cue3D cue3D = activeCues[i];

                //:: Compare the identifier with what we're passing
                //
                if (cue3D.Cue.IsStopped == false && cue3D.UniqueMachineIdentifier == unique_machine_identifier)
                {
                    cue3D.Cue.Stop(AudioStopOptions.Immediate);             // Stop it

                    //:: highWater mark
                    //
                    --activeCues_highWaterMark;

                    return true;
                }
            }

            return false;
        }
        public bool IsPlaying(string cueName)
        {
            //:: Look for a particular cue in our LIST of active Cues
            //
            for (int i = 0; i < activeCues.Count; ++i)
            {
                Cue3D cue3D = activeCues[i];

                //:: If cue is playing, check to see if we have a name given
                //
                if (cue3D.Cue.IsPlaying == true)
                {
                    //:: Compare the name with what we're passing
                    //
                    if (cue3D.Cue.Name == cueName)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        public void StopAllAudio()
        {
            //:: Look for a particular cue in our LIST of active Cues
            //
            for (int i = 0; i < activeCues.Count; ++i)
            {
                Cue3D cue3D = activeCues[i];

                //:: If cue is playing, stop the sound
                //
                if (cue3D.Cue.IsPlaying == true)
                {
                    // Goes through the name overload, so the cue stopped is the first unstopped
                    // one with that name.
                    Stop3DCue(cue3D.Cue.Name);
                }
            }
        }


        public void PauseAllAudio()
        {
            if (mAudioEngine == null)
                return;

            //:: Iterate through the cue list
            //
            for (int i = 0; i < activeCues.Count; ++i)
            {
                //:: Grab the current cue out of the list
                //
                Cue3D cue3D = activeCues[i];

                //:: If cue is playing, pause the sound
                //
                if (cue3D.Cue.IsPlaying == true)
                {
                    cue3D.Cue.Pause();
                }
            }
        }

        /// <summary>
        /// This function resumes any sound that is being paused
        /// </summary>
        public void ResumeAllAudio()
        {
            if (mAudioEngine == null)
                return;

            //:: Iterate through the cue list
            //
            for (int i = 0; i < activeCues.Count; ++i)
            {
                //:: Grab the current cue out of the list
                //
                Cue3D cue3D = activeCues[i];

                //:: If cue is playing, resume it regardless of whether it was paused or not
                //
                if (cue3D.Cue.IsPlaying == true)
                {
                    cue3D.Cue.Resume();
                }
            }
        }



        public void SetVolume(AudioCategory category, float volume)
        {
            if (mAudioEngine == null)
                return;

            MathHelper.Clamp(volume + 0.01f, 0.0f, 1.0f);

            //:: Guarantee sound is normalized
            //
            if (volume < 0.0f)
                volume = 0.0f;
            if (volume > 1.0f)
                volume = 1.0f;

            // The volume applies to the whole category, so it changes every cue in that category.
            category.SetVolume(volume);
        }

        public int GetNumActiveAudioCues()
        {
            return activeCues.Count;
        }

        public int GetHighWaterMarkForAudioCues()
        {
            return activeCues_highWaterMark;
        }


        /// <summary>
        /// Static and reordered by PlayPlayerFootstepsAudio, so the order is shared by every
        /// AudioManager.
        /// </summary>
        static private string[] mFootstepClips = 
        { 
            "Footstep 1", 
            "Footstep 2", 
            "Footstep 3", 
            "Footstep 4",
        };
        public void EnableAvatar(int machine_index)
        {
            if (mAudioEngine == null)
            {
                return;
            }
        }

        public void DisableAvatar()
        {
            if (mAudioEngine == null)
            {
                return;
            }
        }

        public void PlayPlayerFootstepsAudio()
        {
            // The pick starts at index 1, so slot 0 is never drawn.
            int cue_index = RNG.GetRandomInt(1, mFootstepClips.Length - 1);
            string old_value = mFootstepClips[cue_index];

            this.Play3DCue(mFootstepClips[cue_index], this.AskMyAvatarGame.GetAudioCameraObject());

            // Swaps the clip just played into slot 0, which the pick skips. The next footstep
            // therefore comes from the other clips.
            mFootstepClips[cue_index] = mFootstepClips[0];
            mFootstepClips[0] = old_value;
        }

        private void PlayAmbientAudio(AudioCategory category, float ship_distance_to_object, float range_distance, string audio_to_play, IAudioEmitter object_emitter)
        {
            // An effects volume of zero means nothing is started and no category volume is
            // changed.
            if (this.AskMyAvatarGame.GetUserPreferences_EffectsVolume() == 0.0f)
                return;

            // Linear fade with distance. For example, a range of 100 and a distance of 25 give
            // 0.75 of the effects volume. At distance 0 the volume is full, and past the range the
            // value goes negative.
            float interpolation = (range_distance - ship_distance_to_object) / range_distance;
            float volume = MathHelper.Lerp(0.0f, this.AskMyAvatarGame.GetUserPreferences_EffectsVolume(), interpolation);

            // The volume is updated on every call, even when the cue below is already playing.
            SetVolume(category, volume);

            //:: Only play the audio if it isn't already playing
            //

            if (this.AskMyAvatarGame.mcAudioManager.IsPlaying(audio_to_play) == false)
                this.Play3DCue(audio_to_play, object_emitter);
        }
    }
}
