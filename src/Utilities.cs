/*
 * True when Unity reports any network reachability, by carrier data or local area.
 */
using UnityEngine;

public static class Utilities
{
    public static bool IsInternetAvailable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
