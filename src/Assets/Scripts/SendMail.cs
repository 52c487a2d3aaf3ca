/*
 * Lets the player ask for a payout of earned coins by opening a prefilled email and recording the
 * request locally. Start restores saved contact details and trims the payment dropdown by the
 * player's country. It then calls On_dropdown, which shows the input groups for the chosen method.
 * EmailUs checks the dollar threshold and the required field, then calls send_mail. send_mail
 * opens the mail client, sends tags and appends a CoinsHistory entry. The private send flag links
 * EmailUs to OnApplicationPause, so a confirmation toast appears once when the app regains focus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

public class SendMail : MonoBehaviour
{
/// <summary>
/// Set from the selected dropdown text in EmailUs just before send_mail, which writes it into both
/// the email body and the history record.
/// </summary>
string payment_method = string.Empty;
public Dropdown payment_type;
public InputField ContactNumber;
public InputField PaypalAddress;
public InputField cnic_number;
/// <summary>
/// Groups are toggled through CanvasGroup.alpha only.
/// </summary>
public CanvasGroup[] toEnable;
public CanvasGroup[] toEnableForCNIC;
public CanvasGroup[] toEnableInterNational;
/// <summary>
/// Set after a mail is opened and cleared on the next resume, so the confirmation shows once per
/// request.
/// </summary>
bool send;
/// <summary>
/// Saved email address, stored in PlayerPrefs so it survives restarts and is restored into
/// PaypalAddress by Start.
/// </summary>
public string EmailPref
{
    get
    {
        return PlayerPrefs.GetString("myemail",string.Empty);
    }

    set
    {
        PlayerPrefs.SetString("myemail", value);
    }
}
public string phonePref
    {
    get
    {
        return PlayerPrefs.GetString("phonePref", string.Empty);
    }

    set
    {
        PlayerPrefs.SetString("phonePref", value);
    }
}
public string cnicPref
{
    get
    {
        return PlayerPrefs.GetString("cnicPref", string.Empty);
    }

    set
    {
        PlayerPrefs.SetString("cnicPref", value);
    }
}
/// <summary>
/// Index into the dropdown after Start has trimmed it, not into the full option list.
/// </summary>
public int paymentPref
{
    get
    {
        return PlayerPrefs.GetInt("paymentPref", 0);
    }

    set
    {
        PlayerPrefs.SetInt("paymentPref", value);
    }
}
void Start()
{
        if (!string.IsNullOrEmpty(EmailPref))
        {
            PaypalAddress.text= EmailPref;
        }
        if (!string.IsNullOrEmpty(phonePref))
        {
            ContactNumber.text = phonePref;
        }
        if (!string.IsNullOrEmpty(cnicPref))
        {
            cnic_number.text = cnicPref;
        }
        // The ad is scheduled with a random delay and does not hold up the rest of Start.
        if (UserManager.Instance.isIndian() || UserManager.Instance.isPakistani())
        {
            StartCoroutine(ShowAdStart());
        }
        if (!UserManager.Instance.isPakistani())
        {
            List<Dropdown.OptionData> options = payment_type.options;
            // Indices are removed from highest to lowest, so each removal leaves the lower indices
            // still to be removed in place.
            options.RemoveAt(5);
            options.RemoveAt(4);
            options.RemoveAt(3);
            payment_type.options = options;
        }
        else
        {
            List<Dropdown.OptionData> options = payment_type.options;
            // Each removal shifts the rest down, so removing index 0 three times drops the first
            // three options.
            options.RemoveAt(0);
            options.RemoveAt(0);
            options.RemoveAt(0);
            payment_type.options = options;
        }
        // A saved index may not fit the trimmed list, for example after the country changes;
        // out-of-range values keep the default selection.
        if (paymentPref < payment_type.options.Count)
        {
            payment_type.value = paymentPref;
        }
        // Applies the initial visibility and saves the selection, which may now be the default if
        // the saved index was rejected.
        On_dropdown();
    }
/// <summary>
/// Shows the field groups for the current payment selection and saves it. In the Pakistani branch,
/// values 0 and 1 show toEnable, value 2 shows the CNIC group, and any other value leaves alpha as
/// it was. toEnableInterNational is changed only in the other branch.
/// </summary>
public void On_dropdown()
{
        if(UserManager.Instance.isPakistani())
        {
            if (payment_type.value == 0 || payment_type.value == 1)
            {
                foreach (CanvasGroup item in toEnableForCNIC)
                {
                    item.alpha = 0;
                }
                foreach (CanvasGroup item in toEnable)
                {
                    item.alpha = 1;
                }
            }
            else if (payment_type.value == 2)
            {
                foreach (CanvasGroup item in toEnable)
                {
                    item.alpha = 0;
                }
                foreach (CanvasGroup item in toEnableForCNIC)
                {
                    item.alpha = 1;
                }
            }
        }
        else
        {
            foreach (CanvasGroup item in toEnable)
            {
                item.alpha = 0;
            }
            foreach (CanvasGroup item in toEnableForCNIC)
            {
                item.alpha = 0;
            }
            foreach (CanvasGroup item in toEnableInterNational)
            {
                item.alpha = 1;
            }
        }
        paymentPref = payment_type.value;
}

/// <summary>
/// Saves each new text right away so Start can refill the field later.
/// </summary>
public void ValueChangedEmail(InputField field)
{
        EmailPref = field.text;
}

public void ValueChangedContact (InputField field)
{
        phonePref = field.text;
}

public void ValueChangedCnic(InputField field)
{
        cnicPref = field.text;
}
/// <summary>
/// Only a logged-in player with an empty or null coin history counts as new; a player who is not
/// logged in is treated as returning.
/// </summary>
public bool isNewUser()
{
        if (UserManager.Instance.isUserLogedIn())
        {
            List<CoinsHistory> data = UserManager.MyData.CoinsHistories;
            if (data != null && data.Count > 0)
            {
                //returning user
                return false;
            }
            else
            {
                //New User
                return true;
            }
        }
        return false;
}
/// <summary>
/// New players need $5 and returning players need $10. For example, with a con_rate of 0.01, 600
/// coins give 6: enough for a new player but not a returning one. Methods matched by their wallet
/// names need ContactNumber; every other method needs PaypalAddress.
/// </summary>
public void EmailUs()
{
        if (isNewUser())
        {
            GlobalValues.USD_Threshold = 5;
        }
        else
        {
            GlobalValues.USD_Threshold = 10;
        }
    if (UserManager.MyExpectedCoins.TotalCoins * GlobalValues.con_rate >= GlobalValues.USD_Threshold)
    {
        // Reads the displayed text rather than the index, because the index means a different
        // method depending on which options Start removed.
        payment_method = payment_type.options[payment_type.value].text;
        if (payment_method.Contains("Jazz Cash") || payment_method.Contains("Easy Paisa"))
        {
            if (string.IsNullOrEmpty(ContactNumber.text))
            {
                AndroidToastUnity.Instance.ShowToastNotification("Enter Your Jazz Cash/ Easy Paisa number to request payment");
                StartCoroutine(ShowAdStart());
            }
            else
            {
                send_mail();
                // Set after send_mail returns, so the toast depends on the app pausing while the
                // mail client is open.
                send = true;
            }
        }
        else if (string.IsNullOrEmpty(PaypalAddress.text))
        {
            AndroidToastUnity.Instance.ShowToastNotification("Enter your email to request payment");
            if (UserManager.Instance.isIndian() || UserManager.Instance.isPakistani())
            {
                StartCoroutine(ShowAdStart());
            }
        }
        else
        {
            send_mail();
            send = true;
        }
    }
    else
    {
        AndroidToastUnity.Instance.ShowToastNotification("You must earn $" + GlobalValues.USD_Threshold + " before request payment.");
        StartCoroutine(ShowAdStart());
    }
}
/// <summary>
/// pauseStatus is false when the app resumes, typically on returning from the mail client opened by
/// send_mail.
/// </summary>
private void OnApplicationPause(bool pauseStatus)
{
    if (!pauseStatus)
    {
            if (send)
            {
                send = false;
                show_notification();
            }
    }
}
void show_notification()
{
    AndroidToastUnity.Instance.ShowToastNotification("You will receive your payment after verification in 72 hours.");
        StartCoroutine(ShowAdStart());
}
    /// <summary>
    /// Waits a random 0.1 to 1.2 seconds before showing a full-screen ad.
    /// </summary>
    IEnumerator ShowAdStart()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 1.2f));
        AndroidAdsScript.current.ShowFullScreenAd();
    }
    /// <summary>
    /// The body lists the amount, method, contact details, device identifiers and coin breakdown.
    /// The whole body is escaped once as a single string.
    /// </summary>
    void send_mail()
{
    string email = "payouts@rewards.example";
    string subject = MyEscapeURL("WTCINVOICE");
    string body = MyEscapeURL("Please do not modify this email \n\n" +
        "Total Amount Earned : $ " + (UserManager.MyExpectedCoins.TotalCoins * GlobalValues.con_rate) + "\n\n" +
        " Payment Method : " + payment_method + "\n\n\n\n\n" +
        " Contact Number(optional) : " + ContactNumber.text + "\n\n\n\n\n" +
        " Email ID : " + PaypalAddress.text + "\n\n\n\n\n" +
        " CNIC (optional) : " + cnic_number.text + "\n\n\n" +
        "________\n\n" +
        " Click Send button and we will contact you!.... Thanks " + "\n\n" +
        "Please Do Not Modify This\n\n" +
        "Model: " + SystemInfo.deviceModel +
        "\nOS: " + SystemInfo.operatingSystem +
        "\nOSUID " + OneSignalController.Instance.PlayerID +
        "\nUID: " + SystemInfo.deviceUniqueIdentifier +
        "\nUID: " + UserManager.MyUser.UserID +
        "\n\n\n\n" + UserManager.MyExpectedCoins.TotalCoins +
        "\n" + UserManager.MyExpectedCoins.VideoCoins +
        "\n" + UserManager.MyExpectedCoins.ReferralCoins +
        "\n" + UserManager.MyExpectedCoins.OtherCoins +
        "\n" + UserManager.MyExpectedCoins.AmountInDollars +
        "\n________");
    // The empty catch ignores a failed OpenURL. The finally block still runs, so tags and history
    // are recorded either way.
    try
    {
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }
        catch
        {

        }
    finally
    {
        //add to canvasing
            OneSignalController.Instance.SendTag("Paiduser", UserManager.MyExpectedCoins.TotalCoins + string.Empty);
            OneSignalController.Instance.SendTag("UserID", MostUsedMethod.UserID + string.Empty);
            OneSignalController.Instance.SendTag("Registered", MostUsedMethod.Instance.UserEmailOBS + string.Empty);

            //Add to Coins History
            CoinsHistory ch = new CoinsHistory();
        ch.SetCoinsData(UserManager.MyExpectedCoins);
        ch.CNIC = cnic_number.text;
        ch.ContactNo = ContactNumber.text;
        ch.DateTime = DateTime.Now.ToString();
        ch.PaymentMethod = payment_method;
        ch.SkrillEmail = string.Empty;
        ch.PayzaEmail = string.Empty;
        // PaypalEmail always gets the address field; the two checks below also copy it into the
        // field that matches the method name.
        ch.PaypalEmail = PaypalAddress.text;
        ch.IsPaid = false;

        if (payment_method.ToLower().Trim().Contains("skrill"))
        {
            ch.SkrillEmail = PaypalAddress.text;
        }
        else if (payment_method.ToLower().Trim().Contains("payza"))
        {
            ch.PayzaEmail = PaypalAddress.text;
        }
        // The entry is saved with IsPaid false, which also makes isNewUser return false from now
        // on.
        UserManager.Instance.AddCoinsHistory(ch);
    }
}

private string MyEscapeURL(string url)
{
    return WWW.EscapeURL(url).Replace("+", "%20");
}
}
