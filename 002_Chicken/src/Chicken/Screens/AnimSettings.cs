/*
 * Animation grid layout: rows, columns and total frame count.
 */
using System.Xml.Serialization;

namespace Chicken.Screens
{
    internal struct AnimSettingsSimplified
    {
        public int Rows;
        public int Columns;
        public int TotalFrames;
    }
}
