/*
 * A serializable record holding one field, a country name.
 */
using System;
using UnityEngine;

[Serializable]
public class UserInfo
{
    public string country_name;
}
