/*
 * Serializable device record holding identifiers, OS details and its list of UserDevice links.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Device 
{
	public int DeviceID;
	public string DeviceNo;
	public string OS;
	public bool IsRouted;
	public string OneSignalUserID;
	public List<UserDevice> UserDevices;
}
