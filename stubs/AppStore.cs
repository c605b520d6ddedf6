// Stand-in for the app store: no store can be reached here, so buying or restoring the all-items product
// reports unpaid (failure). Only a test's own call may set paid.
using System;

public static class AppStore
{
    public static bool paid;

    public static void Buy(string productId, Action<bool> paidResult)
    {
        paidResult(paid);
    }

    public static void Restore(Action<bool> paidResult)
    {
        paidResult(paid);
    }
}
