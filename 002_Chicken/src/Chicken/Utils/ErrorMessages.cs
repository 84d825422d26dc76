/*
 * Routes error notices to MessageBoxScreen.Show, passing the message string, the fixed
 * "SadChicken" and "BtnOkay" arguments, the upper-cased localized OK label and the optional
 * accepted callback.
 */
using System;
using Chicken.Screens;

namespace Chicken.Utils
{
    static class ErrorMessages
    {
        public static void ShowCCFServerConnectionErrorMsg(Action accepted = null)
        {
            ShowErrorMessage(Strings.CCFServerError, accepted);
        }

        public static void ShowXboxLIVEErrorMsg(Action accepted = null)
        {
            ShowErrorMessage(Strings.CCFServerError, accepted);
        }

        private static void ShowErrorMessage(string msgKey, Action accepted = null)
        {
            MessageBoxScreen.Show("", msgKey, "SadChicken", null, "BtnOkay", null,
                Strings.Ok.ToUpper(), accepted, null);
        }
    }
}
