/*
 * Keeps a vertical stack of triggers, one per delayed effect type, near the right edge of the
 * gameplay screen. Add either raises the count on the trigger for the same effect or appends a new
 * trigger, whose slot index fixes its height. Remove nulls the slot instead of shrinking the list,
 * so the other triggers keep their positions. OnDeactivated saves the non-null slots as effect
 * names and counts, and LoadContent rebuilds triggers from that saved data. LoadContent has to run
 * before Add, because each trigger reads its frame sprite from the manager's SpriteSheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chicken.Extensions;
using Chicken.Textures;
using Chicken.UserControls;
using Microsoft.Xna.Framework;

namespace Chicken.Effects
{
    public class DelayedEffectManager : PanelBase
    {
        private const float FirstTriggerYOffset = 110f;
        private const float TriggerSize = 100f;
        /// <summary>
        /// Slot i is placed at OffsetOfIndex(i). Null entries are slots freed by Remove, and every
        /// lookup skips them.
        /// </summary>
        private List<DelayedEffectTrigger> _triggers = new List<DelayedEffectTrigger>();
        public List<DelayedEffectTrigger> Triggers { get { return _triggers; } set { _triggers = value; } }
        public delegate void AddNewDelayedEffect(EEffect name);
        public delegate void RemoveDelayedEffect(EEffect name);
        public static event AddNewDelayedEffect AddedNewDelayedEffect;
        public static event RemoveDelayedEffect RemovedDelayedEffect;
        public ISpriteSheet SpriteSheet { get; protected set; }

        public void Add(CollectibleEffect delayedEffect)
        {
            var splash = GameComponents.Instance.GameplayScreen.CollectedSplash;
            // The splash text shows on every pickup, whether it opens a new slot or adds to an
            // existing one.
            splash.SetNewText(delayedEffect.DisplayName, delayedEffect.Multiplier);
            var trigger = CurrentTrigger(delayedEffect);
            if (trigger != null)
            {
                trigger.AddOneMore();
            }
            else
            {
                this.AddNewTrigger(delayedEffect);
            }

            if (AddedNewDelayedEffect != null)
            {
                AddedNewDelayedEffect(delayedEffect.Name);
            }
        }

        private void AddNewTrigger(CollectibleEffect delayedEffect)
        {
            var index = FreeIndex();
            var offset = OffsetOfIndex(index);
            var trigger = new DelayedEffectTrigger(this, delayedEffect, offset);
            _triggers[index] = trigger;
            this.AddControl(trigger);
        }

        /// <summary>
        /// Always appends a new slot and never reuses a freed null slot, so the stack keeps growing
        /// upward until Reset.
        /// </summary>
        private int FreeIndex()
        {
            _triggers.Add(null);
            return _triggers.Count - 1;
        }

        public float OffsetOfIndex(int index)
        {
            // Slot 0 sits at y 690 and each further slot is 100 higher: slot 2 is at 490.
            return (690 - index * TriggerSize);
        }

        private DelayedEffectTrigger CurrentTrigger(CollectibleEffect effect)
        {
            foreach (var trigger in _triggers)
            {
                if (trigger != null && trigger.Effect.Name == effect.Name)
                {
                    return trigger;
                }
            }
            return null;
        }

        public void Remove(DelayedEffectTrigger trigger)
        {
            var i = _triggers.IndexOf(trigger);
            // Expects the trigger to be in the list. The slot stays as null so later slots do not
            // move.
            _triggers[i] = null;
            this.RemoveControl(trigger);
            if (RemovedDelayedEffect != null)
            {
                RemovedDelayedEffect(trigger.Effect.Name);
            }
        }

        public bool Touching
        {
            get
            {
                foreach (var trigger in _triggers)
                {
                    if (trigger != null && trigger.Sensor.Touching)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void LoadContent(ISpriteSheet sheet)
        {
            SpriteSheet = sheet;

            var gps = GameComponents.Instance.GameplayScreen;
            // Without saved state, only the sheet is kept.
            if (!this.HasTombstonedData())
            {
                return;
            }

            var gameplayData = this.GetTombstoned<DelayedEffectManagerModel>(true);
            // Restored triggers continue after any existing slots, one TriggerSize higher each.
            // Saved gaps are not reproduced, since only non-null triggers were stored.
            var yOffset = OffsetOfIndex(_triggers.Count);
            for (int i = 0; i < gameplayData.Effects.Count; i++)
            {
                var eff = gameplayData.Effects[i];
                var count = gameplayData.Counts[i];
                // A saved count of 0 is accepted; the trigger constructor then starts it already
                // slid out.
                var trigger = new DelayedEffectTrigger(this, gps.EffectsContainer[eff], yOffset, count);
                _triggers.Add(trigger);
                AddControl(trigger);
                yOffset -= TriggerSize;
            }
        }

        public void Reset()
        {
            _triggers.Clear();
            ClearControls();
        }

        public void OnDeactivated()
        {
            var model = new DelayedEffectManagerModel();

            // Triggers whose count is 0 are still saved, so their slot survives a restore.
            foreach (var trig in _triggers.Where(trig => trig != null))
            {
                model.Effects.Add(trig.Effect.Name);
                model.Counts.Add(trig.Count);
            }


            this.StoreGameplayData(model);
        }

        public bool IsOverDelayedEffect(Vector2 pos)
        {
            // Points left of x 380 are never over a trigger.
            if (pos.X < (480-100))
            {
                return false;
            }
            for (int i = 0; i < _triggers.Count; i++)
            {
                var triggerVerticalPos = OffsetOfIndex(i);
                // The vertical test is strict at both edges: with slot 0 filled, y 700 is inside
                // (690 to 790) while y 690 is not.
                if (_triggers[i] != null && triggerVerticalPos < pos.Y && triggerVerticalPos + TriggerSize > pos.Y)
                {
                    return true;
                }
            }
            return false;
        }

        internal int CountEffect(EEffect eff)
        {
            foreach (var trigger in _triggers)
            {
                if (trigger != null && trigger.Effect.Name == eff)
                {
                    return trigger.Count;
                }
            }
            return 0;
        }

        /// <summary>
        /// Only the count changes. The trigger keeps its slot and does not slide out, since the
        /// slide-out starts only from ApplyEffect.
        /// </summary>
        internal void SetToZero(EEffect eff)
        {
            var trig = _triggers.FirstOrDefault(t=>t != null && t.Effect.Name==eff);
            if (trig != null)
            {
                trig.Count = 0;
            }
        }
    }
}
