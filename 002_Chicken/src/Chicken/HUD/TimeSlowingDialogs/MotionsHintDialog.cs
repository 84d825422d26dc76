/*
 * A dialog that plays a motion clip over the dimming overlay. The constructor loads the configured
 * clip from the content manager's Motions folder, adds it to a new AnimationsRenderer's library
 * and wraps it in a loopable ClipRenderer tied to the sprite sheet. It then applies any layer
 * overrides and makes the clip active. SetAlpha only records the alpha. Update passes it to the
 * renderer with the elapsed seconds. base.Update runs first and may call SetAlpha, so the clip
 * gets the alpha set in the same frame.
 */
using Chicken.Motions;
using Chicken.Textures;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;

namespace Chicken.HUD.TimeSlowingDialogs
{
	public class MotionsHintDialog : TimeSlowingDialog
	{
		private readonly AnimationsRenderer _animationsRenderer;
		private float _alpha;
		private readonly GameComponents _components = GameComponents.Instance;

		public MotionsHintDialog(MotionsHintDialogConfig config, ISpriteSheet spriteSheet)
		{
			_animationsRenderer = CreateClips(config, spriteSheet);
		}

		private AnimationsRenderer CreateClips(MotionsHintDialogConfig config, ISpriteSheet sheet)
		{
			var animationsRenderer = new AnimationsRenderer(); 

			//Loads the clip from the Motion folder in the Content
			ClipDescription clipDescription = config.ClipDescription;

			// For example, the description "TutorialHints\\Tutorial1Tap" loads
			// "Motions\\TutorialHints\\Tutorial1Tap".
			var clip = _components.CurrentContentManager.Load<AnimationClip>("Motions\\" + clipDescription.ClipName);
			animationsRenderer.AddToClipLibrary(clipDescription.ClipName, clip);

			//creates a clip renderer for current clip.
			var clipRenderer = new ClipRenderer(clip);
			clipRenderer.Loopable = true;
			clipRenderer.LoadContent(sheet, clipDescription.ClipName);

			// Layer overrides are optional; a null list skips replacement.
			if (clipDescription.LayerConfigs != null)
			{
				//replaces all the values that you want replaced
				foreach (var layerUpdate in clipDescription.LayerConfigs)
				{
					clipRenderer.ReplaceLayerValue(layerUpdate);
				}
			}

			//sets the clipRenderer to be drawn and updated
			animationsRenderer.AddActiveClip(clipRenderer);

			return animationsRenderer;
		}

		protected override void SetAlpha(float val)
		{
			base.SetAlpha(val);
			_alpha = val;
		}

		public override void Update(GameTime time)
		{
			base.Update(time);
			_animationsRenderer.Update((float)time.ElapsedGameTime.TotalSeconds, _alpha);
		}

		public override void Draw(GameTime time)
		{
			base.Draw(time);
			_animationsRenderer.Draw();
		}
	}
}
