using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

using Microsoft.Xna.Framework.Graphics;

namespace AskMyAvatar
{
    /// <summary>
    /// creates the interim the being a new game, the player sign-ins/sign-out, before the actual gameplay etc.
    /// </summary>
    public class OnlineManager
    {
        /// <summary>
        /// the instance of the game that holds this component
        /// </summary>
        AskMyAvatarGame askmyavatar_game;
        /// <summary>
        /// Handles sign-in after Press Start and starts or stops the OnlineDataSyncManager for the
        /// signed-in player.
        /// </summary>
        public AskMyAvatarGame AskMyAvatarGame
        {
            get { return askmyavatar_game; }
            set { askmyavatar_game = value; }
        }


        //==================


        public OnlineDataSyncManager mSyncManager;

        bool mStartSyncManager;
        bool mSyncManagerEnabled;

        bool mIsActive;

        public SignedInGamer mSignedInPlayer;

        bool mPressStartActivated;

        string mSignedInGamerTag = "";
        string mSignedInGamerTag_Previous = "";

        public bool mSignInRequired = true;

        int MAX_FAIL_SAFE_COUNTER = 1000;

        bool mSyncManagerWasEnabled = false;


        bool LoadAllDataOnlyOncePerSignIn = true;


        public void Initialize(AskMyAvatarGame askmyavatar)
        {
            AskMyAvatarGame = askmyavatar;

            mSyncManager = new OnlineDataSyncManager(1, AskMyAvatarGame);
            AskMyAvatarGame.Components.Add(mSyncManager);

            mStartSyncManager = false;
            mSyncManagerEnabled = false;

            // These are static events, so calling Initialize again would add a second sync manager
            // and subscribe twice.
            SignedInGamer.SignedOut +=
                new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);
            SignedInGamer.SignedIn +=
                new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);

            // Init resets sign-in state only; the sync manager flags set above stay as they are.
            Init();

