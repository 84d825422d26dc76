/*
 * Keeps a column of on-screen icons for the active collectible effects, driven by the effect
 * manager's start, double and end events. The list has fixed slots: a finished effect leaves a
 * null hole that the next new effect reuses, so the other icons never shift. Update first nulls
 * out effects that have fully faded, then updates the rest, and Draw skips the holes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chicken.Effects;
using Microsoft.Xna.Framework;

namespace Chicken.HUD
{
    internal class EffectsViewer : UserControls.ControlBase
    {
        /// <summary>
        /// The slot at index i is drawn at PositionForIndex0 + i * PositionIncrement, which is
        /// (30,150) for slot 0 and (30,230) for slot 2.
        /// </summary>
        private static readonly Vector2 PositionForIndex0 = new Vector2(30, 150);
        private static readonly Vector2 PositionIncrement = new Vector2(0, 40);

        /// <summary>
        /// This list may hold nulls, and a slot's index fixes its screen row, so slots are cleared
        /// in place rather than removed.
        /// </summary>
        private List<VisualEffect> _visualEffects = new List<VisualEffect>();

        public EffectsViewer()
        {
            // The gameplay screen and its effect manager must already exist when this control is
            // built. Reset does not unsubscribe these handlers.
            SubscribeToEvents(GameComponents.Instance.GameplayScreen.CollectibleEffectManager);
        }

        private void SubscribeToEvents(CollectibleEffectManager collectibleEffectManager)
        {
            collectibleEffectManager.StartEffect += EffectStarted;
            collectibleEffectManager.DoubleEffect += EffectDoubled;
            collectibleEffectManager.EndEffect += EffectEnded;
        }

        /// <summary>
        /// The icon only begins its exit here. It stays in its slot until RemoveGoneEffects sees
        /// IsGoneCompletely.
        /// </summary>
        private void EffectEnded(object sender, EffectArgs e)
        {
            VisualEffect effect; int index;
            bool exists = FindVisualEffect(e.Effect.Name, out index, out effect);

            if (!exists)
                return;

            effect.StartGoingAway();
        }

        private void EffectDoubled(object sender, EffectArgs e)
        {      
            // Instant effects never get an icon, so there is nothing to update.
            if (e.Effect.IsInstant)
                return;

            VisualEffect effect; int index;
            bool exists = FindVisualEffect(e.Effect.Name, out index, out effect);

            if (!exists)            
                return;

            effect.CollectibleWasDoubled();
        }

        private void EffectStarted(object sender, EffectArgs e)
        {
            if(e.Effect.IsInstant)
                return;

            VisualEffect effect;
            int index;
            bool exists = FindVisualEffect(e.Effect.Name, out index, out effect);

            // A start event for an effect that is already shown counts as a doubling, so a single
            // icon stands for each effect name.
            if (exists)
            {
                effect.CollectibleWasDoubled();
            }
            else
            {
                VisualEffect vis = new VisualEffect(e.Effect.Name);

                int free = GetFirstFreeIndex();
                vis.Position = PositionForIndex(free);

                // A free index equal to Count means no hole was found, so the list grows.
                // Otherwise the new icon refills the first null slot.
                if (free == _visualEffects.Count)
                    _visualEffects.Add(vis);
                else
                    _visualEffects[free] = vis;
            }
        }


        /// <summary>
        /// Returns the lowest null slot, or Count when the list has no holes. For example, [A,
        /// null, B] gives 1.
        /// </summary>
        private int GetFirstFreeIndex()
        {
            for (int i = 0; i < _visualEffects.Count; i++)
            {
                if (_visualEffects[i] == null)
                    return i;
            }

            return _visualEffects.Count;
        }

        public override void Update(GameTime time)
        {
            RemoveGoneEffects();
            foreach (var vis in _visualEffects)
            {
                if (vis != null)
                    vis.Update(time);
            }
        }

        public override void Draw(GameTime time)
        {
            foreach (var vis in _visualEffects)
            {
                if (vis != null)
                    vis.Draw(time);
            }
        }

        public void Reset()
        {
            _visualEffects.Clear();
        }

        private void RemoveGoneEffects()
        {
            for(int i=0; i<_visualEffects.Count; i++)
            {
                if (_visualEffects[i] != null && _visualEffects[i].IsGoneCompletely)
                    _visualEffects[i] = null;
            }
        }

        private Vector2 PositionForIndex(int index)
        {
            return PositionForIndex0 + index * PositionIncrement;
        }

        /// <summary>
        /// Does a linear search by effect name, skipping holes. On failure the out values are -1
        /// and null.
        /// </summary>
        private bool FindVisualEffect(EEffect eff, out int position, out VisualEffect effect)
        {
            for (int i = 0; i < _visualEffects.Count; i++)
            {
                VisualEffect vis = _visualEffects[i];
                if (vis != null && vis.EffectName == eff)
                {
                    position = i;
                    effect = vis;
                    return true;
                }
            }
            position = -1;
            effect = null;

            return false;
        }


    }
}
