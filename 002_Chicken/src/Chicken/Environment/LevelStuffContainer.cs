/*
 * Keeps the items available from the start apart from the items unlocked later, which are held in
 * the order they unlock, and hands out the start items plus a prefix of the later ones.
 */
using System;
using System.Collections.Generic;

namespace Chicken.Environment
{
    public class LevelStuffContainer<T>
    {
        public List<T> Locked { get; protected set; }
        public List<T> Unlocked { get; protected set; }

        public LevelStuffContainer()
        {
            this.Unlocked = new List<T>();
            this.Locked = new List<T>();
        }

        /// <summary>
        /// Stores the passed lists themselves, not copies, so later changes to those lists show
        /// through here.
        /// </summary>
        public void SetData(List<T> locked, List<T> unlocked)
        {
            this.Locked = locked;
            this.Unlocked = unlocked;
        }

        /// <summary>
        /// returns all items unlocked from start plus the first countUnlocked locked items
        /// </summary>
        public List<T> GetItems(int countUnlocked)
        {
            // Throws ArgumentOutOfRangeException when countUnlocked exceeds Locked.Count. Example:
            // 2 start items and a count of 1 give both start items plus Locked[0].
            var items = new List<T>(this.Unlocked.Count + countUnlocked);
            items.AddRange(this.Unlocked);
            for (int i = 0; i < countUnlocked; i++)
            {
                items.Add(this.Locked[i]);
            }
            return items;
        }

        public IEnumerable<T> All
        {
            // Lazily yields the start items first, then the locked items in unlock order.
            get
            {
                foreach (var item in this.Unlocked)
                {
                    yield return item;
                }
                foreach (var item in this.Locked)
                {
                    yield return item;
                }
            }
        }
    }
}
