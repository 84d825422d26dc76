/*
 * Turns each frame's touches into gestures, one finger at a time. Across frames it remembers where
 * each finger went down and which fingers have started dragging. Update must run once a frame with
 * the previous and the current touch collections. It clears and refills the five public lists, so
 * they only ever hold this frame's gestures. A finger's state is dropped on the frame it is
 * released, and a touch whose press was never seen produces nothing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace Jalnonor.Games.Common.Input
{
    /// <summary>
    /// The gestures read off the touch panel this frame: every finger as a TouchPair, and the taps, drags and flicks they make.
    /// A finger that moves farther than TapMaxDistance from where it went down drags; lifted from a drag fast enough, it flicks;
    /// lifted without dragging, it taps (a Tap only if it was down no longer than TapMaxDuration, an AnytimeTap always).
    /// </summary>
    public class ChickenGestures
    {
        public const float TapMaxDistance = 15;
        public const float FlickMinVelocity = 500;
        public static readonly TimeSpan TapMaxDuration = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Keyed by touch id, this holds the first touch of each finger until the finger lifts.
        /// </summary>
        private Dictionary<int, TimestampedTouch> _pressed = new Dictionary<int, TimestampedTouch>();
        /// <summary>
        /// Holds the ids that have moved past TapMaxDistance. A finger stays a drag until it is
        /// released, even if it comes back near its start.
        /// </summary>
        private HashSet<int> _dragging = new HashSet<int>();
        /// <summary>
        /// Game time of the previous Update, used as the length of a drag's frame.
        /// </summary>
        private TimeSpan _lastFrameTime;

        public List<TouchPair> TouchPairs { get; private set; }
        public List<TapGesture> Taps { get; private set; }
        public List<TapGesture> AnytimeTaps { get; private set; }
        public List<DragGesture> Drags { get; private set; }
        public List<FlickGesture> Flicks { get; private set; }

        public ChickenGestures()
        {
            TouchPairs = new List<TouchPair>();
            Taps = new List<TapGesture>();
            AnytimeTaps = new List<TapGesture>();
            Drags = new List<DragGesture>();
            Flicks = new List<FlickGesture>();
        }

        public void Update(GameTime time, TouchCollection lastFrameTouches, TouchCollection thisFrameTouches)
        {
            TouchPairs.Clear();
            Taps.Clear();
            AnytimeTaps.Clear();
            Drags.Clear();
            Flicks.Clear();

            var now = time.TotalGameTime;
            foreach (var touch in thisFrameTouches)
            {
                var end = new TimestampedTouch(touch, now);
                if (touch.State == TouchLocationState.Pressed)
                {
                    // A new press replaces any state left over for a reused id.
                    _pressed[touch.Id] = end;
                    _dragging.Remove(touch.Id);
                }

                TimestampedTouch start;
                if (!_pressed.TryGetValue(touch.Id, out start))
                {
                    // A finger already down before its press was seen, for example before the
                    // first Update, is skipped.
                    continue;
                }

                TouchPairs.Add(new TouchPair(start, end));

                bool released = touch.State == TouchLocationState.Released;
                if (!_dragging.Contains(touch.Id) && Vector2.Distance(start.Touch.Position, touch.Position) > TapMaxDistance)
                {
                    _dragging.Add(touch.Id);
                }

                if (_dragging.Contains(touch.Id))
                {
                    TouchLocation last;
                    // Without a touch with this id in the previous frame, the start position is
                    // used, so that frame's delta covers the whole way from the press.
                    var lastPosition = lastFrameTouches.FindById(touch.Id, out last) ? last.Position : start.Touch.Position;
                    // The velocity is the frame's move divided by the frame's time. For example,
                    // 10 pixels in 1/60 s gives 600 pixels per second.
                    Drags.Add(new DragGesture(start, end, touch.Position - lastPosition, (float)(now - _lastFrameTime).TotalSeconds, released));

                    var flick = new FlickGesture(start, end);
                    // The flick measures the whole sweep from press to lift. 300 pixels in 0.5 s
                    // gives 600, which is at least 500, so it flicks; the same sweep over 1 s
                    // gives 300 and does not.
                    if (released && flick.Velocity.Length() >= FlickMinVelocity)
                    {
                        Flicks.Add(flick);
                    }
                }
                else if (released)
                {
                    AnytimeTaps.Add(new TapGesture(ChickenGestureType.AnytimeTap, start.Touch.Position));
                    // An AnytimeTap is made however long the finger was held; a Tap only if it was
                    // held for at most one second.
                    if (now - start.Time <= TapMaxDuration)
                    {
                        Taps.Add(new TapGesture(ChickenGestureType.Tap, start.Touch.Position));
                    }
                }

                if (released)
                {
                    // State is removed only after this frame's gestures are recorded, so the
                    // release still produces its tap, drag or flick.
                    _pressed.Remove(touch.Id);
                    _dragging.Remove(touch.Id);
                }
            }

            _lastFrameTime = now;
        }
    }
}
