using System;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework.Graphics;
using Math = Jalnonor.Games.Common.Utils.Math;
using Jalnonor.Games.Common;
using Syncerr.ViewUtils;
using Vector2extension;
using Jalnonor.Games.Common.Rendering.Primitives;
using Jalnonor.Games.Common.UserControls.Boxes;

namespace Chicken.UserControls
{
    internal enum EStackPanelOrientation
    {
        Horizontal = 0,Vertical = 1
    }
}
