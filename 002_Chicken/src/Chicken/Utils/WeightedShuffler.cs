using System;
using System.Collections.Generic;
using System.Linq;

namespace Chicken.Utils
{
    /// <summary>
    /// Shuffles a list according to custom defined weights and a Random number generator object.
    /// </summary>
    /// <typeparam name="T">The list type.</typeparam>
    public class WeightedShuffler<T>
    {
        /// <summary>
        /// Container to keep the original index beside the weight.
        /// </summary>
        private struct WeightData
        {
            public float Weight;
            public int Index;
        }
       
        /// <summary>
        /// Initializes a new instance of the WeightShuffler class.
        /// </summary>
        /// <param name="capacity">The capacitY to be set for the internal lists.</param>
        public WeightedShuffler(int capacity, Func<T, float> weightFn)
        {
            _weights = new List<WeightData>(capacity);
            _randomizedList = new List<T>(capacity);
            _weightFn = weightFn;
        }

        /// <summary>
        /// Operations are done in place in the list, with no allocation. Please keep in mind that the list is modified!
        /// </summary>
        /// <param name="lst">The list that will be shuffled.</param>
        /// <param name="rand">The Random number generator object.</param>
        public void InPlaceShuffle(List<T> lst, Random rand)
        {
            // The internal lists are reused on every call, so one instance must not shuffle from
            // two threads at once; no allocation happens while counts stay within capacity.
            _randomizedList.Clear();

            float accWeight = 0.0f;

            _weights.Clear();

            // Generate weight list based on element's a weighting function.
            for (int i = 0; i < lst.Count; ++i)
            {
                T elem = lst[i];

                // Stored weights are cumulative: element weights 1, 3, 2 give 1, 4, 6, and a
                // random value in [0, 6) selects the first entry above it.
                accWeight += _weightFn(elem);
                _weights.Add(new WeightData()
                    {
                        Index = i,
                        Weight = accWeight
                    });
            }

            // Do shuffling based on weights, by removing picked elements from the list of weights.
            for (int i = 0; i < lst.Count; ++i)
            {
                // Pick one number by a shuffling in a weighted distribution.
                float randomized = (float)rand.NextDouble() * accWeight;
                int index = 0;
                for (; index < _weights.Count; ++index)
                {
                    // A zero-weight entry equals its predecessor and cannot match here, so such
                    // elements are picked only by the clamp below and end up last.
                    if (randomized < _weights[index].Weight)
                        break;
                }
                // Float rounding can put randomized at or above the last sum; clamp to the last
                // entry.
                if (index == _weights.Count)
                    --index;

                int origIndex = _weights[index].Index;
                _weights.RemoveAt(index);

                // _weightFn must return the same value as in the first pass, or the sums drift
                // from the remaining weights.
                float weight = _weightFn(lst[origIndex]);
                // Later entries drop by the removed weight so the sums stay cumulative; removing
                // the 3 from 1, 4, 6 leaves 1, 3.
                for (int j = index; j < _weights.Count; ++j)
                {
                    WeightData newData = _weights[j];
                    newData.Weight -= weight;
                    _weights[j] = newData;
                }
                accWeight -= weight;

                _randomizedList.Add(lst[origIndex]);
            }

            // Copy back the sorted element to the original array.
            lst.Clear();
            foreach (var el in _randomizedList)
            {
                lst.Add(el);
            }
        }

        private List<WeightData> _weights;

        private Func<T,float> _weightFn;

        private List<T> _randomizedList;
    }

}
