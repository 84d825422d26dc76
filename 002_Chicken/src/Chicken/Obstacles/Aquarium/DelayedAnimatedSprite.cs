/*
 * Wraps an animated sprite so that chosen frames pause for extra time before the animation
 * advances. Time left over past a pause is fed into the next step.
 */
#region

using System;
using System.Collections.Generic;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Microsoft.Xna.Framework;

#endregion

namespace Chicken.Obstacles.Aquarium
{
	class DelayedAnimatedSprite : AnimatedSprite
	{
		Dictionary<int, TimeSpan> _delays;
		TimeSpan _remainingDelay;
		int _frameJustDelayed = -1;

		public DelayedAnimatedSprite(Dictionary<int, TimeSpan> delays)
		{
			_delays = delays;
			_remainingDelay = TimeSpan.FromTicks(-1);
		}

		public override void Update(GameTime time)
		{
			var currentFrame = CurrentAnimation.CurrentFrame;
			// The pause is added once per visit to a frame; reaching a frame without a pause
			// clears _frameJustDelayed, so the next loop pauses again.
			if (_delays.ContainsKey(currentFrame) && _frameJustDelayed != currentFrame)
			{
				_remainingDelay += _delays[currentFrame];
				_frameJustDelayed = currentFrame;
			}

			if (!_delays.ContainsKey(currentFrame))
				_frameJustDelayed = -1;

			if (_remainingDelay.Ticks > 0)
			{
				_remainingDelay -= time.ElapsedGameTime;
				if (_remainingDelay.Ticks < 0)
					base.Update((float)(-_remainingDelay.TotalSeconds));
			}
			else
				base.Update(time);
		}
	}
}
