/*
 * Camera that trails a followed body through a spring. Each Update finds the block module
 * containing an anchor 350 units below the camera. It aims the spring at the average of the two
 * values DistanceBetweenBlocks returns, less 240, and vertically near the body. It then steps the
 * spring, clamps the result to a band above the body and applies it. A shaker offset is added
 * while shaking. FollowBody must be set before Update, which reads its position.
 */
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Chicken;
using Microsoft.Xna.Framework;
using Chicken.Screens;
using Microsoft.Xna.Framework.Graphics;
using Chicken.Extensions;
using Chicken.Environment;

namespace Chicken.TheCamera
{
	/// <summary>
	/// Camera that will be controlled only by the ground
	/// </summary>
	public class ElasticCamera : Camera
	{
		private const float CLAMPMIN = 150f;
		private const float CLAMPMAX = 400f;
		private const float TREISUTECINZECI = 350f;

		private IHavePosition _followBody;
		private Spring _spring;

		private Shaker _shaker;
		private GameComponents _components = GameComponents.Instance;


		public override Microsoft.Xna.Framework.Vector3 Position
		{
			get
			{
				return base.Position;
			}
			set
			{
				// Setting the camera also places the spring and its target at the new point, so
				// clamped positions and shake offsets written here become the spring's next start.
				base.Position = value;

				_spring.Position = value.ToVector2();
				_spring.TargetPosition = value.ToVector2();
			}
		}

		public IHavePosition FollowBody
		{
			get { return _followBody; }
			set { _followBody = value;
				// The body's world position is converted to visual units and shifted 240 to the
				// left.
				Position = (value.Position.WorldToVisual() - new Vector2(240, 0f))
					.ToVector3();
			}
		}

		public Spring Spring
		{
			get { return _spring; }
			set { _spring = value; }
		}

		public ElasticCamera()
		{
			_shaker = new Shaker();
			_spring = new Spring();
			_spring.Position = Position.ToVector2();
		}

		

		public void Update(GameTime gameTime)
		{
			Vector3 cameraPos = Position;

			Vector2 visualBodyPos = FollowBody.Position.WorldToVisual();

			
			float anchor = cameraPos.Y + TREISUTECINZECI;

			EnvironmentLevel level = _components.GameplayScreen.EnvironmentLevel;
			BlockModule currentModule = null;
			foreach (var lC in level.LevelChunks)
				foreach (var module in lC.Modules)
				{
					// Modules match on the half-open range [ModuleStart, ModuleEnd); with no
					// match, the spring is not stepped that frame.
					if(anchor >= module.ModuleStart && anchor < module.ModuleEnd)
					{
						currentModule = module;
						break;
					}
				}

			if (currentModule != null)
			{
				// Leads the target by the body's vertical velocity; a velocity Y of 4 moves it 100
				// further.
				float deltaVariation = _components.GameplayScreen.TestSubject.Snowman.Body.GetLinearVelocity().Y * 25;

				float lHeight, rHeight;
				EnvironmentLevel.DistanceBetweenBlocks(anchor, currentModule.LeftBlocks, currentModule.RightBlocks, out lHeight, out rHeight);
				float avgh = ((lHeight + rHeight) / 2f);
				Spring.TargetPosition = new Vector2(avgh - 240f, 
							(visualBodyPos.Y - TREISUTECINZECI + deltaVariation));
				

				Spring.Update(gameTime);

				Vector2 newPos = Spring.Position;
				// Keeps the camera between 400 and 150 above the body; a body at Y 1000 allows 600
				// to 850.
				newPos.Y = MathHelper.Clamp(newPos.Y, visualBodyPos.Y - CLAMPMAX, visualBodyPos.Y - CLAMPMIN);

				
				    // The camera moves only while beyond StartPosition's Y.
				    if(newPos.Y > _components.GameplayScreen.StartPosition.Y)
				    Position = newPos.ToVector3();
			}

			if (_shaker.Shaking)
			{
				_shaker.Update(gameTime);
				Position = Position + new Vector3(_shaker.ShakeOffset.X, _shaker.ShakeOffset.Y, 0);
			}
		}

		public void Shake(float magnitude, float duration)
		{
			_shaker.Shake(magnitude, duration);
		}
	}

}
