/*
 * Owns the ghosts shown for the current level chunk and the tracker that records the player's
 * current attempt. Each Update lets the tracker record first, then gives every ghost the ticks
 * elapsed since ReferenceTime on the gameplay screen's simulated play clock. A restart from the
 * last checkpoint turns the recorded attempt into a new ghost and keeps at most two older ghosts.
 * Entering a new chunk discards all ghosts. Ghost names, the reference time and the tracker state
 * are saved on deactivation and read back in LoadContent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Chicken.Environment;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;

using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;

using Microsoft.Xna.Framework;

namespace Chicken.GhostMode
{
    public class GhostBox
    {
        private List<Ghost> _ghosts;
        private GhostModeTracker _tracker;

        public GhostModeTracker Tracker
        {
            get { return _tracker; }
        }

        public TimeSpan ReferenceTime
        {
            get { return _tracker.ReferenceTime; }
            set { _tracker.ReferenceTime = value; }
        }

        public Vector2 LastCheckpointPosition
        {
            get { return _tracker.LastCheckpointPosition; }
            set { _tracker.LastCheckpointPosition = value; }
        }

        internal void LoadContent()
        {
            _tracker = new GhostModeTracker();
            _tracker.LoadContent();
            // Stored ghost names mean the game is resuming, so each ghost is rebuilt from its own
            // stored model.
            if (this.HasTombstonedData("GhostNames"))
            {
                _ghosts = LoadGhosts();
                // Restores the reference time saved by OnDeactivated, replacing the one the
                // tracker loaded.
                ReferenceTime = new TimeSpan(this.GetTombstoned<long>("ReferenceTime"));
            }
            else
            {
                _ghosts = new List<Ghost>();
            }
            // Set to zero whether or not data was restored.
            LastCheckpointPosition = Vector2.Zero;
        }

        private List<Ghost> LoadGhosts()
        {
            var ghostNames = this.GetTombstoned<string[]>("GhostNames");
            var ghosts = new List<Ghost>(ghostNames.Length);
            foreach (var name in ghostNames)
            {
                var ghost = new Ghost(name);
                ghost.OnActivated();
                ghosts.Add(ghost);
            }

            return ghosts;
        }

        public void Update(GameTime time)
        {
            _tracker.Update(time);
            
            var screen = GameComponents.Instance.GameplayScreen;
            foreach (var ghost in _ghosts)
                ghost.Update(time, (screen.PlayTimeSimulated - ReferenceTime).Ticks);
        }

        public void Draw(GameTime time)
        {
            for (int i = 0; i < _ghosts.Count; ++i)
                _ghosts[i].Draw(time, LastCheckpointPosition);
        }

        public void Reset()
        {
            _tracker.Reset();
            _ghosts.Clear();
        }

        public bool Tracking
        {
            get { return _tracker.Tracking; }
            set { _tracker.Tracking = value; }
        }

        /// <summary>
        /// With isTombstoned set, the existing ghosts are only rewound and the tracker starts a
        /// fresh recording with a full snapshot.
        /// </summary>
        public void RestartedFromLastCheckpoint(TimeSpan playTime, bool isTombstoned)
        {
            ReferenceTime = playTime;
            if (isTombstoned)
            {
                foreach (var ghost in _ghosts)
                    ghost.Reset();
                _tracker.Reset();
                _tracker.SnapshotAll();
            }
            else
            {
                // Sorts ascending by MaxDepth, so the two ghosts with the smallest last Y are
                // kept. Example: depths 5, 9 and 2 sort to 2, 5, 9, and the ghost at 9 is dropped.
                _ghosts.Sort(new GhostComparer());
                if (_ghosts.Count > 2)
                    _ghosts.RemoveRange(2, _ghosts.Count - 2);
                for (int i = 0; i < _ghosts.Count; i++)
                {
                    _ghosts[i].Reset();
                    // Renumbering gives the kept ghosts the names Ghost0 and Ghost1, so the new
                    // ghost can take the next number. These names are the keys the ghosts are
                    // stored under.
                    _ghosts[i].Name = "Ghost" + i;
                }
                var ghostName = "Ghost" + _ghosts.Count;
                // Comes before ChickenDied because it reads the tracked recording, which
                // ChickenDied then replaces or clears.
                _ghosts.Add(GhostFromLastRun(ghostName));
                _tracker.ChickenDied();
            }
        }

        private class GhostComparer : IComparer<Ghost>
        {
            public int Compare(Ghost x, Ghost y)
            {
                return x.MaxDepth.CompareTo(y.MaxDepth);
            }
        }

        public void EnteredNewChunk(LevelChunk oldChunk, LevelChunk newChunk, TimeSpan referenceTime,
            Vector2 topLeft)
        {
            ReferenceTime = referenceTime;
            LastCheckpointPosition = topLeft;
            _tracker.EnteredNewChunk(oldChunk, newChunk);
            // Ghosts replay runs of a single chunk, so they are dropped when the player moves on.
            _ghosts.Clear();
        }

        /// <summary>
        /// Creates a new ghost from the last recorded run
        /// </summary>
        private Ghost GhostFromLastRun(string name)
        {
            // Converts the tracker's mutable recording into the GhostState that a ghost replays.
            GhostState ghostState = _tracker.CurrentGhostState.GhostState.ToGhostState();

            var screen = GameComponents.Instance.GameplayScreen;
            Ghost ghost = new Ghost(ghostState, screen.TestSubject.ChickenGraphics.Clone(name), name);

            return ghost;
        }

        public int Count
        {
            get { return _ghosts.Count; }
        }
        
        public void OnDeactivated()
        {
            _tracker.OnDeactivated();
            UnloadGhosts();
            // Stored as ticks; LoadContent turns them back into a TimeSpan.
            this.StoreGameplayData("ReferenceTime", ReferenceTime.Ticks);
        }

        private void UnloadGhosts()
        {
            var names = new List<string>();
            foreach (var ghost in _ghosts)
            {
                ghost.OnDeactivated();
                names.Add(ghost.Name);
            }
            // Written after each ghost has stored its own model, so LoadGhosts can look up each
            // name.
            this.StoreGameplayData("GhostNames", names.ToArray());
        }
    }
}
