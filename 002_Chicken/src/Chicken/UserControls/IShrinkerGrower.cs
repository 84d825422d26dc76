/*
 * Positioned 2D control that announces size changes through the SizeChanged event.
 */
using System;
using Jalnonor.Games.Common.UserControls;
using Jalnonor.Games.Common;

namespace Chicken.UserControls
{
    public interface IShrinkerGrower : IControl, IAm2D, IHavePosition
    {
        event EventHandler<SizeChangedEventArgs> SizeChanged;
    }
}
