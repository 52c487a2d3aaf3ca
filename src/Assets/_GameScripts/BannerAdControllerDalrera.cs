/*
 * Shows a banner image picked at random from DownloadBannerAdData.Instance.BannerDataList and
 * opens that entry's link when AdClicked is called. CheckAdAndLoad reschedules itself with Invoke,
 * every 30 seconds once data exists and every 2 seconds while the list is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NesterovskyBros.UI;
using UnityEngine;
using UnityEngine.UI;
public class BannerAdControllerDalrera : MonoBehaviour {
    public Image img;
    private BannerData currentData;
	void Start () {
        CheckAdAndLoad();
	}
	
    private void CheckAdAndLoad()
    {
        List<BannerData> bannerDataList = DownloadBannerAdData.Instance.BannerDataList;
        if (bannerDataList.Count>0)
        {
            Debug.LogError("FoundData");
            int rnd = UnityEngine.Random.Range(0, bannerDataList.Count);
            currentData = bannerDataList[rnd];
            StartCoroutine(DownloadImageAndAssign(currentData.ImageLink));
            Invoke("CheckAdAndLoad",30);
        }
        else
        {
            Debug.LogError("BannerDataNull");
            Invoke("CheckAdAndLoad", 2);
        }
    }

    IEnumerator DownloadImageAndAssign(string imageLink)
    {
        yield return null;
        // The image stays hidden until the download finishes.
        img.gameObject.SetActive(false);
        WWW www = new WWW(imageLink);
        yield return www;
        // Takes a fixed 400×65 region from the texture origin with a bottom-left pivot, so the
        // texture must be at least that size.
        img.sprite = Sprite.Create(www.texture, new Rect(0, 0, 400, 65), new Vector2(0, 0));
        img.gameObject.SetActive(true);
    }

    public void AdClicked()
    {
        if (currentData != null)
        {
            Debug.Log(currentData.LinkToOpen);
            Application.OpenURL(currentData.LinkToOpen);
        }
    }
}
