/*
 * Compares in reverse so that sorts and binary searches treat descending lists as ordered.
 */
using System;
using System.Collections.Generic;

namespace Chicken.Score
{
    internal class ReverseComparer<T> : IComparer<T> where T : IComparable<T>
    {
        public int Compare(T obj1, T obj2)
        {
            return -obj1.CompareTo(obj2);
        }
    }
}
