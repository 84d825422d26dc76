/*
 * Provides the base for obstacles that can be destroyed, either by impact or by a ranged cause
 * such as a nuke. Init subscribes to the static NukeActivated event and picks the explosion clip
 * and sound for the current laboratory; RemoveAndDestroy unsubscribes again. TryDestroy runs once
 * per obstacle. It explodes at each explosion position if the obstacle is explosive, queues its
 * bodies and joints for removal, drops it from the block module and sets isBeingDestroyed. It then
 * awards a score bonus, may check an achievement, and raises the static Destroyed event. The
 * isBeingDestroyed flag also makes the base contact handling skip OnHit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Box2D.XNA;
using Chicken.Achievements;
using Chicken.Effects.Military;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Microsoft.Xna.Framework;


namespace Chicken.Obstacles
{
    public abstract class DestructibleObstacle : InLevelObstacle
    {
        /// <summary>
        /// Set by TryDestroy. Once true, further TryDestroy calls return false and SupressOnHit
        /// stops OnHit.
        /// </summary>
        protected bool isBeingDestroyed;

        /// <summary>
        /// Static, so a single subscription hears about every destroyed obstacle of any subclass,
        /// along with its destruction cause.
        /// </summary>
        public static event EventHandler<ObstacleDestroyedEventArgs> Destroyed;
        /// <summary>
        /// Set by Explode; it stays false when TryDestroy skips the explosion because IsExplosive
        /// is false.
        /// </summary>
        protected bool exploded;

        /// <summary>
        /// Maps each laboratory to the animation clip name that ExplodeAt passes to AddActiveClip.
        /// </summary>
        public static readonly Dictionary<ELaboratoryName, string> ExplosionClipNamesByLab = new Dictionary<ELaboratoryName, string>()
                                                                                                 {
                                                                                                     {ELaboratoryName.Military, "explosion"},
                                                                                                     {ELaboratoryName.Butchery, "explosion"},
                                                                                                     {ELaboratoryName.Cemetery, "explosion"},
                                                                                                     {ELaboratoryName.Physics, "explosion"},
                                                                                                     {ELaboratoryName.Hatchery, "explosion"},
                                                                                                     {ELaboratoryName.Aquarium, "underwater_explosion"},
                                                                                                     {ELaboratoryName.Ninja, "dojo_explosion"},
                                                                                                 };

        /// <summary>
        /// Maps each laboratory to the sound that ExplodeAt plays with the explosion clip.
        /// </summary>
        public static readonly Dictionary<ELaboratoryName, GameplaySounds> ExplosionSoundsByLab = new Dictionary<ELaboratoryName, GameplaySounds>()
                                                                                                 {
                                                                                                     {ELaboratoryName.Military, GameplaySounds.Explosion},
                                                                                                     {ELaboratoryName.Butchery, GameplaySounds.Explosion},
                                                                                                     {ELaboratoryName.Cemetery, GameplaySounds.Explosion},
                                                                                                     {ELaboratoryName.Physics, GameplaySounds.Explosion},
                                                                                                     {ELaboratoryName.Hatchery, GameplaySounds.Explosion},
                                                                                                     {ELaboratoryName.Trial, GameplaySounds.Explosion},
                                                                                                     {ELaboratoryName.Aquarium, GameplaySounds.ExplosionAquarium},
                                                                                                     {ELaboratoryName.Ninja, GameplaySounds.ExplosionDojo},
                                                                                                 };
        /// <summary>
        /// Both stay null for non-explosive obstacles, because Init only looks them up when
        /// IsExplosive is true.
        /// </summary>
        protected string explosionClipName;
        protected GameplaySounds? explosionSound;

        public override void Init()
        {
            // The nuke event is static and holds this instance until RemoveAndDestroy
            // unsubscribes.
            NukeEffect.NukeActivated += NukeEffect_NukeEffectActivated;
            var lab = GameComponents.Instance.GameplayScreen.ExperimentFactory.LaboratoryRuntimeData.Name;

            // The dictionary indexer throws KeyNotFoundException for a laboratory that has no row,
            // so explosive obstacles need their laboratory present in both tables.
            explosionClipName = IsExplosive ? ExplosionClipNamesByLab[lab] : null;
            explosionSound = IsExplosive ? (GameplaySounds?)ExplosionSoundsByLab[lab] : null;
        }

        /// <summary>
        /// Ignores the nuke position and distance. The obstacle is destroyed if any of its target
        /// positions passes IsOnScreen with the camera and a margin of 50, and the loop stops at
        /// the first such position.
        /// </summary>
        private void NukeEffect_NukeEffectActivated(Vector2 pos, float distance)
        {
            var screen = GameComponents.Instance.GameplayScreen;
            foreach (var position in TargetPositions)
            {
                if (position.IsOnScreen(screen.Camera, 50))
                {
                    TryDestroyByRangedAction(EDestructionCause.Nuke);
                    break;
                }
            }
        }

        public override void RemoveAndDestroy()
        {
            // Without this, later nukes would keep calling TryDestroy on an obstacle that has
            // already been removed, and the static event would keep it alive.
            NukeEffect.NukeActivated -= NukeEffect_NukeEffectActivated;
            base.RemoveAndDestroy();
        }

        /// <summary>
        /// Subclasses return false to be destroyed without an explosion clip or sound.
        /// </summary>
        public virtual bool IsExplosive => true;

        protected override bool SupressOnHit()
        {
            // Contacts that arrive after destruction within the same step still raise ObstacleHit
            // in the base class, but OnHit is skipped, so for example a spike cannot kill the
            // chicken once it is gone.
            return isBeingDestroyed;
        }

        public virtual bool TryDestroyByImpact(EDestructionCause destructionCause, Contact contact)
        {
            // The base ignores the contact; subclasses can use it to decide how the impact
            // destroys them.
            return TryDestroy(destructionCause);
        }

        public virtual bool TryDestroyByRangedAction(EDestructionCause destructionCause)
        {
            return TryDestroy(destructionCause);
        }

        public virtual List<Vector2> ExplosionsPositions
        {
            // Gives one visual position per body, converted from the body's world position, and an
            // empty list when there are no bodies.
            get { return Bodies.Select(body => body.Position.WorldToVisual()).ToList(); }  
        }

        /// <summary>
        /// Helper for subclasses that place explosions at sprite centres instead of body positions.
        /// </summary>
        protected static List<Vector2> CentersOfSprites(IEnumerable<RenderElement2D> res)
        {
            var rez = new List<Vector2>();
            foreach (var re in res)
            {
                rez.Add(CenterOfSprite(re));
            }
            return rez;
        }

        protected static Vector2 CenterOfSprite(RenderElement2D re)
        {
            // Position is where the Origin point is drawn, so centre = Position + Size/2 − Origin;
            // rotation is not applied. For example, Size (40,20), Origin (10,20) and Position
            // (100,100) give (100,100) + (20,10) − (10,20) = (110,90).
            Vector2 center = re.Size / 2f;
            center -= re.Origin;
            return re.Position + center;
        }

        public virtual List<Vector2> TargetPositions
        {
            // The nuke handler reads these positions; by default they are the explosion positions.
            get { return ExplosionsPositions; }
        }

        /// <summary>
        /// Returns true only on the first call. Explode runs before RemoveAndDestroy, yet
        /// RewardPlayer still sees the bodies afterwards, because RemoveAndDestroy only queues them
        /// on the screen and leaves the Bodies list intact.
        /// </summary>
        public virtual bool TryDestroy(EDestructionCause destructionCause)
        {
            if (isBeingDestroyed)
            {
                return false;
            }

            if (IsExplosive)
            {
                Explode();
            }

            RemoveAndDestroy();
            BlockModule.Obstacles.Remove(this);

            // Set before OnDestroy, so a Destroyed handler that calls TryDestroy again gets false.
            isBeingDestroyed = true;
            OnDestroy(destructionCause);

            return true;
        }

        protected virtual void OnDestroy(EDestructionCause destructionCause)
        {
            RewardPlayer(destructionCause);
            // Only the Bunker and Bathysphere causes trigger the achievement check.
            if (destructionCause == EDestructionCause.Bunker || destructionCause == EDestructionCause.Bathysphere)
            {
                AchievementsTracker.CheckBreaksStuff();
            }
            // A static event with no subscribers is null, hence the check.
            if (Destroyed != null)
            {
                Destroyed(this, new ObstacleDestroyedEventArgs{DestructionCause = destructionCause});
            }
        }

        protected virtual void RewardPlayer(EDestructionCause destructionCause)
        {  
            // The indexer throws for a cause that is not in DestructionBonuses. A nuke, for
            // example, gives 50 points.
            int bonus = DestructionBonuses[destructionCause];
            var screen = GameComponents.Instance.GameplayScreen;
            // The bonus appears at the first explosion position, or at the first allocator
            // position when the obstacle has no bodies, and is then converted to screen
            // coordinates through the camera.
            var explPoint = ExplosionsPositions.Count > 0 ? ExplosionsPositions[0] : FirstAresWorldPosition.WorldToVisual();
            screen.ScoreKeeper.GiveBonusScore(bonus, screen.Camera.WorldToScreen(explPoint), false);
        }

        protected void Explode()
        {
            exploded = true;
            // One clip and, when a sound is set, one sound per position, so an obstacle with two
            // bodies produces two explosions.
            foreach (var explPos in ExplosionsPositions)
            {
                ExplodeAt(explPos);
            }
        }

        /// <summary>
        /// Score awarded per destruction cause, looked up by RewardPlayer.
        /// </summary>
        public static readonly Dictionary<EDestructionCause, int> DestructionBonuses = new Dictionary<EDestructionCause, int>()
                                                                                           {
                                                                                               {EDestructionCause.Bunker, 100},
                                                                                               {EDestructionCause.Nuke, 50},
                                                                                               {EDestructionCause.Bathysphere, 100},
                                                                                               {EDestructionCause.TapToDestroy, 50},
                                                                                               {EDestructionCause.SuperNinjaChicken, 50},
                                                                                           };

        public void ExplodeAt(Vector2 explPos)
        {
            var screen = GameComponents.Instance.GameplayScreen;

            // Explosions that fail the IsOnScreen check with a margin of 50 show no clip and play
            // no sound.
            if (explPos.IsOnScreen(screen.Camera, 50))
            {
                screen.AnimationsRenderer.AddActiveClip(explosionClipName, explPos, false, Factory.SpriteSheet, "particle_4", false);
                if (explosionSound != null)
                {
                    GameComponents.Instance.Audio.Gameplay.PlaySound(explosionSound.Value, false, false);
                }
            }
        }
    }
}
