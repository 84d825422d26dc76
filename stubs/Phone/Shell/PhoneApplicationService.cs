// Stands in for the phone's Microsoft.Phone.Shell.PhoneApplicationService: the application's lifecycle.
// Here the game is launched fresh and never tombstoned. Attach, called once by the program's start, hands it the
// running game: Closing is raised when the game exits (as the phone does when the player backs out of it), and the
// UI thread's dispatcher is pumped by the game's updates. The game's window losing the focus is the player switching
// to another application (Deactivated), and its getting the focus back the return to the process kept alive
// meanwhile (Activated, the instance preserved); the first focus at the start is no return. Idle detection (keeping
// the screen lit) is only remembered. As an installed phone application has it, the application's isolated store
// holds the folder where the Start screen's tile images go.
namespace Microsoft.Phone.Shell
{
    using System;
    using System.IO.IsolatedStorage;
    using System.Windows;
    using Microsoft.Xna.Framework;

    public class PhoneApplicationService
    {
        public static PhoneApplicationService Current { get; } = new PhoneApplicationService();

        private PhoneApplicationService()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                store.CreateDirectory("Shared/ShellContent");
            }
        }

        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        public event EventHandler<ClosingEventArgs> Closing;

        public StartupMode StartupMode
        {
            // Always Launch; the phone's service also reports Activate after a return from
            // tombstoning.
            get { return StartupMode.Launch; }
        }

        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public void Attach(Game game)
        {
            Deployment.Current.Dispatcher.Attach(game);
            game.Exiting += (sender, e) =>
            {
                if (Closing != null)
                {
                    Closing(this, new ClosingEventArgs());
                }
            };

            bool switchedAway = false;
            game.Deactivated += (sender, e) =>
            {
                switchedAway = true;
                if (Deactivated != null)
                {
                    Deactivated(this, new DeactivatedEventArgs());
                }
            };
            game.Activated += (sender, e) =>
            {
                if (switchedAway && Activated != null)
                {
                    // Always true here, unlike the phone, where a tombstoned application gets
                    // false.
                    Activated(this, new ActivatedEventArgs { IsApplicationInstancePreserved = true });
                }
                switchedAway = false;
            };
        }
    }

    public enum StartupMode
    {
        Launch
    }

    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
    }

    public class ActivatedEventArgs : EventArgs
    {
        public bool IsApplicationInstancePreserved { get; set; }
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }
}
