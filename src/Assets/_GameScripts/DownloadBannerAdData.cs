/*
 * Keeps one persistent instance in Instance that downloads JSON from UserManager's link and
 * overwrites its own fields with it; a failed download is only logged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DownloadBannerAdData : MonoBehaviour
{
    public static DownloadBannerAdData Instance;
    public List<BannerData> BannerDataList = new List<BannerData>();

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LoadJsonData()
    {
        StartCoroutine(DownloadJson(UserManager.Instance.JsonLink));
    }

    IEnumerator DownloadJson(string link)
    {
        WWW www = new WWW(link);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("Error Downloading Banners " + www.error);
        }
        else
        {
            // Only fields named in the JSON change, so a body like {"BannerDataList":[...]}
            // replaces the list.
            JsonUtility.FromJsonOverwrite(www.text, this);
        }
    }
}

[Serializable]
public class BannerData
{
    public string ImageLink;
    public string LinkToOpen;
}
