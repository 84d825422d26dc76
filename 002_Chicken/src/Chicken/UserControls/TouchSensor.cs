/*
 * Each frame, this sensor narrows the shared touch state and recognized gestures down to what
 * lands inside its screen rectangle and is not claimed by any sensor in its exclusion list.
 * HandleInput gathers the raw touches, then the touch pairs, then the taps, drags and flicks of
 * the followed types, and raises Tapped once per kept tap. HandleInput sets a flag that Update
 * reads and then resets. If HandleInput did not run since the previous Update, Update clears every
 * list and both touching flags, so data from an earlier frame does not linger.
 */
using System;
using System.Collections.Generic;
using Chicken.Extensions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using System.Linq;

namespace Chicken.UserControls
{
    public class TouchSensor : ControlBase
    {
        /// <summary>
        /// Represents a delegate definition for any type of event that has, as the first parameter 
        /// the control raising the event, and as the second parameter, the event arguments holding the gesture
        /// </summary>
        public delegate void ScreenFingeredHandler<T>(TouchSensor sender, TouchEventArgs<T> args) where T : IGesture;
        /// <summary>
        /// Union of all four gesture flags, for passing as the gestures argument to follow every
        /// kind.
        /// </summary>
        public static ChickenGestureType AllGestures = ChickenGestureType.DoubleFlickPossible | ChickenGestureType.Drag | ChickenGestureType.Flick | ChickenGestureType.Tap;

        private List<FlickGesture> _flicks = new List<FlickGesture>();
        private List<DragGesture> _drags = new List<DragGesture>();
        private List<TapGesture> _taps = new List<TapGesture>();
        /// <summary>
        /// One args object is reused for every Tapped call, so a handler that keeps it will see its
        /// Gesture change to later taps.
        /// </summary>
        private TouchEventArgs<TapGesture> _tapArgs = new TouchEventArgs<TapGesture>();

        private List<TouchLocation> _touches = new List<TouchLocation>();
        private List<TouchPair> _touchPairs = new List<TouchPair>();

        private Vector2 _size;

        public List<FlickGesture> Flicks
        {
            get { return _flicks; }
        }

        public List<DragGesture> Drags
        {
            get { return _drags; }
        }

        public List<TapGesture> Taps
        {
            get { return _taps; }
        }

        public event ScreenFingeredHandler<TapGesture> Tapped;

        public override Vector2 Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public Rectangle? Viewport { get; set; }

        public Camera Camera
        {
            get { return _camera; }
            set { _camera = value; }
        }

        public Vector2 Origin { get; set; }

        public List<TouchSensor> ExcludeSensors { get; set; }

        public List<TouchLocation> Touches
        {
            get { return _touches; }
        }

        public List<TouchPair> TouchPairs
        {
            get { return _touchPairs; }
        }

        /// <summary>
        /// The gesture params are ORed into GesturesToFollow, so passing none leaves it None. Raw
        /// touches and touch pairs are still gathered then, but no gesture list is filled. The
        /// exclusion sensors are copied into a new list owned by this sensor.
        /// </summary>
        public TouchSensor(Vector2 size, Camera cam, Vector2 origin, IEnumerable<TouchSensor> excludeSensors, params ChickenGestureType[] gestures)
        {
            ExcludeSensors = new List<TouchSensor>();
            ExcludeSensors.AddRange(excludeSensors);

            _camera = cam;

            _size = size;
            Origin = origin;

            ChickenGestureType types = ChickenGestureType.None;

            foreach (var singleGt in gestures)
                types |= singleGt;

            GesturesToFollow = types;
        }

        public TouchSensor(Vector2 size, Camera cam, Vector2 origin, params ChickenGestureType[] gestures)
            : this(size, cam, origin, Enumerable.Empty<TouchSensor>(), gestures)
        {
        }

        public TouchSensor(Vector2 size, Camera cam, params ChickenGestureType[] gestures)
            : this(size, cam, Vector2.Zero, Enumerable.Empty<TouchSensor>(), gestures)
        {
        }

        /// <summary>
        /// The shorter overloads default the origin to zero and the exclusion list to empty.
        /// </summary>
        public TouchSensor(Vector2 size, params ChickenGestureType[] gestures)
            : this(size, Camera.NoCamera, Vector2.Zero, Enumerable.Empty<TouchSensor>(), gestures)
        {
        }

        bool _handleInputWasCalledThisFrame = false;

        public override void Update(GameTime time)
        {
            base.Update(time);

            // No input arrived since the last Update, so everything is reset rather than reporting
            // the previous frame's touches again.
            if (!_handleInputWasCalledThisFrame)
            {
                Touching = false;
                TouchingLastFrame = false;

                ClearGestureLists();

                _touches.Clear();
                _touchPairs.Clear();
            }

            _handleInputWasCalledThisFrame = false;
        }

        public bool Touching;

        public bool TouchingLastFrame;

        public ChickenGestureType GesturesToFollow;


        private Camera _camera;

        public override void HandleInput(InputState input)
        {
            // Reuses the camera stored by the last call or by the constructor.
            HandleInput(input, _camera);
        }



