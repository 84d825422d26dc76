/*
 * Pools instances in one list that is kept split in two: the first allocatedCount entries are in
 * use and the rest are free. Getting a free instance just moves that boundary up. Releasing swaps
 * the released entry with the last allocated one and moves the boundary down. This way the used
 * entries stay contiguous and can be walked by index up to ActiveCount.
 */
using System;
using System.Collections.Generic;

namespace Jalnonor.Games.Common.Utils
{
    public class DynamicPool<T>
    {
        List<T> instances;
        int allocatedCount;

        public DynamicPool( int capacity )
        {
            instances = new List<T>( capacity );
            allocatedCount = 0;
        }

        public DynamicPool()
            : this(4)
        { }

        public bool IsInstanceAvailable
        {
            get
            {
                return allocatedCount < instances.Count;
            }
        }

        public T AddAllocatedInstance( T newInstance )
        {
            if ( IsInstanceAvailable )
            {
                // Inserting at the boundary places the new item first among the free ones.
                // Incrementing the count then marks it allocated without moving the other
                // allocated entries.
                instances.Insert( allocatedCount, newInstance );
            }
            else
            {
                instances.Add( newInstance );
            }

            allocatedCount++;
            return newInstance;
        }

        public T AddFreeInstance( T newInstance )
        {
            instances.Add(newInstance);
            return newInstance;
        }

        public T GetFreeInstance()
        {
            // With no free entry left, the index equals Count and the list indexer throws.
            allocatedCount++;
            return instances[allocatedCount - 1];
        }

        public void ReleaseInstance( T instance )
        {
            int index = instances.IndexOf( instance );

            // Entries already in the free range are left as they are.
            if ( index < allocatedCount )
            {
                allocatedCount--;

                T toBeFilled = instances[allocatedCount];
                instances[allocatedCount] = instances[index];
                instances[index] = toBeFilled;
            }
        }

        public void ReleaseInstance( int index )
        {            
            if ( index < allocatedCount )
            {
                // do a swap with the highest allocated, free element
                // this way the allocated instances remain continuous in memory
                allocatedCount--;

                T toBeFilled = instances[allocatedCount];
                instances[allocatedCount] = instances[index];
                instances[index] = toBeFilled;
            }
        }

		public void ReleaseAll()
		{
			// Marks every entry free without clearing the list, so the same objects are handed out
			// again in order.
			allocatedCount = 0;
		}


        public int ActiveCount
        {
            get
            {
                return allocatedCount;
            }
        }

        public T this[ int index ]
        {
            get
            {
                return instances[index];
            }
        }       
    }
}
