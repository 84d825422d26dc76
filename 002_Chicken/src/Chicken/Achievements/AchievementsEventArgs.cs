/*
 * Event argument types for achievement operations: a base with a cancel flag and an optional
 * error, and two subclasses that add nothing.
 */
using System;

namespace Chicken.Achievements
{

    public class AchievementsEventArgs : EventArgs
    {
        public bool Canceled;
        public Exception Error = null;
    }

    public class AchievementsRetrievedEventArgs : AchievementsEventArgs
    {
    }

    public class AchievementAwardedEventArgs : AchievementsEventArgs
    {
    }
}
