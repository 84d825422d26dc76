/*
 * Declares an empty internal class in a compatibility namespace; the class has no members.
 */
#region Using Statements

using Microsoft.Xna.Framework;

#endregion

namespace Jalnonor.Games.Common.XNA40_compat
{
    class XNA40_compat
    {
    }
}
