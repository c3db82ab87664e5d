/*
 * Syncs score entries from the component's Update, which runs every frame. start arms PROCESS and
 * primes the timer. The first processing update joins the first PlayerMatch session whose property
 * 0 equals this version, or hosts one for up to MAX_GAMERS. Each processing update then passes
 * every waiting packet to the target. The target's records are sent when a new local entry is
 * flagged or the sleep period has run out, provided a remote gamer is present. stop only marks a
 * request: the next Update disposes the session, resets the mode and state, and calls the callback
 * once. A pause keeps the session but skips all of this.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace AskMyAvatar
{
    /// <summary>
    /// Shares the score entries with the other consoles playing the same version over Xbox LIVE.
    /// It joins a session of this version or hosts one, then every sleep period sends its entries and reads theirs.
    /// </summary>
    public class OnlineDataSyncManager : GameComponent
    {
        public enum Mode { UNKNOWN, SERVER, CLIENT }
        public enum State { IDLE, SEND, RECEIVE, WAIT_FOR_END }
        public enum Action { NONE, PROCESS, EXIT_THREAD, DISABLE }

        private const int MAX_GAMERS = 8;

        private int mVersion;
        private SignedInGamer mGamer;
        private IOnlineSyncTarget mTarget;
        private NetworkSession mSession;
        private PacketReader mPacketReader = new PacketReader();
        private PacketWriter mPacketWriter = new PacketWriter();
        /// <summary>
        /// NONE means idle and PROCESS means running. EXIT_THREAD and DISABLE both mean a stop is
        /// pending, and Update handles them the same way.
        /// </summary>
        private Action mAction = Action.NONE;
        private AfterStopDelegate mAfterStop;
        private bool mGameIsExiting;
        private bool mPaused;
        private bool mNewLocalEntry;
        /// <summary>
        /// This is read on each update's timer comparison, so switching between menus and game
        /// takes effect straight away.
        /// </summary>
        private int mSleepDurationSeconds = Globals.ONLINE_SLEEP_DURATION_DURING_MENUS;
        private TimeSpan mTimeSinceLastSync = TimeSpan.Zero;

        public Mode MyMode { get; private set; }
        public State MyState { get; private set; }

        public OnlineDataSyncManager(int version, Game game)
            : base(game)
        {
            mVersion = version;
        }

        public void start(SignedInGamer gamer, IOnlineSyncTarget target)
        {
            if (mGameIsExiting)
                return;

            mGamer = gamer;
            mTarget = target;
            mAction = Action.PROCESS;
            // The timer starts at a full period, so the first update with a remote gamer sends at
            // once.
            mTimeSinceLastSync = TimeSpan.FromSeconds(mSleepDurationSeconds);
        }

        /// <summary>
        /// Stops at the next update and then calls afterStop.  Once the game is exiting it does not start again.
        /// </summary>
        public void stop(AfterStopDelegate afterStop, bool gameIsExiting)
        {
            // The |= makes exiting permanent: later start calls return early.
            mGameIsExiting |= gameIsExiting;
            mAfterStop = afterStop;
            mAction = gameIsExiting ? Action.EXIT_THREAD : Action.DISABLE;
        }

        public bool isStopping()
        {
            return mAction == Action.EXIT_THREAD || mAction == Action.DISABLE;
        }

        public bool IsEnabled()
        {
            // This is also true while a stop is still pending.
            return mAction != Action.NONE;
        }

        public Action GetAction()
        {
            return mAction;
        }

        public void PauseSystem(bool pause)
        {
            mPaused = pause;
        }

        public bool IsSystemPaused()
        {
            return mPaused;
        }

        public void SetSleepDurationTime_ForMenus()
        {
            mSleepDurationSeconds = Globals.ONLINE_SLEEP_DURATION_DURING_MENUS;
        }

        public void SetSleepDurationTime_ForGame()
        {
            mSleepDurationSeconds = Globals.ONLINE_SLEEP_DURATION_DURING_GAME;
        }

        public int GetBytesPerSecondSent()
        {
            return mSession == null ? 0 : mSession.BytesPerSecondSent;
        }

        /// <summary>A local score changed: send it at the next update.</summary>
        public void notifyAboutNewLocalEntry()
        {
            mNewLocalEntry = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (isStopping())
            {
                if (mSession != null)
                    mSession.Dispose();
                mSession = null;
                MyMode = Mode.UNKNOWN;
                MyState = State.IDLE;
                mAction = Action.NONE;

                // The callback is cleared before it runs, so a stop called from inside it keeps
                // its own new callback for the next update.
                AfterStopDelegate after_stop = mAfterStop;
                mAfterStop = null;
                if (after_stop != null)
                    after_stop();
                return;
            }

            // While paused, the session is not pumped and the timer does not advance.
            if (mAction != Action.PROCESS || mPaused)
                return;

            if (mSession == null)
            {
                NetworkSessionProperties properties = new NetworkSessionProperties();
                // Property slot 0 carries the version, so Find only returns sessions of the same
                // version.
                properties[0] = mVersion;

                AvailableNetworkSessionCollection sessions = NetworkSession.Find(NetworkSessionType.PlayerMatch, 1, properties);
                if (sessions.Count > 0)
                {
                    mSession = NetworkSession.Join(sessions[0]);
                    MyMode = Mode.CLIENT;
                }
                else
                {
                    mSession = NetworkSession.Create(NetworkSessionType.PlayerMatch, 1, MAX_GAMERS, 0, properties);
                    MyMode = Mode.SERVER;
                }
                // The ternary only indexes sessions in the join branch, where Count is above zero.
                AskMyAvatarGame.SetServerName(MyMode == Mode.SERVER ? mGamer.Gamertag : sessions[0].HostGamertag);
            }

            mSession.Update();

            MyState = State.RECEIVE;
            NetworkGamer sender;
            // This drains every queued packet in one frame, before any send.
            while (mSession.LocalGamers[0].IsDataAvailable)
            {
                mSession.LocalGamers[0].ReceiveData(mPacketReader, out sender);
                mTarget.readTransferRecord(mPacketReader);
            }

            mTimeSinceLastSync += gameTime.ElapsedGameTime;
            // With a 10-second period at 60 frames per second, a send comes about every 600
            // updates unless a new local entry forces it sooner.
            if (mNewLocalEntry || mTimeSinceLastSync.TotalSeconds >= mSleepDurationSeconds)
            {
                mNewLocalEntry = false;
                // The timer resets even when nobody is connected, so a lone host waits a full
                // period after a gamer joins.
                mTimeSinceLastSync = TimeSpan.Zero;

                // endSynchronization is called only when startSynchronization returned true.
                if (mSession.RemoteGamers.Count > 0 && mTarget.startSynchronization())
                {
                    MyState = State.SEND;
                    mTarget.prepareForSending();
                    // Each record becomes one reliable, in-order packet, until writeTransferRecord
                    // returns false.
                    while (mTarget.writeTransferRecord(mPacketWriter))
                    {
                        mSession.LocalGamers[0].SendData(mPacketWriter, SendDataOptions.ReliableInOrder);
                    }
                    mTarget.endSynchronization();
                }
            }

            // RECEIVE and SEND exist only during the update, so outside it MyState shows
            // WAIT_FOR_END.
            MyState = State.WAIT_FOR_END;
        }
    }
}
