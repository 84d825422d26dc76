/*
 * Picks items at random with a chance proportional to each item's weight, using a running-sum
 * table that ItemsChanged builds and RandomItem searches. Only ItemsChanged or the Items setter
 * rebuild the table. After the constructor, after editing the list in place, or after replacing
 * GetProbabilityFunc, call ItemsChanged before drawing.
 */
using System.Collections.Generic;

namespace Chicken
{
    public class ItemChooser<T>
    {
        List<float> _probabilityArray;
        private float _max;
        IList<T> _items;
        System.Func<T, float> _getProbability;

        public System.Func<T, float> GetProbabilityFunc
        {
            get { return _getProbability; }
            set { _getProbability = value; }
        }

        /// <summary>
        /// Lists passed in are used as given, so a caller can reuse them; capacity only sizes lists
        /// created here.
        /// </summary>
        public ItemChooser(System.Func<T, float> getProbability, List<T> itemsList = null, List<float> tempList = null, int capacity = 8)
        {
            _getProbability = getProbability;
            _items = itemsList == null? new List<T>(capacity) : itemsList;
            _probabilityArray = tempList == null? new List<float>(capacity) : tempList;
        }

        public IList<T> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                ItemsChanged();
            }
        }

        /// <summary>
        /// Weights 2, 1 and 3 give the table [2, 3, 6] and a _max of 6. With an empty list the
        /// table stays empty and _max keeps its previous value.
        /// </summary>
        public void ItemsChanged()
        {
            _probabilityArray.Clear();
            var f = 0f;
            foreach (var item in _items)
            {
                f += _getProbability(item);
                _probabilityArray.Add(f);
            }
            if (_probabilityArray.Count > 0)
            {
                _max = _probabilityArray[_probabilityArray.Count - 1];
            }
        }

        public T RandomItem(System.Random r, string name = null)
        {
            // Scales the draw to the range up to _max and takes the first running sum at or above
            // it. With the table above, 0.4 × 6 = 2.4, so index 1 is chosen.
            var num = (float)r.NextDouble();
            var randomSpecificationFloat = num*_max;
            var probabilityIndex = -1;
            for (var i = 0; i < _probabilityArray.Count; i++)
            {
                if (_probabilityArray[i] >= randomSpecificationFloat)
                {
                    probabilityIndex = i;
                    break;
                }
            }

            var randomItem = _items[probabilityIndex];

            return randomItem;
        }

        public T RandomItem()
        {
            // Runs the same search as the overload above, but the draw comes from RandomHelper.
            float a = RandomHelper.NextFloat(1.0f);
            var num = a * _max;
            var probabilityIndex = -1;
            for (var i = 0; i < _probabilityArray.Count; i++)
            {
                if (_probabilityArray[i] >= num)
                {
                    probabilityIndex = i;
                    break;
                }
            }

            var randomItem = _items[probabilityIndex];

            return randomItem;
        }
    }

}
