/*
 * Serializable account record with the same eleven fields as UserData but no coin lists;
 * UserData.GetUser builds one.
 */
using System;
using UnityEngine;

[Serializable]
public class User
{
    public int UserID;
    public string Name;
    public string Country;
    public string Email;
    public string UserName;
    public string Password;
    public string Contact;
    public string Question1;
    public string Answer1;
    public string Question2;
    public string Answer2;
}
