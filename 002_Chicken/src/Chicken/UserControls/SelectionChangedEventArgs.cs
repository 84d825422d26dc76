/*
 * Holds the items added to and removed from a selection.
 */
using System.Collections.Generic;

namespace Chicken.UserControls
{
    public class SelectionChangedEventArgs<T>
    {
        public IEnumerable<T> Added;
        public IEnumerable<T> Removed;
    }
}
