/*
 * Serializable account record holding the eleven User fields plus lists of CoinsDetail and
 * CoinsHistory entries; GetUser copies the account fields into a plain User and leaves both lists
 * behind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UserData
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
    public List<CoinsDetail> CoinsDetails;
    public List<CoinsHistory> CoinsHistories;

    /// <summary>
    /// The new User shares the same string references; the copy is shallow, but strings cannot be
    /// changed in place.
    /// </summary>
    public User GetUser()
    {
        return new User()
        {
            UserID = UserID,
            Name = Name,
            Country = Country,
            Email = Email,
            UserName = UserName,
            Password = Password,
            Contact = Contact,
            Question1 = Question1,
            Question2 = Question2,
            Answer1 = Answer1,
            Answer2 = Answer2
        };
    }
}
