/*
 * Generic selection-changed callback that takes the sender and typed event arguments.
 */
using System;

namespace Chicken.UserControls
{
    public delegate void SelectionChangedHandler<T>(Object sender,SelectionChangedEventArgs<T> args);
}