            return;
        }//end init

        public void Init()
        {
            mIsActive = false;

            mSignedInPlayer = null;
            mSignedInGamerTag = "";
            mSignedInGamerTag_Previous = "";

            mPressStartActivated = false;

            mSignInRequired = true;

            LoadAllDataOnlyOncePerSignIn = true;

            return;
        }//end init

        public void Update(GameTime game_time)
        {
            

            // Nothing happens until PressStartActivated has been called.
            if (mPressStartActivated)
            {
                if (mSignInRequired == true)
                {
                    PlayerIndex PlayerNumber = AskMyAvatarGame.GetPlayerIndex();
                    mSignedInPlayer = Gamer.SignedInGamers[PlayerNumber];

                    if (mSignedInPlayer == null)
                    {
                        // The sign-in pane is shown only while the Guide is hidden, so it is not
                        // reopened every frame while it is up. The early return delays any sync
                        // start until someone signs in.
                        if (Guide.IsVisible == false)
                        {
                            Guide.ShowSignIn(1, false);
                        }//end if
                        return;
                    }
                    else
                    {
                        // The sign-in is committed only after the Guide closes.
                        if (Guide.IsVisible == false)
                        {
                            mSignInRequired = false;

                            mSignedInGamerTag = mSignedInPlayer.Gamertag;
                            // Avatars reload only when the gamertag changes. SignPlayerOut keeps
                            // the previous tag, so the same profile signing back in does not
                            // trigger a reload.
                            if (mSignedInGamerTag_Previous != mSignedInGamerTag)
                            {
                                AskMyAvatarGame.mAvatarsNeedToBeLoaded = true;
                                mSignedInGamerTag_Previous = mSignedInGamerTag;
                            }//end if

                            mIsActive = true;


                            // This sets a flag only; the block below picks it up in this same
                            // Update call.
                            InitiateSyncManagerToStart();//start the SyncManager

                            AskMyAvatarGame.mSaveLoadManager.InitializeEasyStorage();//as now the game is launing with the pressed start of signing in, initalizing easy storage
                        }//end if
                    }//end if
                }//end if


                // The flag stays set until StartSyncManager clears it, so the start is retried
                // every frame.
                if (mStartSyncManager)
                {
                    StartSyncManager();
                }//end if
            }//end if

            return;
        }//end update


        public void LoadContent()
        {
            return;
        }//end load content

        public void UnloadContent()
        {
            return;
        }//end unload content



        /// <summary>
        /// called by the PressStartManage when user hit Start or A-Button or Select, signifies that the Press Start Manager has become InActive and
        /// transition to a new screen then.
        /// </summary>
        public void
            PressStartActivated()
        {
            mPressStartActivated = true;
            mSignInRequired = true;

            LoadAllDataOnlyOncePerSignIn = true;
            return;
        }//end pressstartactivated



        //if a player sign's in, create the SyncManager
        void
            SignedInGamer_SignedIn(
            object sender,
            SignedInEventArgs args
            )
        {
            // The handler ignores sign-ins while a player is already held. It sets the previous
            // tag itself, so Update's tag comparison will not request avatars a second time.
            if (mSignedInPlayer != null)
                return;//do nothing if signed-in

            PlayerIndex PlayerNumber = AskMyAvatarGame.GetPlayerIndex();
            mSignedInPlayer = Gamer.SignedInGamers[PlayerNumber];

            if (mSignedInPlayer != null)
            {
                mSignedInGamerTag = mSignedInPlayer.Gamertag;
                mSignedInGamerTag_Previous = mSignedInGamerTag;
                AskMyAvatarGame.mAvatarsNeedToBeLoaded = true;

                if (mIsActive)
                {
                    InitiateSyncManagerToStart();
                }//end if
            }//end if
        }//end signedingamer_signedin

        void SignedInGamer_SignedOut(object sender, SignedOutEventArgs args)
        {
            // Null args count as the current player signing out. Sign-outs of other profiles are
            // ignored.
            if (args != null)
            {
                if (args.Gamer != AskMyAvatarGame.GetSignedInGamer())
                {
                    return;
                }//end if
            }//end if


            SignPlayerOut();


            AskMyAvatarGame.ResetToPressStartScreen(AskMyAvatarGame.mLastGameTime);
            return;
        }

        public void SignPlayerOut()
        {
            // This runs before any flags are cleared, so StopSyncManager still sees
            // mSyncManagerEnabled and can issue the stop. mIsActive is left unchanged.
            StopSyncManager();
            AskMyAvatarGame.SetRichPresence(GamerPresenceMode.None);


            mSignedInPlayer = null;
            mSignedInGamerTag = "";

            mPressStartActivated = false;
            mSignInRequired = true;
            LoadAllDataOnlyOncePerSignIn = true;

            return;
        }


        public SignedInGamer GetSignedInGamer()
        {
            return mSignedInPlayer;
        }//end getsignedingamer

        /// <summary>
        /// Gets the gamer tag of the signed in gamer
        /// </summary>
        /// <returns></returns>
        public string GetSignedInGamerTag()
        {
            return mSignedInGamerTag;
        }//end getsignedingamertag

        /// <summary>
        /// Gets the signed in player or gamer.
        /// </summary>
        /// <returns></returns>
        public SignedInGamer GetSignedInPlayer()
        {
            return mSignedInPlayer;
        }//end getsignedinplayer

        /// <summary>
        /// calls the sync manager to optimize for the menu screens besides the actual gameplay
        /// </summary>
        public void SetSleepDurationTime_ForMenus()
        {
            mSyncManager.SetSleepDurationTime_ForMenus();
        }//end setsleepdurationtimeformenus

        /// <summary>
        /// calls the sync manager to optimize for the gameplay
        /// </summary>
        public void SetSleepDurationTime_ForGame()
        {
            mSyncManager.SetSleepDurationTime_ForGame();
        }//end setsleepdurationtimeforgame

        /// <summary>
        /// returns how much bandwidth has been consumed by the system
        /// </summary>
        /// <returns></returns>
        public int GetBytesPerSecondSent()
        {
            return mSyncManager.GetBytesPerSecondSent();
        }//end getbytespersecondsent

        /// <summary>
        /// is the online manager and sync manager enabled?
        /// </summary>
        /// <returns>boolean indicating yes/no</returns>
        public bool IsEnabled()
        {
            return mSyncManager.IsEnabled();
        }//end isenabled

        /// <summary>
        /// returns the sync manager object instance
        /// </summary>
        /// <returns></returns>
        public OnlineDataSyncManager GetSyncManager()
        {
            return mSyncManager;
        }//end getsyncmanager

        /// <summary>
        /// places a request flag to indicate that the sync manager is to be started as soon as possible
        /// </summary>
        public void InitiateSyncManagerToStart()
        {
            mStartSyncManager = true;
            return;
        }//end initiatesyncmanagertostart


        /// <summary>
        /// only can start once
        /// </summary>
        void
            StartSyncManager()
        {
            if (mSyncManagerEnabled)
            {
                mSyncManagerWasEnabled = true;
            }//end if

            //as signs out can happen anytime, I am adding this safety check in
            if (IsPlayerAllowedToConnectToServers() == false)
            {
                // A player who is not allowed online only gets local data. With no player at all,
                // the request is dropped. This path does not check LoadAllDataOnlyOncePerSignIn.
                if (mSyncManagerEnabled)
                {
                    StopSyncManager();
                    mSyncManagerEnabled = false;
                }//end if

                if (mSignedInPlayer != null)
                {
                    if (AskMyAvatarGame.IsSaveDeviceReady())
                    {
                        AskMyAvatarGame.LoadAllData();

                        mStartSyncManager = false;
                    }//end if
                }
                else
                {
                    mStartSyncManager = false;
                }//end if
                return;
            }//end if


            // If the save device is not ready or a stop is still in progress, the method returns
            // with the request flag still set, so Update retries it.
            if ((AskMyAvatarGame.IsSaveDeviceReady()) && (mSyncManager.isStopping() == false))
            {
                if (LoadAllDataOnlyOncePerSignIn == true)
                {
                    LoadAllDataOnlyOncePerSignIn = false;
                    AskMyAvatarGame.LoadAllData();
                }//end 


                mStartSyncManager = false;
            }
            else
            {
                return;
            }//end if

            if (IsPlayerAllowedToConnectToServers() == true)
            {
                if (mSyncManagerEnabled == false)//not started?
                {
                    // The request flag was already cleared above, so null scores mean no start
                    // until InitiateSyncManagerToStart is called again.
                    if (AskMyAvatarGame.GetScores() != null)
                    {
                        mSyncManager.start(mSignedInPlayer, AskMyAvatarGame.GetScores());
                        mSyncManagerEnabled = true;
                    }//end if

                    mSyncManagerWasEnabled = false;
                }//end if
            }//end if

            return;
        }//end start


        public bool IsPlayerAllowedToConnectToServers()
        {
            bool bRetVal = false;

            if (AskMyAvatarGame.IsTrialMode() == false)
            {
                if (mSignedInPlayer != null)
                {
                    // Online use needs the full game, a Live sign-in and the online-sessions
                    // privilege.
                    if (mSignedInPlayer.IsSignedInToLive && mSignedInPlayer.Privileges.AllowOnlineSessions)
                    {
                        bRetVal = true;
                    }//end if
                }//end if
            }//end if

            return bRetVal;
        }//end isenabled


        /// <summary>
        /// calls the SyncManager stop routine and does not return until it is done executing. Can take a little time
        /// </summary>
        public void StopSyncManager()
        {
            int count = 0;

            //wait a bit before updating to let the stop request finish
            GameTime gametime = new GameTime();
            // This blocks the caller while pumping Update with an empty GameTime, for at most
            // MAX_FAIL_SAFE_COUNTER + 1 = 1001 passes.
            while (mSyncManager.isStopping())
            {
                mSyncManager.Update(gametime);

                count++;
                if (count > MAX_FAIL_SAFE_COUNTER)
                {
                    break;//this is to avoid an endless loop...
                }//end if
            }//end while


            if (mSyncManagerEnabled && (mSyncManager != null))
            {
                if (mSyncManager.isStopping() == false)//if stop is already being processed, do not stop again
                {
                    mSyncManager.stop(null, false);//the SyncManager will itself call the SaveGame data routine and save it on its own speed/schedule
                }//end if
            }//end if

            // The flag is cleared even if the loop gave up while a stop was still running.
            mSyncManagerEnabled = false;
            return;
        }//end stop


        public void PauseSyncManager(bool state)
        {
            // Pausing does nothing while the manager is disabled or stopping.
            if (mSyncManagerEnabled && (mSyncManager != null))
            {
                if (mSyncManager.isStopping() == false)//if stop is already being processed, do not do anything atleast for now
                {
                    mSyncManager.PauseSystem(state);
                    if (state == true)
                    {
                        AskMyAvatarGame.SetOnlineSystemMessage_Detailed("Pausing the Sync Manager.");
                    }
                    else
                    {
                        AskMyAvatarGame.SetOnlineSystemMessage_Detailed("Resuming the Sync Manager.");
                    }//end if
                }//end if
            }//end if

            return;
        }//end pause syncmanager

        public bool IsSyncManagerStopping()
        {
            bool temp = false;

            // Reports false while disabled, whatever state the sync manager is in.
            if (mSyncManagerEnabled && (mSyncManager != null))
            {
                temp = mSyncManager.isStopping();
            }//end if

            return temp;
        }//end isstopping

        public bool IsSyncManagerPaused()
        {
            bool temp = false;

            if (mSyncManagerEnabled && (mSyncManager != null))
            {
                temp = mSyncManager.IsSystemPaused();
            }//end if

            return temp;
        }//end issyncmanagerpaused

        public bool IsSyncManagerEnabled()
        {
            return mSyncManagerEnabled;
        }//end issyncmanagerenabled


        public void GameStart(GameTime game_time)
        {

            return;
        }//end game begins

        public void GameEnd()
        {

            return;
        }//end begin


        public void GameIsExiting()
        {
            if (mSyncManager.isStopping() == false)
            {
                // Exit is deferred until the stop finishes. If a stop is already running, this
                // call never requests Exit.
                mSyncManager.stop(() => { AskMyAvatarGame.Exit(); }, true);
            }//end if

            mSyncManagerEnabled = false;
            mIsActive = false;

            return;
        }//end gameisexiting

        public bool IsActive()
        {
            return mIsActive;
        }//end isactive

        public void DrawText(GraphicsDeviceManager graphics, SpriteBatch sprite_batch, SpriteFont font)
        {
            if (IsActive() == false)
            {
                return;
            }//end if

            return;
        }//end drawtext
    }//end class
}//end namespace
