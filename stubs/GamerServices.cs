// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices (Xbox LIVE sign-in, Guide, trial and
// marketplace), which MonoGame 3.8 does not have and no package serves. The sign-in service is not
// rebuilt: the Guide signs in one local, non-guest profile named after the user's account, the game
// stays a trial (Guide.IsTrialMode is true unless a test sets it), and the marketplace sells nothing.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Keeps the gamer services running: initialises the dispatcher and pumps it every frame.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            GamerServicesDispatcher.Initialize(Game.Services);
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            GamerServicesDispatcher.Update();
            base.Update(gameTime);
        }
    }

    /// <summary>
    /// Delivers the results of the Guide (sign-ins) to the game when it is pumped.
    /// </summary>
    public static class GamerServicesDispatcher
    {
        public static bool IsInitialized { get; private set; }

        public static IntPtr WindowHandle { get; set; }

        public static void Initialize(IServiceProvider serviceProvider)
        {
            IsInitialized = true;
        }

        public static void Update()
        {
            if (Guide.signInRequested)
            {
                Guide.signInRequested = false;
                SignedInGamer.SignIn(new SignedInGamer(Environment.UserName, PlayerIndex.One));
            }
        }
    }

    /// <summary>
    /// The system user interface: sign-in, trial state and marketplace.
    /// </summary>
    public static class Guide
    {
        internal static bool signInRequested;

        /// <summary>
        /// The game is unpaid: it runs as a trial unless a test turns the trial off.
        /// </summary>
        public static bool IsTrialMode { get; internal set; } = true;

        /// <summary>
        /// Signs the local profile in, when nobody is signed in yet; SignedInGamer.SignedIn is
        /// raised when the dispatcher is next pumped.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            signInRequested = Gamer.SignedInGamers[PlayerIndex.One] == null;
        }

        /// <summary>
        /// The marketplace sells nothing here: the game stays a trial.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }

    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        /// <summary>
        /// The profiles signed in on each player index.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag { get; protected set; }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
    }

    public class SignedInGamer : Gamer
    {
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        internal SignedInGamer(string gamertag, PlayerIndex playerIndex)
        {
            Gamertag = gamertag;
            PlayerIndex = playerIndex;
            Privileges = new GamerPrivileges { AllowPurchaseContent = true };
        }

        public bool IsGuest
        {
            get { return false; }
        }

        public PlayerIndex PlayerIndex { get; private set; }

        public GamerPrivileges Privileges { get; private set; }

        internal static void SignIn(SignedInGamer gamer)
        {
            SignedInGamers.gamers[gamer.PlayerIndex] = gamer;
            if (SignedIn != null)
                SignedIn(null, new SignedInEventArgs(gamer));
        }

        /// <summary>
        /// Signs this profile out (only a test does this here) and raises SignedOut.
        /// </summary>
        internal void SignOut()
        {
            SignedInGamers.gamers.Remove(PlayerIndex);
            if (SignedOut != null)
                SignedOut(null, new SignedOutEventArgs(this));
        }
    }

    public class SignedInGamerCollection
    {
        internal readonly Dictionary<PlayerIndex, SignedInGamer> gamers = new Dictionary<PlayerIndex, SignedInGamer>();

        /// <summary>
        /// The profile signed in on a player index, or null when nobody is.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                SignedInGamer gamer;
                gamers.TryGetValue(index, out gamer);
                return gamer;
            }
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }
}
