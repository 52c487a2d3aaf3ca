// Stand-in for the OneSignal push SDK: the player id comes from the device id; tags print.
using System;
using UnityEngine;

public static class OneSignal
{
    public static void IdsAvailable(Action<string, string> callback)
    {
        callback("os-" + SystemInfo.deviceUniqueIdentifier, "push-" + SystemInfo.deviceUniqueIdentifier);
    }

    public static void SendTag(string key, string value)
    {
        Debug.Log("[push] tag " + key + " = " + value);
    }
}
