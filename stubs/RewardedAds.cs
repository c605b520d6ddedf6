// Stand-in for the rewarded-ad service: no ad network can be reached here, so a shown ad plays at once and
// reports to the caller that it finished.
using System;

public static class RewardedAds
{
    public static void Show(Action<bool> finished)
    {
        finished(true);
    }
}