        public override void HandleInput(InputState input, Camera camera)
        {
            base.HandleInput(input);

            // Stored so that later IsScreenPointContained calls use this camera, including calls
            // other sensors make when checking their exclusions.
            _camera = camera;

            GatherTouches(input);

            GatherTouchPairs(input);


            // Gathering only appends, so the lists must be emptied first or gestures would
            // accumulate across frames.
            ClearGestureLists();

            GatherValidGestures(input);

            TriggerGestureEvents();

            _handleInputWasCalledThisFrame = true;
        }

        private void GatherTouchPairs(InputState input)
        {
            _touchPairs.Clear();

            foreach (var pair in input.ChickenGestures.TouchPairs)
            {
                var startPosition = pair.Start.Touch.Position;
                var endPosition = pair.End.Touch.Position;
                // A pair is kept only when both its start and its end are inside this sensor and
                // outside every excluded sensor.
                if (IsScreenPointContained(startPosition) && !ExcludeScreenPosition(startPosition))
                    if (IsScreenPointContained(endPosition) && !ExcludeScreenPosition(endPosition))
                        _touchPairs.Add(pair);
            }
        }

        private void GatherValidGestures(InputState input)
        {
            GatherValidGestures(_taps, input.ChickenGestures.Taps, ChickenGestureType.Tap);
            GatherValidGestures(_drags, input.ChickenGestures.Drags, ChickenGestureType.Drag);
            GatherValidGestures(_flicks, input.ChickenGestures.Flicks, ChickenGestureType.Flick);
        }

        private void TriggerGestureEvents()
        {
            TriggerEvent(Tapped, _tapArgs, _taps);
        }

        private void ClearGestureLists()
        {
            _flicks.Clear();
            _drags.Clear();
            _taps.Clear();
        }

        private void GatherTouches(InputState input)
        {
            // Check if WE are being touched
            var state = false;
            _touches.Clear();

            foreach (var touch in input.CurrentTouchState)
            {
                if (touch.State != TouchLocationState.Invalid)
                {
                    if (IsScreenPointContained(touch.Position) && !ExcludeScreenPosition(touch.Position))
                    {
                        state = true;
                        _touches.Add(touch);
                    }
                }
            }

            // The previous value is shifted before it is overwritten, so callers can detect a
            // touch starting (true now, false last frame) or ending.
            TouchingLastFrame = Touching;
            Touching = state;
        }

        private void GatherValidGestures<T>(List<T> destinationList, List<T> allGestures, ChickenGestureType gestureType) where T : IGesture
        {
            // A type that is not followed is skipped, and its list stays empty because it was
            // cleared beforehand.
            if ((GesturesToFollow & gestureType) == ChickenGestureType.None)
                return;

            for (int i = 0; i < allGestures.Count; i++)
            {
                var gesture = allGestures[i];

                // Gestures are excluded more narrowly than raw touches. An excluded sensor blocks
                // a gesture only if that sensor also follows the gesture's type. For example, an
                // overlapping sensor that follows only Drag does not block a tap here.
                if (IsScreenPointContained(gesture.Position) && !ExcludeGesture(gesture))
                {
                    destinationList.Add(gesture);
                }
            }
        }

        private bool ExcludeGesture(IGesture gesture)
        {
            foreach (var sensor in ExcludeSensors)
            {
                if ((sensor.GesturesToFollow & gesture.Type) != ChickenGestureType.None)
                {
                    if (sensor.IsScreenPointContained(gesture.Position))
                        return true;
                }
            }

            return false;
        }

        private bool ExcludeScreenPosition(Vector2 position)
        {
            foreach (var sensor in ExcludeSensors)
            {
                if (sensor.IsScreenPointContained(position))
                    return true;
            }

            return false;
        }

        public bool IsScreenPointContained(Vector2 position)
        {
            var contained = IsPositionInViewport(position);

            // The camera position is shifted by the viewport's corner. For example, a camera at
            // (100,0) with a viewport at (20,10) gives (80,-10). A Position of (50,50) with a zero
            // Origin then gives (-30,60), which is checked against _size together with the screen
            // point.
            var ourCameraPosition = _camera.Position.ToVector2() - ViewportOffset();

            return contained && ControlHelpers.IsContained(Position - Origin - ourCameraPosition, _size, position);
        }

        private Vector2 ViewportOffset()
        {
            return Viewport == null ? Vector2.Zero : new Vector2(Viewport.Value.X, Viewport.Value.Y);
        }

        private bool IsPositionInViewport(Vector2 position)
        {
            // With no viewport every point passes. Otherwise the point is truncated to whole
            // pixels before the containment test.
            return Viewport == null ? true : Viewport.Value.Contains((int)position.X, (int)position.Y);
        }

        private void TriggerEvent<T>(ScreenFingeredHandler<T> eventToTrigger, TouchEventArgs<T> args, List<T> gestureList) where T : IGesture
        {
            // With no subscribers, the taps stay in Taps but no loop runs.
            if (eventToTrigger != null)
            {
                foreach (var gesture in gestureList)
                {
                    args.Gesture = gesture;
                    eventToTrigger(this, args);
                }
            }
        }

        public override void Draw(GameTime time)
        {
            base.Draw(time);
        }
    }
}
