// Stand-in for XNA's Xbox-only gamer services (LIVE, Guide, trial, marketplace), which MonoGame
// lacks. Here player one is a local profile named after the OS user, off LIVE; the game stays
// in trial; nothing can be bought.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Runs gamer services; nothing to do here.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        /// <summary>
        /// Creates the component for the game.
        /// </summary>
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    /// <summary>
    /// The system overlay: trial, marketplace, LIVE dialogs, storage device selector.
    /// </summary>
    public static class Guide
    {
        #region Fields

        private static readonly StorageDevice _device = new StorageDevice();

        #endregion

        #region Properties

        /// <summary>
        /// Whether the trial is simulated; on by default, only a test may turn it off.
        /// </summary>
        public static bool SimulateTrialMode { get; set; } = true;

        /// <summary>
        /// Whether the game runs as an unpaid trial.
        /// </summary>
        public static bool IsTrialMode => SimulateTrialMode;

        /// <summary>
        /// Whether the Guide is showing; it never is here.
        /// </summary>
        public static bool IsVisible => false;

        #endregion

        #region Methods

        /// <summary>
        /// No marketplace: nothing is bought.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// No LIVE: does nothing.
        /// </summary>
        public static void ShowGameInvite(PlayerIndex player, IEnumerable<Gamer> recipients)
        {
        }

        /// <summary>
        /// No LIVE: does nothing.
        /// </summary>
        public static void ShowPlayers(PlayerIndex player)
        {
        }

        /// <summary>
        /// Chooses the one device at once and calls back.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            var source = new TaskCompletionSource<StorageDevice>(state);
            source.SetResult(_device);
            callback?.Invoke(source.Task);
            return source.Task;
        }

        /// <summary>
        /// The device chosen by <see cref="BeginShowStorageDeviceSelector"/>.
        /// </summary>
        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }

        #endregion
    }

    /// <summary>
    /// A player profile.
    /// </summary>
    public abstract class Gamer
    {
        /// <summary>
        /// The gamers signed in on each controller.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();

        /// <summary>
        /// The profile's name.
        /// </summary>
        public string Gamertag { get; protected set; }
    }

    /// <summary>
    /// Signed-in gamers by controller: only player one.
    /// </summary>
    public class SignedInGamerCollection
    {
        private readonly SignedInGamer _playerOne = new SignedInGamer(Environment.UserName);

        /// <summary>
        /// The gamer on a controller, or null.
        /// </summary>
        public SignedInGamer this[PlayerIndex index] => index == PlayerIndex.One ? _playerOne : null;
    }

    /// <summary>
    /// A local profile signed in on a controller.
    /// </summary>
    public class SignedInGamer : Gamer
    {
        internal SignedInGamer(string gamertag)
        {
            Gamertag = gamertag;
        }

        /// <summary>
        /// Always false: there is no LIVE.
        /// </summary>
        public bool IsSignedInToLive => false;

        /// <summary>
        /// What the profile may do.
        /// </summary>
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();

        /// <summary>
        /// What the profile is shown doing.
        /// </summary>
        public GamerPresence Presence { get; } = new GamerPresence();

        /// <summary>
        /// The profile's details.
        /// </summary>
        public GamerProfile GetProfile()
        {
            return new GamerProfile();
        }
    }

    /// <summary>
    /// Privileges of a local profile: no purchases, no communication.
    /// </summary>
    public class GamerPrivileges
    {
        /// <summary>
        /// Whether content may be bought.
        /// </summary>
        public bool AllowPurchaseContent => false;

        /// <summary>
        /// With whom the profile may communicate.
        /// </summary>
        public GamerPrivilegeSetting AllowCommunication => GamerPrivilegeSetting.Blocked;
    }

    /// <summary>
    /// To whom a privilege applies.
    /// </summary>
    public enum GamerPrivilegeSetting
    {
        Blocked,
        FriendsOnly,
        Everyone
    }

    /// <summary>
    /// What a gamer is shown doing.
    /// </summary>
    public class GamerPresence
    {
        /// <summary>
        /// The activity shown.
        /// </summary>
        public GamerPresenceMode PresenceMode { get; set; }

        /// <summary>
        /// The number shown with the activity.
        /// </summary>
        public int PresenceValue { get; set; }
    }

    /// <summary>
    /// Activities a gamer can be shown doing.
    /// </summary>
    public enum GamerPresenceMode
    {
        Level,
        TryingForRecord,
        StartingGame
    }

    /// <summary>
    /// A profile's details.
    /// </summary>
    public class GamerProfile
    {
        /// <summary>
        /// The profile picture; none here.
        /// </summary>
        public Texture2D GamerPicture => null;
    }
}
