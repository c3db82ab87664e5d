using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using SynapseGaming.LightingSystem.Rendering;

namespace AskMyAvatar
{
    /// <summary>
    /// Most transitions run in two passes. The first pass starts a fade to black and registers the
    /// method itself as the return code. FadeToBlackSystem calls the method again at full black,
    /// and the else branch then swaps screens under the black overlay.
    /// </summary>
    public class GameTransitioners
   {

       public bool mFirstTimeIn = true;


        AskMyAvatarGame askmyavatar_game;
        public AskMyAvatarGame AskMyAvatarGame
        {
            get { return askmyavatar_game; }
            set { askmyavatar_game = value; }
        }

        public void Initialize(AskMyAvatarGame askmyavatar)
        {
            this.AskMyAvatarGame = askmyavatar;
            Init();
        }

        public void Init()
        {
            mFirstTimeIn = true;
        }

       public void TransitionFromGameToMainMenu(GameTime game_time)
       {
           //this is the fade ot black version
           AskMyAvatarGame.mbIsExitingToMainMenu = false;
           // mbIsExitingToMainMenu is cleared on both passes.
           if (AskMyAvatarGame.IsFadeToBlackFullyBlack() == false)
           {
               AskMyAvatarGame.DoFadeToBlack(AskMyAvatarGame.FADE_TO_BLACK_SPEED__NORMAL, AskMyAvatarGame.FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_GAME_TO_MAIN_MENU);
               return;
           }
           //when the fade out is done....the little else is used as another cycle methinks...works properly
           else
           {
               mFirstTimeIn = true;

               //stop whatever we were playing
               AskMyAvatarGame.mcAudioManager.StopAllAudio();


               //let's turn the game state that indicates that the loading is done
               AskMyAvatarGame.SetGameState(AskMyAvatarGame.Actions.GAMESTATE_MAIN_MENU);

               AskMyAvatarGame.SetCameraFOVToReach_IN_GAME(game_time);
               AskMyAvatarGame.LockFrameRate();

               //let's set the skys correctly
               AskMyAvatarGame.mSkyboxManager.EnableSkyboxBasedOnCurrentTime(game_time);

               AskMyAvatarGame.Game_End(game_time);


               return;
           }

       }

       public void TransitionFromSplashScreenToPressStartScreen(GameTime game_time)
       {
           if (AskMyAvatarGame.IsFadeToBlackFullyBlack() == false)
           {
               AskMyAvatarGame.DoFadeToBlack(AskMyAvatarGame.FADE_TO_BLACK_SPEED__NORMAL, AskMyAvatarGame.FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_SPLASH_SCREEN_TO_PRESS_START_SCREEN);
               return;
           }
           //when the fade out is done....the little else is used as another cycle methinks...works properly
           else
           {
               // Splash content is unloaded before garbage collection is requested, so that
               // content is no longer held when collection runs.
               AskMyAvatarGame.UnloadContentManager_SPLASHSCREEN();

               //request garbage collection once more
               AskMyAvatarGame.Request_GarbageCollection();

               // The label is set before Optimize, so it shows while the call runs.
               AskMyAvatarGame.DisplayWhatsBeingLoaded("mSceneInterface.ObjectManager.Optimize()");
               AskMyAvatarGame.mSceneInterface.ObjectManager.Optimize();

               AskMyAvatarGame.ResetToPressStartScreen(game_time);

           }

       }

       
       //set when we first inter the press start screen
       bool mLoadingGameAfterPressStart;
       /// <summary>
       /// Not driven by the fade system. Repeated calls step through it: the first ready call
       /// starts loading, and a later call with no fade active enters the game.
       /// </summary>
       public void TransitionFromPressStartScreenToLoadingGame(GameTime game_time)
        {



            //let's give it a fake wait time to display the press start screen so that the user gets to enjoy it a bit longer, since we're basically a const internal time loading
            AskMyAvatarGame.mHACK_DoWait = true;
            // These lines run on every call, before the early returns, so each call restarts the
            // two-second wait.
            AskMyAvatarGame.mHACK_DoWaitTimer = TimeSpan.FromSeconds(2);



            //make sure we have a save device setup still, and that no sign in is pending
            if ((AskMyAvatarGame.IsSaveDeviceReady() == false) || (AskMyAvatarGame.IsSignInRequired() == true))
            {
                // The flag is left untouched, so loading starts on the first call after the device
                // is ready and sign-in is settled.
                return;
            }

            //let's actually try loading for real....if we succeed, then it means we at least have a save game, so let's load it
            if (mLoadingGameAfterPressStart == true)
            {
                //if we are still fading in, do not allow us to exist the menu
                if (AskMyAvatarGame.IsFadeToBlackSystemActive() == true)
                    return;

                //on this next pass, we have loaded the file, so actually transition to game...this task is done by setting the user into the next state
                TransitionFromMainMenuToGame(game_time);
            }
            else
            {
                // Set before loading starts, so later calls take the other branch.
                mLoadingGameAfterPressStart = true;

                //for league info
                AskMyAvatarGame.Determine_IsPlayerAllowedToSeeDetailedOnlineInfo();

                //no save game has ever been loaded inside of the application, so we MUST load one, before we can transition to the game
                AskMyAvatarGame.LoadGameAndAvatarsAfterUserPressesStart(game_time);
            }
        }


