/*
 * Plain holder for a left position, a right position and a height, with no behaviour.
 */
using System;
using Microsoft.Xna.Framework;
using Chicken.Obstacles.Factories;
using Chicken.Obstacles.Data;
using Chicken.Environment;
using Chicken.Collectibles;
using Chicken.Obstacles;
namespace Chicken.Environment.Creators
{
    public class Creator
    {
        public Vector2 LeftPos, RightPos;
        public float Height;
    }
}
