/*
 * Mutable value type holding one particle's position, scale, velocity, color, rotation, alpha and
 * lifetime.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Chicken.Particles
{
    internal struct Particle
    {
        public Vector2 Position;
        public Vector2 Scale;
        public Vector2 Velocity;
        public Color Color;
        public float Rotation;
        public float Alpha;
        /// <summary>
        /// Lifetime is held as a TimeSpan.
        /// </summary>
        public TimeSpan LifeTime;
    }
}
