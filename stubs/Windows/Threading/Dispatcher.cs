// Stands in for Silverlight's System.Windows.Threading.Dispatcher and DispatcherTimer: work and timer ticks handed
// to the UI thread. Here the UI thread is the game's: once Attach has given it the running game (the program's start
// does, through PhoneApplicationService.Attach), every game update runs Pump, which runs the queued work in order
// and ticks the timers that are due. A test without a game calls Pump itself.
namespace System.Windows.Threading
{
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Microsoft.Xna.Framework;

    public class Dispatcher
    {
        private readonly ConcurrentQueue<Action> _work = new ConcurrentQueue<Action>();

        private readonly List<DispatcherTimer> _timers = new List<DispatcherTimer>();

        public void BeginInvoke(Action action)
        {
            _work.Enqueue(action);
        }

        public void Attach(Game game)
        {
            game.Components.Add(new Pumper(game, this));
        }

        public void Pump()
        {
            Action action;
            while (_work.TryDequeue(out action))
            {
                action();
            }

            DispatcherTimer[] timers;
            lock (_timers)
            {
                timers = _timers.ToArray();
            }
            foreach (DispatcherTimer timer in timers)
            {
                timer.TickIfDue();
            }
        }

        internal void SetTimerRunning(DispatcherTimer timer, bool running)
        {
            lock (_timers)
            {
                _timers.Remove(timer);
                if (running)
                {
                    _timers.Add(timer);
                }
            }
        }

        private class Pumper : GameComponent
        {
            private readonly Dispatcher _dispatcher;

            public Pumper(Game game, Dispatcher dispatcher) : base(game)
            {
                _dispatcher = dispatcher;
            }

            public override void Update(GameTime gameTime)
            {
                _dispatcher.Pump();
            }
        }
    }

    public class DispatcherTimer
    {
        private readonly Dispatcher _dispatcher = Deployment.Current.Dispatcher;

        private readonly Stopwatch _sinceTick = new Stopwatch();

        public event EventHandler Tick;

        public TimeSpan Interval { get; set; }

        public bool IsEnabled
        {
            get { return _sinceTick.IsRunning; }
        }

        public void Start()
        {
            _sinceTick.Restart();
            _dispatcher.SetTimerRunning(this, true);
        }

        public void Stop()
        {
            _sinceTick.Reset();
            _dispatcher.SetTimerRunning(this, false);
        }

        internal void TickIfDue()
        {
            if (IsEnabled && _sinceTick.Elapsed >= Interval)
            {
                _sinceTick.Restart();
                if (Tick != null)
                {
                    Tick(this, EventArgs.Empty);
                }
            }
        }
    }
}