       public void TransitionFromPressStartScreenToMainMenu(GameTime game_time)
       {
           if (AskMyAvatarGame.IsFadeToBlackFullyBlack() == false)
           {
               AskMyAvatarGame.DoFadeToBlack(AskMyAvatarGame.FADE_TO_BLACK_SPEED__NORMAL, AskMyAvatarGame.FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_PRESS_START_SCREEN_TO_MAIN_MENU);
               return;
           }
           //when the fade out is done....the little else is used as another cycle methinks...works properly
           else
           {
               AskMyAvatarGame.MainMenu_ResetToFullMenu();




               bool user_started_up_as_trial_mode = AskMyAvatarGame.IsTrialMode();

               // Runs before the game state is set to the main menu.
               if (AskMyAvatarGame.mLastLoadOptionResults == SaveLoadManager.eLoadGameResults.LOAD_GAME_RESULT__GAMERTAG_CHANGED)
               {
                   //'start' the trial--give the user the 5 men msg saying he just through everything away---OR his gamertag changed man
                   AskMyAvatarGame.HandleTheUsersGamertagChanging(game_time);
               }



               //turn to enabled so that the update can do the next task
               mLoadingGameAfterPressStart = false;

               //transition to the 'difficulty' menu
               AskMyAvatarGame.SetGameState(AskMyAvatarGame.Actions.GAMESTATE_MAIN_MENU);


           }
       }

       public void TransitionFromMainMenuToPressStartScreen(GameTime game_time)
       {
           
           //this is the fade ot black version
           if (AskMyAvatarGame.IsFadeToBlackFullyBlack() == false)
           {
               AskMyAvatarGame.DoFadeToBlack(AskMyAvatarGame.FADE_TO_BLACK_SPEED__NORMAL, AskMyAvatarGame.FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_MAIN_MENU_TO_PRESS_START_SCREEN);
               return;
           }
           //when the fade out is done....the little else is used as another cycle methinks...works properly
           else
           {



               //set the save device of the main menu fresh
               AskMyAvatarGame.MainMenu_SetMainMenuFreshFromASaveGame(game_time);

               //also force a sign out
               AskMyAvatarGame.SignPlayerOut();

               //return back to the press start screen!
               AskMyAvatarGame.ResetToPressStartScreen(game_time);

           }

       }

       /// <summary>
       /// Sets the flag before ResetToPressStartScreen, so the flag is already false when the reset
       /// runs.
       /// </summary>
       public void TransitionFromGameToPressStartScreen(GameTime game_time)
       {

           //this is the fade ot black version
           if (AskMyAvatarGame.IsFadeToBlackFullyBlack() == false)
           {
               AskMyAvatarGame.DoFadeToBlack(AskMyAvatarGame.FADE_TO_BLACK_SPEED__NORMAL, AskMyAvatarGame.FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_GAME_TO_PRESS_START_SCREEN);
               return;
           }
           //when the fade out is done....the little else is used as another cycle methinks...works properly
           else
           {


               //we do not want to show the intro text when we come back from the game
               AskMyAvatarGame.mPressStartScreen.mFirstTimeIn = false;

               //set the save device of the main menu fresh
               AskMyAvatarGame.MainMenu_SetMainMenuFreshFromASaveGame(game_time);

               //also force a sign out
               AskMyAvatarGame.SignPlayerOut();

               //return back to the press start screen!
               AskMyAvatarGame.ResetToPressStartScreen(game_time);

           }

       }

