/*
 * Base for destructible obstacles that fire one reusable projectile. Init builds the projectile at
 * the first allocated position, adds its body and listens for gameplay contacts; subclasses decide
 * when to call TryFireBomb. While a shot is live, a contact between the projectile and the test
 * subject's body kills the chicken, and a contact with an InLevelBlock body also ends the shot.
 * Either way the projectile body leaves Bodies and the projectile sleeps until the next shot. Base
 * updates wait for an idle delay, but the projectile updates on every frame.
 */
using System;
using Box2D.XNA;
using Chicken.Environment;
using Chicken.Extensions;
using Chicken.Motions;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Common
{
    internal abstract class ProjectileThrower : DestructibleObstacle
    {
        GameComponents _components = GameComponents.Instance;

        protected Projectile projectile;

        protected abstract Jalnonor.Games.Common.Rendering.RenderElement2D Projectile { get; } //projectile texture

        protected abstract Jalnonor.Games.Common.Rendering.RenderElement2D GetRenderElement();

        const float IdleSeconds = 2;
        private TimeSpan _idleTime;
        private bool _isIdle;

        private bool _once;

        public override void Init()
        {
            base.Init();

            // Called for its setup; the returned element is not kept.
            GetRenderElement();
            // The delay scales with phase: an InitialPhase of 0.5 gives one second before base
            // updates begin.
            _idleTime = TimeSpan.FromSeconds(IdleSeconds * InitialPhase);
            _isIdle = true;

            Vector2 visualPos = FirstAresWorldPosition.WorldToVisual();
            projectile = new Projectile(visualPos);
            projectile.LoadContent(Projectile, FirstAresRotation, FirstAresIsInverse);
            projectile.CreateBody();
            Bodies.Add(projectile.Body);

            _components.GameplayScreen.ContactListener.BeginContactEvent += ContactListener_BeginContactEvent;
        }

        private void ContactListener_BeginContactEvent(Contact c)
        {
            bool wallHit;
            // _once is true only from TryFireBomb until the next hit, so contacts from a sleeping
            // projectile are ignored.
            if (c.InvolvesBody(projectile.Body) && _once)
            {
                if (c.InvolvesBody(_components.GameplayScreen.TestSubject.Snowman.Body))
                {
                    KillChicken();
                    WallOrChickenDetected();
                }

                wallHit = false;
                // Either fixture's body may be the block, so both user-data objects are checked.
                object uda = c.GetFixtureA().GetBody().GetUserData();
                object udb = c.GetFixtureB().GetBody().GetUserData();
                
                if (uda != null && uda is InLevelBlock)
                {
                    wallHit = true;
                }

                if (udb != null && udb is InLevelBlock)
                {
                    wallHit = true;
                }

                if (wallHit)
                {
                    WallOrChickenDetected();
                }
            }
        }

        private void WallOrChickenDetected()
        {
            // The hit position is converted from world to visual coordinates for the subclass.
            ProjectileHitSomething(projectile.Body.Position.WorldToVisual());
            RemoveProjectileBody();
            projectile.Sleep();
            _once = false;
        }

        protected virtual void ProjectileHitSomething(Vector2 pos)
        {
            
        }

        private void RemoveProjectileBody()
        {
            if (Bodies.Contains(projectile.Body))
            {
                Bodies.Remove(projectile.Body);
            }
        }

        /// <summary>
        /// Checked first so that repeated shots never add the body twice.
        /// </summary>
        private void AddProjectileBody()
        {
            if (!Bodies.Contains(projectile.Body))
                 Bodies.Add(projectile.Body);
        }

        protected void TryFireBomb()
        {
            AddProjectileBody();
            ShootBomb();
            // The shot is armed only after the body is back in Bodies and the projectile has been
            // woken and shot.
            _once = true;
        }

        public override void RemoveAndDestroy()
        {
            // Puts back the projectile body, which a hit may have removed, before the base removal
            // runs.
            AddProjectileBody();
            base.RemoveAndDestroy();
        }

        public override void Update(Microsoft.Xna.Framework.GameTime time)
        {
            if (!_isIdle)
                base.Update(time);

            projectile.Update(time);

            if (_isIdle)
            {
                _idleTime -= time.ElapsedGameTime;
                if (_idleTime.TotalSeconds < 0)
                {
                    _isIdle = false;
                }
            }
        }

        public override void DrawBehind(Microsoft.Xna.Framework.GameTime time)
        {
            projectile.Draw(time);
            base.DrawBehind(time);
        }
        

        private void ShootBomb()
        {
            projectile.WakeUp();
            projectile.Shoot();
        }
    }
}
