// Stand-in for the Branch referral SDK: callbacks answer at once with no error; referral credits are held
// in memory; links are built from the universal object and the link properties.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Branch
{
    /// <summary>
    /// One credit count serves every bucket here: getCredits ignores its bucket and redeemRewards
    /// only logs it, whereas the Branch SDK keeps credits per bucket.
    /// </summary>
    public static int credits;

    /// <summary>
    /// Does nothing here, whereas the Branch SDK's setDebug turns on its debug mode.
    /// </summary>
    public static void setDebug()
    {
    }

    public static void initSession(Action<BranchUniversalObject, BranchLinkProperties, string> callback)
    {
        callback(new BranchUniversalObject(), new BranchLinkProperties(), null);
    }

    public static void setIdentity(string userId, Action<Dictionary<string, object>, string> callback)
    {
        callback(new Dictionary<string, object> { { "identity", userId } }, null);
    }

    public static void loadRewards(Action<bool, string> callback)
    {
        callback(credits > 0, null);
    }

    public static int getCredits(string bucket)
    {
        return credits;
    }

    public static void redeemRewards(int count, string bucket)
    {
        credits -= count;
        Debug.Log("[branch] redeemed " + count + " " + bucket);
    }

    public static void userCompletedAction(string action)
    {
        Debug.Log("[branch] " + action);
    }

    public static void getShortURL(BranchUniversalObject universalObject, BranchLinkProperties linkProperties, Action<string, string> callback)
    {
        callback(Link(universalObject, linkProperties), null);
    }

    public static void shareLink(BranchUniversalObject universalObject, BranchLinkProperties linkProperties, string message, Action<Dictionary<string, object>, string> callback)
    {
        callback(new Dictionary<string, object> { { "sharedLink", Link(universalObject, linkProperties) }, { "sharedChannel", linkProperties.channel } }, null);
    }

    static string Link(BranchUniversalObject o, BranchLinkProperties p)
    {
        return "https://wtc.app.link/" + o.canonicalIdentifier + "?feature=" + p.feature + "&channel=" + p.channel + "&tags=" + string.Join(",", p.tags);
    }
}

public class BranchData
{
    public static BranchData Instance = new BranchData();
    public bool simulateFreshInstalls;
}

public class BranchUniversalObject
{
    public string canonicalIdentifier, title, contentDescription, imageUrl;
    public BranchContentMetadata metadata = new BranchContentMetadata();
}

public class BranchContentMetadata
{
    public Dictionary<string, string> customMetadata = new Dictionary<string, string>();

    public void AddCustomMetadata(string key, string value)
    {
        customMetadata[key] = value;
    }
}

public class BranchLinkProperties
{
    public List<string> tags = new List<string>();
    public string feature, channel, stage;
}