       public void TransitionFromMainMenuToLoadingScreen(GameTime game_time)
       {

           //fade out first
           if (AskMyAvatarGame.IsFadeToBlackFullyBlack() == false)
           {
               AskMyAvatarGame.DoFadeToBlack(AskMyAvatarGame.FADE_TO_BLACK_SPEED__NORMAL, AskMyAvatarGame.FADE_TO_BLACK_RETURN_FUNCTION_TRANSITION_FROM_MAIN_MENU_TO_LOADING_SCREEN);
               return;
           }
           //when the fade out is done....the little else is used as another cycle methinks...works properly
           else
           {

               //delete it, so that we can create a new one!
               AskMyAvatarGame.DeleteGame();

               AskMyAvatarGame.MainMenu_SetMainMenuFreshFromASaveGame(game_time);

               // Environment 1 is loaded only when it is not already current. The background
               // loading thread is started and stopped around that load.
               if (AskMyAvatarGame.mEnvironmentManager.GetCurrentEnvironment() != EnvironmentManager.eEnvironments.ENVIRONMENT_1)
               {
                   //stop whatever we were playing to give a clean slam on the transition....and also because the crystal cue will be playing in the background
                   AskMyAvatarGame.mcAudioManager.StopAllAudio();

                   AskMyAvatarGame.SetupBackgroundLoadingThread(game_time);

                   AskMyAvatarGame.mEnvironmentManager.LoadEnvironment_1(AskMyAvatarGame, game_time);

                    AskMyAvatarGame.StopBackgroundLoadingThread();
                   AskMyAvatarGame.mcAudioManager.IsPlaying(AskMyAvatarGame.AUDIO_STRING__GAME_MUSIC);
               }
           }


           

        // This sits outside the if/else, so it runs on the fade-starting pass as well as the
        // black-screen pass.
        AskMyAvatarGame.Request_GarbageCollection();
        }

        /// <summary>
        /// Single pass, with no fade-to-black stage. When called from the fade system the screen is
        /// already black, and that system starts the fade-in itself.
        /// </summary>
        public void TransitionFromMainMenuToGame(GameTime game_time)
        {
            //set that we are currently loading the game
            AskMyAvatarGame.SetGameState(AskMyAvatarGame.Actions.GAMESTATE_TRANSITIONING_TO_GAME);

            

            //fade it in first
            if (AskMyAvatarGame.IsFadeToBlackFullyBlack() == false)
            {
                //let's fade in before we do the transition
                AskMyAvatarGame.DoFadeFromBlack(AskMyAvatarGame.FADE_TO_BLACK_SPEED__SLOW);
            }



            // The state moves from transitioning to in-game within this same call.
            AskMyAvatarGame.MainMenu_ResetToFullMenu();

            //set that we are fully loaded
            AskMyAvatarGame.SetGameState(AskMyAvatarGame.Actions.GAMESTATE_GAME);
            AskMyAvatarGame.LockFrameRate();


            //save the game incase the user killed the power to the game incase we have custom environment saving activated
            if (AskMyAvatarGame.GetScores() != null)
            {
                AskMyAvatarGame.SaveScore();
                AskMyAvatarGame.SetGameNeedsToSaveScores(false);
            }


            //we are starting fresh from the main menu, the first two messages in the debug log reset back for the sake of the user's vision 
            AskMyAvatarGame.SetServerName("");
            AskMyAvatarGame.SetOnlineSystemMessage("");
            AskMyAvatarGame.SetOnlineSystemMessage_Detailed("");



            //use it, if we have set it somewhere else, use it, else use this default
            AskMyAvatarGame.SetSleepDurationTime_ForGame();

            AskMyAvatarGame.SetCameraFOVToReach_IN_GAME(game_time);

            AskMyAvatarGame.Game_StartNew(game_time);
            
            //don't stop the music if it is already playing...
            if (AskMyAvatarGame.mcAudioManager.IsPlaying(AskMyAvatarGame.AUDIO_STRING__GAME_MUSIC) == false)
            {
                // Music that is already playing continues without a restart.
                AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__GAME_MUSIC, AskMyAvatarGame.GetAudioCameraObject());
            }

            AskMyAvatarGame.mPlayField.SetPlayFieldStateReady();
            // Clearing the flag makes the next press-start sequence load again.
            mLoadingGameAfterPressStart = false;


            AskMyAvatarGame.TogglePauseMenu(game_time);

            AskMyAvatarGame.EnableWeather();


        }
    }
}
