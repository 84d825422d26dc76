/*
 * Base for sprite particle effects, keeping a list of particles that share one sprite. Each Update
 * advances every particle through UpdateParticle and drops any whose lifetime has gone below zero,
 * then adds at most one new particle if Condition allows it. Draw renders each particle with its
 * own position, color, rotation and scale, taking the source rectangle, origin and effects from
 * the shared sprite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Rendering;

namespace Chicken.Particles
{
    abstract class ParticleSystem
    {
        private List<Particle> _particles;
        private StaticSprite _sprite;

        
        public ParticleSystem(StaticSprite sprite)
        {
            this._sprite = sprite;
            _particles = new List<Particle>();
        }
        
        public void Update(GameTime gameTime)
        {
            int count = _particles.Count;
            int i = 0;
            // The index is advanced by hand so RemoveAt does not skip anything. After a removal
            // the next particle shifts into slot i, and only count shrinks.
            while (i < count)
            {
                // The value returned by the hook is written back, so subclasses apply their
                // changes by returning the updated particle.
                _particles[i] = UpdateParticle(_particles[i],gameTime.ElapsedGameTime);
                var life = _particles[i].LifeTime;
                // A particle whose lifetime is exactly zero survives one more update.
                if (life.TotalSeconds < 0)
                {
                    _particles.RemoveAt(i);
                    count--;
                    continue;
                }
                i++;
            }
            // Condition sees the count after expired particles are removed, so spawning is limited
            // to one particle per Update.
            if (Condition(_particles.Count))
                _particles.Add(GetNewParticle());
        }

        public void Draw(GameTime gameTime)
        {
            foreach (Particle p in _particles)
            {
                Renderer.DrawGraphics(_sprite, 
                                     p.Position, 
                                     _sprite.SourceRect,
                                     p.Color, 
                                     p.Rotation, 
                                     _sprite.Origin, 
                                     p.Scale, 
                                     _sprite.SpriteEffects, 
                                     0);
            }
        }

        protected abstract Particle UpdateParticle(Particle par, TimeSpan elapsed);

        protected abstract bool Condition(int count);

        protected abstract Particle GetNewParticle();

        public virtual void Reset()
        {
            _particles.Clear();
        }
    }
}
