/*
 * Behaves the same as the base antigravity field when slowing the chicken. It differs only in the
 * motion path and the particle texture it loads for its animated clip.
 */
using Box2D.XNA;
using Chicken.Extensions;
using Chicken.Obstacles.Common;
using Chicken.Obstacles.Physics;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Chicken.Environment;

namespace Chicken.Obstacles.Aquarium
{
    class UpwardWaterCurrent : AntigravityField
    {
        protected override string MotionPath
        {
            get { return "Motions\\OCEC\\anti_gravity_weed"; }
        }

        protected override string TextureName
        {
            get { return "green_sea_grass_particle1"; }
        }
    }
}
