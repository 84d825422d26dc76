/*
 * Field that gives the chicken a single impulse of (0, 50) each time it enters a rotated rectangle
 * beside the obstacle. Init builds the clip, played in reverse, and then the rectangle. Each
 * Update tests the chicken's visual position against the rectangle and re-arms only after the
 * chicken leaves. Subclasses can swap the clip and texture through the two virtual properties.
 */
using Box2D.XNA;
using Chicken.Extensions;
using Chicken.Motions;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Physics
{
    class EnhancedGravityField : InLevelObstacle
    {
        GameComponents _components = GameComponents.Instance;
        bool _enteredField;

        ContainmentArea _containment;

        protected virtual string MotionPath { get { return @"Motions\OCEC\progravity"; } }
        protected virtual string TextureName { get { return @"prograv_circle"; } }

        public override void Init()
        {
            var ac = SetupAsAnimatedClip(MotionPath, TextureName);
            ac.ClipRenderer.Reverse = true;
            CreateContainment();
        }

        void CreateContainment()
        {
            Vector2 aresPos = FirstAresWorldPosition.WorldToVisual();
            // Corners are in visual units relative to the area position, forming a 190 by 150 box
            // that reaches out along the rotation. Example: rotation 0 gives x from 0 to 190 and y
            // from -75 to 75. When inverse, the extra half turn gives x from -190 to 0 with the
            // same y range.
            Vector2 topLeft     = RotatedVector(new Vector2(  0f, -75f)  ) + aresPos;
            Vector2 topRight    = RotatedVector(new Vector2(190f, -75f)  ) + aresPos;
            Vector2 bottomRight = RotatedVector(new Vector2(190f,  75f)  ) + aresPos;
            Vector2 bottomLeft  = RotatedVector(new Vector2(  0f,  75f)  ) + aresPos;

            _containment = new ContainmentArea(topLeft, topRight, bottomRight, bottomLeft);
        }

        Vector2 RotatedVector(Vector2 v)
        {
            return Vector2.Transform( v,
                Matrix.CreateRotationZ( FirstAresIsInverse ? FirstAresRotation + MathHelper.Pi : FirstAresRotation ) );
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            LookForChicken();
        }

        void LookForChicken()
        {
            Vector2 chickenPos = _components.GameplayScreen.TestSubject.Position.WorldToVisual();

            if (!_enteredField)
            {
                if (_containment.IsPlayerContained(chickenPos))
                {
                    AffectChicken();
                    _enteredField = true;
                }
            }
            else
            {
                if (!_containment.IsPlayerContained(chickenPos))
                {
                    _enteredField = false;
                }
            }
        }

        void AffectChicken()
        {
            _components.GameplayScreen.TestSubject.Snowman.Body
                .ApplyLinearImpulseInOrigin(new Vector2(0f, 50f));
        }
    }
}
