// Stands in for Silverlight's System.Windows.Application and Deployment, as a phone game sees them: the
// application's UnhandledException event (never raised here: an unhandled exception ends the program, as it
// would end the phone's) and the dispatcher of the UI thread, which here is the game's thread.
namespace System.Windows
{
    using System.Windows.Threading;

    public class Application
    {
        public static Application Current { get; } = new Application();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; set; }
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new Deployment();

        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }
}
