/*
 * Declares one update per frame that receives the previous and current touch collections and a
 * list of TouchPair values.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace Jalnonor.Games.Common.Input.GestureDetectors
{
    internal interface IProcessTouchInput
    {
        void Update(GameTime time, TouchCollection lastFrameTouches, TouchCollection thisFrameTouches, List<TouchPair> touchPairs);
    }
}
