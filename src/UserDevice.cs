/*
 * Serializable record pairing a user ID and a device ID, with a nested UserData.
 */
using System;
using UnityEngine;

[Serializable]
public class UserDevice
{
    public int AutoSno;
    public int UserID;
    public int DeviceID;
    public UserData User;
}
