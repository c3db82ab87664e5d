// Stand-in for Xbox LIVE sign-in, the Guide and the marketplace licence
// (Microsoft.Xna.Framework.GamerServices), which MonoGame does not have and no registry serves.
// One local profile, named by the setting AMA_GAMERTAG (default "Player"), signs in at once; it is on
// LIVE with online, communication and purchase privileges and has no friends (a test's own call may add
// some). The licence answers unpaid: only a test's own call (internal) sets a paid one.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum GamerPresenceMode { None = 0, AtMenu = 3 }
    public enum GamerPrivilegeSetting { Blocked, FriendsOnly, Everyone }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }

    public class GamerPrivileges
    {
        public bool AllowOnlineSessions { get { return true; } }
        public bool AllowPurchaseContent { get { return true; } }
        public GamerPrivilegeSetting AllowCommunication { get { return GamerPrivilegeSetting.Everyone; } }
    }

    public abstract class Gamer
    {
        private static SignedInGamerCollection mSignedInGamers = new SignedInGamerCollection();

        public string Gamertag { get; protected set; }
        public static SignedInGamerCollection SignedInGamers { get { return mSignedInGamers; } }
    }

    public class FriendGamer : Gamer
    {
        internal FriendGamer(string gamertag) { Gamertag = gamertag; }
    }

    public class FriendCollection : ReadOnlyCollection<FriendGamer>
    {
        internal FriendCollection(IList<FriendGamer> friends) : base(friends) { }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer) { Gamer = gamer; }
        public SignedInGamer Gamer { get; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer) { Gamer = gamer; }
        public SignedInGamer Gamer { get; }
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer(string gamertag) { Gamertag = gamertag; }

        public bool IsSignedInToLive { get { return true; } }
        public GamerPresence Presence { get; } = new GamerPresence();
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
        public FriendCollection GetFriends() { return new FriendCollection(Friends); }

        /// <summary>None, unless a test's own call adds some.</summary>
        internal List<FriendGamer> Friends { get; } = new List<FriendGamer>();

        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        /// <summary>Signs everyone out and forgets the listeners, as a new console session (a test's own call).</summary>
        internal static void ResetSession()
        {
            SignedIn = null;
            SignedOut = null;
            Gamer.SignedInGamers.mGamers = new SignedInGamer[4];
        }

        internal static void RaiseSignedIn(SignedInGamer gamer) { SignedIn?.Invoke(null, new SignedInEventArgs(gamer)); }
        internal static void RaiseSignedOut(SignedInGamer gamer) { SignedOut?.Invoke(null, new SignedOutEventArgs(gamer)); }
    }

    public class SignedInGamerCollection
    {
        internal SignedInGamer[] mGamers = new SignedInGamer[4];

        public SignedInGamer this[PlayerIndex playerIndex] { get { return mGamers[(int)playerIndex]; } }

        internal void SignIn(PlayerIndex playerIndex, SignedInGamer gamer)
        {
            mGamers[(int)playerIndex] = gamer;
            SignedInGamer.RaiseSignedIn(gamer);
        }

        /// <summary>Signs the profile out, as a test's own call.</summary>
        internal void SignOut(PlayerIndex playerIndex)
        {
            SignedInGamer gamer = mGamers[(int)playerIndex];
            mGamers[(int)playerIndex] = null;
            if (gamer != null)
                SignedInGamer.RaiseSignedOut(gamer);
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public static class Guide
    {
        private static bool mIsPaid;

        public static bool IsVisible { get { return false; } }

        /// <summary>Stored and ignored, as on a console running the retail build.</summary>
        public static bool SimulateTrialMode { get; set; }

        /// <summary>The marketplace licence: unpaid unless a test's own call set it.</summary>
        public static bool IsTrialMode { get { return !mIsPaid; } }

        internal static void SetPaidLicence(bool paid) { mIsPaid = paid; }

        /// <summary>Signs in the local profile at once, at the first connected pad.</summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            PlayerIndex player_index = PlayerIndex.One;
            for (PlayerIndex i = PlayerIndex.Four; i >= PlayerIndex.One; i--)
                if (GamePad.GetState(i).IsConnected)
                    player_index = i;
            string gamertag = Environment.GetEnvironmentVariable("AMA_GAMERTAG");
            Gamer.SignedInGamers.SignIn(player_index, new SignedInGamer(string.IsNullOrEmpty(gamertag) ? "Player" : gamertag));
        }

        /// <summary>The marketplace is not there: nothing is bought.</summary>
        public static void ShowMarketplace(PlayerIndex player) { }

        public static void ShowComposeMessage(PlayerIndex sender, string text, IEnumerable<Gamer> recipients) { }

        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state)
        {
            return null;
        }

        public static string EndShowKeyboardInput(IAsyncResult result) { return null; }
    }
}

namespace Microsoft.Xna.Framework.Net
{
    using System.IO;
    using Microsoft.Xna.Framework.GamerServices;

    public enum NetworkSessionType { Local, SystemLink, PlayerMatch, Ranked }
    public enum SendDataOptions { None, Reliable, InOrder, ReliableInOrder }

    /// <summary>Stand-in for LIVE networking packets: they read and write a stream.</summary>
    public class PacketReader : BinaryReader
    {
        public PacketReader() : base(new MemoryStream()) { }
    }

    public class PacketWriter : BinaryWriter
    {
        public PacketWriter() : base(new MemoryStream()) { }
    }

    public class NetworkSessionProperties
    {
        private int?[] mValues = new int?[8];
        public int? this[int index] { get { return mValues[index]; } set { mValues[index] = value; } }
    }

    public class AvailableNetworkSession
    {
        public string HostGamertag { get; internal set; }
    }

    public class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>
    {
        internal AvailableNetworkSessionCollection() : base(new List<AvailableNetworkSession>()) { }
    }

    public class NetworkGamer
    {
        public string Gamertag { get; internal set; }
    }

    /// <summary>The local gamer: nobody else is in the session, so nothing arrives and what is sent goes nowhere.</summary>
    public class LocalNetworkGamer : NetworkGamer
    {
        public bool IsDataAvailable { get { return false; } }

        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            sender = null;
            return 0;
        }

        public void SendData(PacketWriter data, SendDataOptions options)
        {
            data.BaseStream.SetLength(0);
        }
    }

    /// <summary>
    /// Stand-in for a LIVE network session: the LIVE servers are not rebuilt, so a session holds only the
    /// local gamer and no other session is ever found.
    /// </summary>
    public class NetworkSession : IDisposable
    {
        private NetworkSession()
        {
            SignedInGamer gamer = Gamer.SignedInGamers[PlayerIndex.One];
            LocalGamers = new ReadOnlyCollection<LocalNetworkGamer>(new List<LocalNetworkGamer> { new LocalNetworkGamer { Gamertag = gamer?.Gamertag } });
        }

        public ReadOnlyCollection<LocalNetworkGamer> LocalGamers { get; }
        public ReadOnlyCollection<NetworkGamer> RemoteGamers { get; } = new ReadOnlyCollection<NetworkGamer>(new List<NetworkGamer>());
        public int BytesPerSecondSent { get { return 0; } }

        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, int maxLocalGamers, NetworkSessionProperties searchProperties)
        {
            return new AvailableNetworkSessionCollection();
        }

        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers, int privateGamerSlots, NetworkSessionProperties sessionProperties)
        {
            return new NetworkSession();
        }

        public static NetworkSession Join(AvailableNetworkSession availableSession) { return new NetworkSession(); }

        public void Update() { }
        public void Dispose() { }
    }
}
