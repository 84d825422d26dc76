/*
 * Feeds made-up touches through `TouchPanelHelper` into an `InputState`, one frame at a time, and
 * checks the gestures it reports: taps, long presses, drags with per-frame deltas, and flicks with
 * their velocity. Also checks how a `StaticSprite`'s bounds follow its position, origin and scale.
 */
using System;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

namespace Tests
{
    public class InputAndRenderingTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test starts with a fresh
        /// `InputState`.
        /// </summary>
        private readonly InputState _input = new InputState();

        /// <summary>
        /// `seconds` is the total game time, while the elapsed time is always 1/60 s. Touch id 7
        /// stays the same so that the press, moves and release form one touch.
        /// </summary>
        private ChickenGestures Frame(double seconds, TouchLocationState state, float x, float y)
        {
            TouchPanelHelper.Update(new TouchCollection(new[] { new TouchLocation(7, state, new Vector2(x, y)) }));
            _input.Update(new GameTime(TimeSpan.FromSeconds(seconds), TimeSpan.FromSeconds(1 / 60.0)));
            return _input.ChickenGestures;
        }

        [Fact]
        public void TapsDragsAndFlicksComeOutAsTheScreensReadThem()
        {
            // A tap: down and up on the spot; a button clicks on its touch pair
            Frame(0, TouchLocationState.Pressed, 100, 100);
            var gestures = Frame(0.1, TouchLocationState.Released, 104, 101);
            // The tap reports the press point, (100,100), not the release point, (104,101).
            Assert.Equal(new Vector2(100, 100), Assert.Single(gestures.Taps).Position);
            Assert.Single(gestures.AnytimeTaps);
            Assert.Equal(TouchLocationState.Released, Assert.Single(gestures.TouchPairs).End.Touch.State);
            Assert.Empty(gestures.Drags);

            // Held too long for a Tap, it is still an AnytimeTap
            Frame(1, TouchLocationState.Pressed, 100, 100);
            gestures = Frame(3, TouchLocationState.Released, 100, 100);
            Assert.Empty(gestures.Taps);
            Assert.Single(gestures.AnytimeTaps);

            // A slow drag: each frame's move, then its end, and no flick
            Frame(4, TouchLocationState.Pressed, 100, 400);
            var drag = Assert.Single(Frame(4.5, TouchLocationState.Moved, 160, 410).Drags);
            // The delta is the move since the last frame: (160−100, 410−400) = (60,10).
            Assert.Equal(new Vector2(60, 10), drag.Delta);
            Assert.True(drag.IsMostlyHorizontal && !drag.IsEnded);
            drag = Assert.Single(Frame(5, TouchLocationState.Moved, 200, 410).Drags);
            // From 160 to 200 on x with y unchanged gives (40,0).
            Assert.Equal(new Vector2(40, 0), drag.Delta);
            gestures = Frame(5.5, TouchLocationState.Released, 200, 410);
            Assert.True(Assert.Single(gestures.Drags).IsEnded);
            Assert.Empty(gestures.Flicks);
            Assert.Empty(gestures.Taps);

            // A flick: a fast sweep up, lifted
            Frame(6, TouchLocationState.Pressed, 240, 600);
            Frame(6.05, TouchLocationState.Moved, 240, 500);
            var flick = Assert.Single(Frame(6.1, TouchLocationState.Released, 240, 400).Flicks);
            // The last step covers 100 px up in 0.05 s, that is 400−500 over 6.1−6.05 s, giving a
            // velocity of (0,−2000) px/s.
            Assert.Equal(new Vector2(0, -2000), flick.Velocity);
            Assert.True(flick.IsMostlyVertical);
        }

        [Fact]
        public void SpriteBoundsFollowPositionOriginAndScale()
        {
            // A null texture is enough here, because the bounds come from the source rectangle.
            var sprite = new StaticSprite(null, new Rectangle(0, 0, 40, 20));
            sprite.Position = new Vector2(100, 50);
            sprite.Origin = new Vector2(20, 10);
            // The top-left is the position minus the origin, (100−20, 50−10) = (80,40), with the
            // rectangle's size of 40×20.
            Assert.Equal(new Rectangle(80, 40, 40, 20), sprite.GetBounds());

            sprite.Scale = new Vector2(2);
            sprite.Position = new Vector2(0, 0);
            // Scale multiplies the origin and the size: 0−20·2 = −40 and 0−10·2 = −20, for a size
            // of 80×40.
            Assert.Equal(new Rectangle(-40, -20, 80, 40), sprite.GetBounds());
        }
    }
}
