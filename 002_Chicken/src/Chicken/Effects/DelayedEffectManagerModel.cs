/*
 * Saved trigger state as parallel lists: Counts[i] belongs to Effects[i].
 */
using System.Collections.Generic;

namespace Chicken.Effects
{
    public class DelayedEffectManagerModel
    {
        public List<EEffect> Effects = new List<EEffect>();
        public List<int> Counts = new List<int>();
    }
}
