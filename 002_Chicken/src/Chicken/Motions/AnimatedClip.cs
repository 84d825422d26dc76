/*
 * A render element that plays one looping sprite-sheet animation through a ClipRenderer and raises
 * PeakReached when playback passes a chosen time. LoadContent must run first because it creates
 * the ClipRenderer that Update, Draw, GetBounds and the Color setter all use. Each Draw copies the
 * element's scale, rotation, alpha, position and origin into the renderer's transform.
 */
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;

namespace Chicken.Motions
{
    public class AnimatedClip : RenderElement2D
    {
        public delegate void PeakEventHandler();
        public event PeakEventHandler PeakReached;

        public ClipRenderer ClipRenderer;
        private float _time;

        public void LoadContent(ISpriteSheet sheet, AnimationClip animationClip, string aTextureName, float time = 0f)
        {
            ClipRenderer = new ClipRenderer(animationClip);
            ClipRenderer.Loopable = true;
            ClipRenderer.LoadContent(sheet, aTextureName);
            // _time is the moment within the clip, on ClipRenderer.Timer's scale, at which
            // PeakReached is raised.
            this._time = time;
            // Color is set only after ClipRenderer exists, because the overridden setter forwards
            // the value to it.
            Color = Color.White;
            Rotation = 0;
            Scale = Vector2.One;
            SourceRect = null;
            Origin = Vector2.Zero;
        }

        public void ResetTimer()
        {
            // Both timers are cleared so the clip restarts from its first frame.
            ClipRenderer.Timer = 0;
            ClipRenderer.realTimer = 0;
        }
        public override void Update(float elapsedSeconds)
        {
            base.Update(elapsedSeconds);
            var aux = ClipRenderer.Timer;
            ClipRenderer.Update(elapsedSeconds);
            // Fires only in the update where Timer moves from below _time to above it. Example:
            // _time 0.5, previous 0.45, new 0.52 raises the event once.
            if (ClipRenderer.Timer > _time && aux < _time)
                if (PeakReached != null)
                    PeakReached();
        }

        public override void Draw(GameTime time)
        {
            var currTransform = Transform2D.Identity;
            currTransform.Scale = Scale;
            currTransform.Rotation = Rotation;
            currTransform.Opacity = Alpha;
            currTransform.Position = Position;
            currTransform.Origin = Origin;

            ClipRenderer.Transform = currTransform;
            ClipRenderer.SpriteEffects = SpriteEffects;
            ClipRenderer.Draw();
        }

        public override Rectangle GetBounds()
        {
            // Bounds sit at the origin with the clip's size; Position is not included.
            return new Rectangle(0, 0, (int)ClipRenderer.Clip.Size.X, (int)ClipRenderer.Clip.Size.Y);
        }

        public override Color Color
        {
            get
            {
                return base.Color;
            }
            set
            {
                base.Color = value;
                ClipRenderer.Color = value;
            }
        }
    }
}
