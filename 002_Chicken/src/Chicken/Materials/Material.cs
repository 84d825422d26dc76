/*
 * Defines named surface presets, each with a density, friction and restitution held in a
 * ValueStack built from one base float. The constructor is private, so the static fields below are
 * the only instances. GetFixture reads each stack through its float conversion into a fresh Box2D
 * FixtureDef.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.GamerServices;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common;
using Box2D.XNA;

namespace Chicken.Materials
{
    public class Material
    {
        /// <summary>
        /// Arguments are density, friction, restitution, name; for example Steel weighs 7.8 against
        /// Default's 1, and Rubber's 0.8 restitution makes it much bouncier than Wood's 0.3.
        /// </summary>
        public static readonly Material Snow = new Material(0.3f, 0.8f, 0f, "snow");
        public static readonly Material ExplosionParticle = new Material(0f, 0.005f, 0f, "ep");
        public static readonly Material Block = new Material(0f, 0.005f, 0f, "block");
        public static readonly Material Default = new Material(1f, 0.1f, 0f, "default");
        public static readonly Material Wood = new Material(1f, 0.2f, 0.3f, "wood");
        public static readonly Material Cardboard = new Material(0.5f, 0.1f, 0.05f, "cardboard");
        public static readonly Material Rubber = new Material(0.8f, 0.1f, 0.8f, "rubber");
        public static readonly Material Steel = new Material(7.8f, 0.1f, 0f, "steel");

        /// <summary>
        /// These fields are public and not readonly, so any caller can replace a stack on a shared
        /// preset.
        /// </summary>
        public ValueStack<ValueItemId, float> Density;
        public ValueStack<ValueItemId, float> Friction;
        public ValueStack<ValueItemId, float> Restitution;
        public readonly string MaterialName;

        private Material(float density, float friction, float restitution, string name)
        {
            Density = new ValueStack<ValueItemId, float>(density);
            Friction = new ValueStack<ValueItemId, float>(friction);
            Restitution = new ValueStack<ValueItemId, float>(restitution);
            MaterialName = name;
        }

        /// <summary>
        /// A new FixtureDef is built on each call, so a caller can set its shape without touching
        /// fixtures made elsewhere.
        /// </summary>
        public FixtureDef GetFixture()
        {
            return new FixtureDef
            {
                density = (float)Density,
                friction = (float)Friction,
                restitution = (float)Restitution
            };
        }
    }
}
