/*
 * Keeps one persistent instance in Instance; isIDAvailable asks OneSignal for the player id and
 * reports whether PlayerID is non-empty right after, which depends on whether the callback has
 * already run.
 */
using UnityEngine;

public class OneSignalController : MonoBehaviour
{
    public static OneSignalController Instance;
    public string PlayerID = string.Empty;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public bool isIDAvailable()
    {
        OneSignal.IdsAvailable(delegate (string userId, string pushToken)
        {
            PlayerID = userId;
        });
        return !string.IsNullOrEmpty(PlayerID);
    }

    public void SendTag(string key, string value)
    {
        OneSignal.SendTag(key, value);
    }
}
