/*
 * Contract for awarding achievements by key, either asynchronously or as pending, reporting
 * results through events and supporting cancellation.
 */
using System;
using Chicken.Utils;

namespace Chicken.Achievements
{
    public interface IAchievementManager : ICancelable
    {
        event EventHandler<AchievementsRetrievedEventArgs> AchievementsRetrieved;
        event EventHandler<AchievementAwardedEventArgs> AchievementAwarded;

        void AwardAchievementAsync(string achievementKey);

        void AddPendingAchievement(string achievementKey);
    }
}
