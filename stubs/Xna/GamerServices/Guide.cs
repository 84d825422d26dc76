// Stands in for XNA's Microsoft.Xna.Framework.GamerServices.Guide, the phone's system dialogs and store.
// The game is not bought here, so IsTrialMode answers true; nothing in the game changes it, only a test that needs
// the full game sets it. There is no phone UI: the marketplace and sign-in return at once, and a message box is
// never shown, so it completes at once with no button chosen (as if dismissed) and the Guide is never visible.
namespace Microsoft.Xna.Framework.GamerServices
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public static class Guide
    {
        public static bool IsTrialMode { get; set; } = true;

        public static bool IsVisible
        {
            get { return false; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton,
            MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Task<int?> result = Task.FromResult<int?>(null);
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((Task<int?>)result).Result;
        }
    }

    public enum MessageBoxIcon
    {
        None,
        Error
    }
}
