/*
 * Stack panel layout orientation, horizontal or vertical, with explicit values zero and one.
 */
using System;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework.Graphics;
using Jalnonor.Games.Common;

namespace Chicken.UserControls
{
    internal enum EStackPanelOrientation
    {
        Horizontal = 0,Vertical = 1
    }
}
