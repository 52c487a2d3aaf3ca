/*
 * Wraps the Branch SDK for referral links and credits. Start stores the component in the static
 * Instance and starts a Branch session. Once the session succeeds, the callback sets the Branch
 * identity to the device identifier and then loads rewards, copying the "coins" credit balance
 * into totalCoins. RedeemCoins spends that balance at most once per run through the static
 * isAwarded flag. The button handlers create, share or refresh links and rewards, and share the
 * universalObject and linkProperties fields between link creation and sharing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BranchControl : MonoBehaviour {
	public static BranchControl Instance = null;

	/// <summary>
	/// Persisted in PlayerPrefs under "branchidset". It reads as 0 when the key was never written,
	/// and the setter does not call PlayerPrefs.Save.
	/// </summary>
	public int BranchIdSet
	{
		get
		{
			return PlayerPrefs.GetInt("branchidset", 0); 
		}
		set
		{
			PlayerPrefs.SetInt("branchidset", value);
		}
	}

	private BranchUniversalObject universalObject;
	private BranchLinkProperties linkProperties;
	/// <summary>
	/// Static, so it stays set across scene reloads within one run but starts false on each launch;
	/// only RedeemCoins sets it.
	/// </summary>
	public static bool isAwarded=false;

	/// <summary>
	/// Last credit balance read from Branch. It is 0 until loadRewards succeeds, and RedeemCoins
	/// zeroes it.
	/// </summary>
	public int totalCoins = 0;

	
	string defaultUrl = "https://play.google.com/store/apps/details?id=com.wtc.pro";
	string shareMessage = "This app provides a simple way to earn money by just watching short videos. I am using it you should try it too.";
	string shareImageLink= "https://images.example/icon1.png";

	/// <summary>
	/// Holds the short URL from the latest successful OnBtn_CreateBranchLink and stays empty until
	/// one completes.
	/// </summary>
	public string globalLink = string.Empty;

	// Use this for initialization
	void Start () {
		Instance = this;
		// Debug mode is switched on only when BranchData asks to simulate fresh installs, and it
		// must be set before initSession.
		if(BranchData.Instance.simulateFreshInstalls == true)
		{
			Branch.setDebug();

		}

		Branch.initSession(CallbackWithBranchUniversalObject);
		// Keeps this object, with its session callback and stored balance, alive across scene
		// changes.
		DontDestroyOnLoad(this.gameObject);
	}

	// Branch.initSession will call this function with the optional Branch Universal Object and details of the deep link, if present.
	public void CallbackWithBranchUniversalObject (BranchUniversalObject universalObject, BranchLinkProperties linkProperties, string brancherror) {

		
		// On an initialization error nothing else runs, so identity is not set and totalCoins
		// keeps its previous value.
		if (brancherror != null) {
			Debug.LogError ("Branch Error: " + brancherror);
			
			return;
		}
		
		Debug.Log ("Branch initialization completed: ");
		
		string randomNum = SystemInfo.deviceUniqueIdentifier;
		Branch.setIdentity(randomNum, delegate (Dictionary<string, object> parameters1, string setIdentityError) {
			if (setIdentityError != null) {
				Debug.LogError("Branch.setIdentity failed: " + setIdentityError);

			} else {
				Debug.Log("Branch.setIdentity install params: " + parameters1);
			}

			
			// Rewards load inside the setIdentity callback, so the balance is read after identity
			// has been attempted, even when setIdentity reported an error.
			Branch. loadRewards(delegate (bool changed, string loadRewardError) {

				if (loadRewardError != null) {
					Debug.LogError("Branch.loadRewards failed: " + loadRewardError);

				} else {
					Debug.Log("Branch.loadRewards changed: " + changed);
					totalCoins = Branch.getCredits("coins");

				}
			});

		});
	}

	/// <summary>
	/// Redeems the whole known balance at most once per run. With totalCoins 150 and isAwarded
	/// false, 150 coins go to Branch and totalCoins drops to 0, and later calls do nothing. The
	/// local balance is cleared without waiting for any result.
	/// </summary>
	public void RedeemCoins()
	{
		if(totalCoins > 0 && !isAwarded)
		{
			isAwarded = true;
			int coins = totalCoins;
			totalCoins = 0;
			Branch.redeemRewards(coins, "coins");
		}
		
	}
	
	
	public void OnBtn_CreateBranchLink () {

		// Only exceptions thrown while building the objects or starting the request are caught
		// here; errors Branch reports arrive in the callback.
		try 
		{
			// New content and link properties are built on each call, replacing any that
			// OnBtn_ShareLink created earlier.
			universalObject = new BranchUniversalObject();
			universalObject.canonicalIdentifier = "watchtocash";
			universalObject.title = "Watch to Cash - Earn Real Money";
			universalObject.contentDescription = shareMessage;
			universalObject.imageUrl = shareImageLink;
			universalObject.metadata.AddCustomMetadata("linksource", "androidappwatchtocash");


			linkProperties = new BranchLinkProperties();
			linkProperties.tags.Add("watchtocashappuserlink");
			linkProperties.feature = "invite";
			linkProperties.channel = "userreferral";
			

			// The URL arrives asynchronously, so globalLink is not yet updated when this method
			// returns.
			Branch.getShortURL(
				universalObject,
				linkProperties,
				delegate (string url, string error) {
					if (error != null) {
						Debug.LogError("Branch.getShortURL failed: " + error);
					} else {
						Debug.Log("Branch.getShortURL url: " + url);
						globalLink = url;
					}
				}
			);
		} catch (Exception e) 
		{
			Debug.Log (e);
		}

	}
	
	/// <summary>
	/// Rereads the credits from Branch and overwrites totalCoins; isAwarded is left unchanged.
	/// </summary>
	public void OnBtn_RefreshRewards() {

		Branch.loadRewards(delegate (bool changed, string loadRewardError) {
			if (loadRewardError != null) {
				Debug.LogError("Branch.loadRewards failed: " + loadRewardError);


			} else {
				Debug.Log("Branch.loadRewards changed: " + changed);
				totalCoins = Branch.getCredits("coins");


			}
		});
	}
	
	/// <summary>
	/// Repeats the identity step of the session callback but does not load rewards afterwards.
	/// </summary>
	public void OnBtn_SetUserID() {
		string randomNum = SystemInfo.deviceUniqueIdentifier;


		Branch.setIdentity(randomNum, delegate (Dictionary<string, object> parameters, string error) {
			if (error != null) {
				Debug.LogError("Branch.setIdentity failed: " + error);
			} else {
				Debug.Log("Branch.setIdentity install params: " + parameters);
			}
		});
	}
	
	public void OnBtn_Reached400() {
		Branch.userCompletedAction("reach400");
	}
	
	public void OnBtn_Reached2000() {
		Branch.userCompletedAction("reach2000");
	}

	public void OnBtn_ShareLink() {
		try
		{
			// Objects left by OnBtn_CreateBranchLink are reused as they are. Defaults are built
			// only when none exist, and those defaults use channel "Twitter" and stage "2".
			if (universalObject == null) {
				universalObject = new BranchUniversalObject();
				universalObject.canonicalIdentifier = "watchtocash";
				universalObject.title = "Watch to Cash";
				universalObject.contentDescription = shareMessage;
				universalObject.imageUrl = shareImageLink;
				universalObject.metadata.AddCustomMetadata("linksource", "androidappwatchtocash");
			}

			if (linkProperties == null) {
				linkProperties = new BranchLinkProperties();
				linkProperties.tags.Add("watchtocashappuserlink");
				linkProperties.feature = "invite";
				linkProperties.channel = "Twitter";
				linkProperties.stage = "2";
			}
			
			Branch.shareLink(
				universalObject,
				linkProperties,
				"Earn Real Money",
				delegate (Dictionary<string, object> parameters, string error) {
					if (error != null) {
						Debug.LogError("Branch.shareLink failed: " + error);
					} else if (parameters != null) {
						// The dictionary is read by indexer, so both "sharedLink" and
						// "sharedChannel" must be present.
						Debug.Log("Branch.shareLink: " + parameters["sharedLink"] + " " + parameters["sharedChannel"]);
					}
				}
			);
		} catch (Exception e) 
		{
			Debug.Log (e);
		}

	}
	
}
