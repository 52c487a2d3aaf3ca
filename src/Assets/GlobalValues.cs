/*
 * Shared static settings: server base URL, coin-to-money rate, payout threshold, and login details
 * kept in PlayerPrefs, with the password kept in ObscuredPrefs.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GlobalValues : MonoBehaviour {
	
	public static string ServerUrl = "http://203.0.113.10/plesk-site-preview/api.example/api/";
	/// <summary>
	/// Multiplies a coin count into money: 1000 × 0.001 = 1.
	/// </summary>
	public static float con_rate = 0.001f;
	public static int USD_Threshold = 10;
	public static int RemoveAds {
		get{return 0;}
		set {PlayerPrefs.SetInt ("vcad", value);PlayerPrefs.Save(); }
	}

	public static string fbGroupPak = "fb://group/1000000000000001/";
	public static string fbGroupGlobal = "fb://group/1000000000000002/";

	public static string UserEmail
	{
		get {return PlayerPrefs.GetString("UserEmail",string.Empty);}
		set {PlayerPrefs.SetString("UserEmail",value);}
	}
	
	public static string Passward
	{
		// Reads the obscured key and falls back to the plain PlayerPrefs value. Each set writes
		// the obscured key and removes the plain one.
		get {return ObscuredPrefs.GetString("PasswardOBS",PlayerPrefs.GetString("Passward",string.Empty));}
		set {ObscuredPrefs.SetString("PasswardOBS",value);PlayerPrefs.DeleteKey("Passward");}
	}
}
