/*
 * Plain data holder for an achievement's key, name, description, earned flag and completion
 * percentage, all settable properties.
 */
using System;

namespace Chicken.Screens
{
    public class CCFAchievement
    {
        public CCFAchievement()
        {
        }

        public String Description { get; set; }

        public Boolean IsEarned { get; set; }

        public String Key { get; set; }

        public String Name { get; set; }

        public Double PercentComplete { get; set; }
    }
}
