// Stand-in for the XNA Framework 3.1: the Guide and gamer services.
// The Guide is never visible, the game is in trial mode unless a test sets Guide.IsTrialMode,
// nobody is signed in, the storage device selector completes at once, and sign-in and
// marketplace requests are printed as one line each.
using System;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        private static bool isTrialMode = true;

        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>True (not paid for); only the tests may set it otherwise.</summary>
        public static bool IsTrialMode
        {
            get { return isTrialMode; }
            internal set { isTrialMode = value; }
        }

        /// <summary>Completes at once; the callback, if any, is called before this returns.</summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            CompletedResult result = new CompletedResult(state);
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            if (!(result is CompletedResult))
            {
                throw new ArgumentException("The result did not come from BeginShowStorageDeviceSelector.", "result");
            }
            return new StorageDevice();
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Console.WriteLine("Guide: sign-in asked for " + paneCount + " pane(s)" + (onlineOnly ? ", online only" : ""));
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Guide: marketplace asked for player " + player);
        }

        private sealed class CompletedResult : IAsyncResult
        {
            private ManualResetEvent waitHandle;

            public CompletedResult(object state)
            {
                AsyncState = state;
            }

            public object AsyncState { get; private set; }

            public WaitHandle AsyncWaitHandle
            {
                get
                {
                    if (waitHandle == null)
                    {
                        waitHandle = new ManualResetEvent(true);
                    }
                    return waitHandle;
                }
            }

            public bool CompletedSynchronously
            {
                get { return true; }
            }

            public bool IsCompleted
            {
                get { return true; }
            }
        }
    }

    public class GamerPrivileges
    {
        internal GamerPrivileges()
        {
        }

        public bool AllowPurchaseContent { get; internal set; }
    }

    public abstract class Gamer
    {
        private static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer()
        {
            Privileges = new GamerPrivileges();
        }

        public GamerPrivileges Privileges { get; private set; }
    }

    /// <summary>Nobody is signed in: every player gives null.</summary>
    public class SignedInGamerCollection
    {
        internal SignedInGamerCollection()
        {
        }

        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}
