/*
 * Keeps named gameplay tuning values, each held in a value stack that starts from a default and is
 * registered under a unique name. OnActivated, OnDeactivated and ClearAll each walk that registry
 * and forward the call to every registered stack. The first two pass the registered name along, so
 * each stack saves or restores its own state under that key.
 */
using System;
using System.Collections.Generic;

namespace Chicken.Parameters
{
    public class GameplayParameters
    {
        public const int MaxGhosts = 2;

        public ValueStack<ValueItemId, float> DefaultLinearDamping;
        public ValueStack<ValueItemId, float> SlidingLinearDamping;
        public ValueStack<ValueItemId, bool> SlidingDrainsVelocity;
        public ValueStack<ValueItemId, float> HangingVelocityDamping;
        public ValueStack<ValueItemId, float> HangingMinVelocity;
        public ValueStack<ValueItemId, float> StickyForceStrength;
        public ValueStack<ValueItemId, float> JumpUpFactor;
        public ValueStack<ValueItemId, float> IsVerticalThreshold;



        /// <summary>
        /// Registry behind the three lifecycle methods. Only stacks created through AddParameter
        /// are listed here; a field assigned any other way would be skipped by activation,
        /// deactivation and clearing.
        /// </summary>
        private Dictionary<String, IValueStack> _stacksToTombstone = new Dictionary<String, IValueStack>();

        /// <summary>
        /// Every public stack field must be created through AddParameter so that it joins the
        /// registry.
        /// </summary>
        public GameplayParameters()
        {
            SlidingLinearDamping = AddParameter<ValueItemId, float>("SlidingLinearDamping", .8f);
            SlidingDrainsVelocity = AddParameter<ValueItemId, bool>("SlidingDrainsVelocity", true);
            DefaultLinearDamping = AddParameter<ValueItemId, float>("DEFAULT_LINEAR_DAMPING", .35f);
            JumpUpFactor = AddParameter<ValueItemId, float>("JUMP_UP_FACTOR", .05f);
            IsVerticalThreshold = AddParameter<ValueItemId, float>("IS_VERTICAL_THRESHOLD", 4);
            StickyForceStrength = AddParameter<ValueItemId, float>("STICKY_FORCE_STRENGTH", 100);

            HangingVelocityDamping = AddParameter<ValueItemId, float>("HANGING_VELOCITY_DAMPING", .95f);
            HangingMinVelocity = AddParameter<ValueItemId, float>("HANGING_MIN_VELOCITY", 10);
        }

        public void OnDeactivated()
        {
            foreach (var pair in _stacksToTombstone)
            {
                // The key is passed so that each stack can store its state under its own name.
                pair.Value.OnDeactivated(pair.Key);
            }
        }

        public void OnActivated()
        {
            foreach (var pair in _stacksToTombstone)
            {
                pair.Value.OnActivated(pair.Key);
            }
        }

        public void ClearAll()
        {
            foreach (var pair in _stacksToTombstone)
            {
                pair.Value.Clear();
            }
        }

        private ValueStack<K, V> AddParameter<K, V>(string uniqueName, V defaultValue)
        {
            var stack = new ValueStack<K, V>(defaultValue);
            // Dictionary.Add throws ArgumentException on a repeated key, so each name must be
            // unique within one instance.
            _stacksToTombstone.Add(uniqueName, stack);
            return stack;
        }
    }
}
