using System;
using System.Globalization;

namespace Chicken.Environment
{
    /// <summary>
    /// One wall line of a module side: X is its step sideways, in 130-pixel grid units (negative goes left),
    /// Y its height, in 600-pixel strips.
    /// </summary>
    public class WallDef
    {
        public WallDef(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }
        public int Y { get; set; }

        /// <summary>
        /// Reads the walls of a predefined module side, as written in ModulesData.xml: "X,Y" pairs separated by ';'
        /// (e.g. Left="0,2;1,1;-1,2").
        /// </summary>
        public static WallDef[] ParseArray(string text)
        {
            // Entries left empty by a doubled or trailing ';' are dropped, so "0,2;" gives one
            // wall and text made only of separators gives an empty array.
            string[] walls = text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            var result = new WallDef[walls.Length];
            for (int i = 0; i < walls.Length; i++)
            {
                string[] xy = walls[i].Split(',');
                // Each entry needs at least "X,Y"; a missing Y or non-numeric text throws, and
                // values after Y are ignored. The invariant culture makes "-1" parse the same on
                // every locale.
                result[i] = new WallDef(int.Parse(xy[0].Trim(), CultureInfo.InvariantCulture), int.Parse(xy[1].Trim(), CultureInfo.InvariantCulture));
            }
            return result;
        }
    }
}
