/*
 * Shows a logged-in user's coin history: the count of unpaid records, unpaid earnings, lifetime
 * donation and earning totals, the user ID and the date of the last record. The history is read
 * from UserManager.MyData when the panel is enabled and again every 300th frame. The total methods
 * all read the UserCH field that the refresh has just set. Nothing is updated for a logged-out
 * user or an empty history, so the labels keep their previous text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class HistoryPanel : MonoBehaviour {

    public Text userID, unPaidInvoices, unPaidEarning, LastInvoiceSend, totalDonation, totalEarning;
    /// <summary>
    /// Reassigned before each refresh; the total methods assume it is non-null.
    /// </summary>
    List<CoinsHistory> UserCH;

    private void OnEnable()
    {
        if (UserManager.Instance.isUserLogedIn())
        {
            UserCH = UserManager.MyData.CoinsHistories;
            if (UserCH != null && UserCH.Count > 0)
            {
                unPaidInvoices.text = TotalUnpaidInvoices().ToString();
                unPaidEarning.text = TotalUnpaidEarnings().ToString();
                totalDonation.text = LifeTimeDonation().ToString();
                totalEarning.text = LifeTimeEarning().ToString();

                userID.text = MostUsedMethod.UserID.ToString();

                if (!string.IsNullOrEmpty(UserCH[UserCH.Count - 1].DateTime))
                {
                    // Only the text before the first 'T' is shown, so an ISO-style date-time shows
                    // just its date part; text without 'T' is shown whole.
                    string[] dateAndTime = UserCH[UserCH.Count - 1].DateTime.Split('T');
                    LastInvoiceSend.text = dateAndTime[0];
                }
                else
                {
                    LastInvoiceSend.text = "Unknown";
                }
            }
        }
           

    }

    /// <summary>
    /// Counts records whose IsPaid is false, giving 0 when there are none.
    /// </summary>
    public int TotalUnpaidInvoices()
    {
        int invoices = 0;

        List<CoinsHistory> filteredCHs = UserCH.FindAll(x => x.IsPaid == false);

        if (filteredCHs.Count > 0)
        {
            invoices = filteredCHs.Count;
        }
        return invoices;
    }

    /// <summary>
    /// Adds both TotalCoins and AmountInDollars of each unpaid record, then applies con_rate.
    /// Records of 300+0 and 200+100 give 600, shown as 0.6.
    /// </summary>
    public float TotalUnpaidEarnings()
    {
        float coins = 0; ;

        List<CoinsHistory> filteredCHs = UserCH.FindAll(x => x.IsPaid == false);

        for (int i = 0; i < filteredCHs.Count; i++)
        {
            coins = coins + (filteredCHs[i].TotalCoins);
            coins = coins + (filteredCHs[i].AmountInDollars);
        }

        return (coins*GlobalValues.con_rate);
    }

    /// <summary>
    /// Sums TotalCoins over every record, so records with negative TotalCoins lower the total.
    /// </summary>
    public float LifeTimeEarning()
    {
        float coins = 0; ;

        for (int i = 0; i < UserCH.Count; i++)
        {
            coins = coins + (UserCH[i].TotalCoins);
        }
        return (coins * GlobalValues.con_rate);
    }

    public float LifeTimeDonation()
    {
        float coins = 0;

        for (int i = 0; i < UserCH.Count; i++)
        {
            coins = coins + (UserCH[i].AmountInDollars);
        }
        return (coins * GlobalValues.con_rate);
    }

    private void Update()
    {
        // Refreshes on every 300th frame instead of every frame, which is about every 5 seconds at
        // 60 fps.
        if(Time.frameCount % 300 == 0)
        {
            set_text();
        }
    }


    /// <summary>
    /// Repeats the OnEnable refresh so the labels follow changes to UserManager.MyData while the
    /// panel stays open.
    /// </summary>
    private void set_text()
    {
        if (UserManager.Instance.isUserLogedIn())
        {
            UserCH = UserManager.MyData.CoinsHistories;
            if (UserCH != null && UserCH.Count > 0)
            {
                unPaidInvoices.text = TotalUnpaidInvoices().ToString();
                unPaidEarning.text = TotalUnpaidEarnings().ToString();
                totalDonation.text = LifeTimeDonation().ToString();
                totalEarning.text = LifeTimeEarning().ToString();

                userID.text = MostUsedMethod.UserID.ToString();

                if (!string.IsNullOrEmpty(UserCH[UserCH.Count - 1].DateTime))
                {
                    string[] dateAndTime = UserCH[UserCH.Count - 1].DateTime.Split('T');
                    LastInvoiceSend.text = dateAndTime[0];
                }
                else
                {
                    LastInvoiceSend.text = "Unknown";
                }
            }
        }


    }

}
