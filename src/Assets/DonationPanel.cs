/*
 * Lets the user donate fixed coin amounts after a yes/no dialog. MakeDonations opens the dialog
 * and subscribes the callback for that amount. On YES, DonateCoins builds a CoinsDetail and hands
 * it to UserManager. onUpdateResult then shows the outcome, unsubscribes itself and schedules
 * EnablePanels. isUnderProcessing blocks further donations from sending until EnablePanels runs
 * two seconds after the result.
 */
using UnityEngine;
using UnityEngine.UI;


public class DonationPanel : MonoBehaviour { 
    

    public Text totalearnings;
    public Text donatedamount;

	bool isUnderProcessing;
	void OnEnable()
	{
	   setTexts();



	}
	public void setTexts()
	{
		// Both labels convert coins to money with con_rate; 1500 coins times 0.001 displays as
		// 1.5.
		totalearnings.text =(UserManager.MyExpectedCoins.TotalCoins * GlobalValues.con_rate).ToString();

		donatedamount.text = (UserManager.MyExpectedCoins.AmountInDollars * GlobalValues.con_rate).ToString();
	}
	
	public void MakeDonations(int coinsToDonate)
	{
		
		// Only 500, 1000, 1500 and 2000 open a dialog, and any other value does nothing. Each
		// prompt's figure equals the amount times con_rate, for example 500 × 0.001 = 0.5.
		switch (coinsToDonate) {
		case 500:
			AndroidDialog.Instance.Create("Make Donation!", "Do you want to donate 0.5$ ?");
			// The handler removes itself on the first answer, so it fires once for this prompt.
			AndroidDialog.Instance.ActionComplete += onPopUpCallBack1;
			
			break;
		case 1000:
			AndroidDialog.Instance.Create("Make Donation!", "Do you want to donate 1.0$ ?");
			AndroidDialog.Instance.ActionComplete += onPopUpCallBack2;
			break;
		case 1500:
			AndroidDialog.Instance.Create("Make Donation!", "Do you want to donate 1.5$ ?");
			AndroidDialog.Instance.ActionComplete += onPopUpCallBack3;
			break;
		case 2000:
			AndroidDialog.Instance.Create("Make Donation!", "Do you want to donate 2.0$ ?");
			AndroidDialog.Instance.ActionComplete += onPopUpCallBack4;
			break;
		}
		
	}
	
	
	public void DonateCoins(int coins)
	{
		// The balance must be strictly greater than the amount (1000 coins cannot donate 1000),
		// AmountInDollars must be below 100, and no donation may be in flight. Otherwise only a
		// failure toast appears.
		if(UserManager.MyExpectedCoins.TotalCoins > coins && UserManager.MyExpectedCoins.AmountInDollars < 100 && !isUnderProcessing)
		{
            isUnderProcessing = true;


            // The donation is sent as a negative TotalCoins with the same positive value in
            // AmountInDollars; donating 500 sends -500 and 500.
            CoinsDetail cd = new CoinsDetail();
            cd.AmountInDollars = coins;
            cd.TotalCoins = -coins;
            cd.AutoSno = CoinsPrefs.AutoSno;

            cd.VideoCoins = 0;
            cd.OtherCoins = 0;
            cd.ReferralCoins = 0;

            // Subscribed before the update starts so the result reaches onUpdateResult, which
            // removes the handler itself.
            UserManager.Instance.onDonationUpdateSuccess += onUpdateResult;
			UserManager.Instance.UpdateDonatedCoins(cd);
		}
		else
		{

			AndroidToastUnity.Instance.ShowToastNotification("Failure!\nDonation Failed, plz try later.");
		}
	}
	
	
	
	public void onUpdateResult(string str, bool error)
	{
		Debug.Log("Error: " + error + str);
		setTexts();
		//Enable Panels after 2 seconds
		Invoke("EnablePanels", 2);
		if (!error)
		{
			AndroidToastUnity.Instance.ShowToastNotification("Success!\nYou have successfully donated.");
		}
		else
		{
			AndroidToastUnity.Instance.ShowToastNotification("Failure!\nDonation Failed, plz try later.");
		}
		UserManager.Instance.onDonationUpdateSuccess -= onUpdateResult;
	}
	
	public void EnablePanels()
    {
        isUnderProcessing = false;
        setTexts();
	}
	
	#region PopUp///
	/// <summary>
	/// The four callbacks differ only in the amount passed to DonateCoins. NO shows an interstitial
	/// when the ad script allows one, and other results only unsubscribe.
	/// </summary>
	private void onPopUpCallBack1(AndroidDialogResult result)
	{
		AndroidDialog.Instance.ActionComplete -= onPopUpCallBack1;
		switch (result)
		{
			
		case AndroidDialogResult.YES:
			DonateCoins(500);
			break;
			
		case AndroidDialogResult.NO:
			if (AndroidAdsScript.current.canShowInterAd())
			{
				AndroidAdsScript.current.ShowFullScreenAd();
			}
			break;
		}
	}
	
	private void onPopUpCallBack2(AndroidDialogResult result)
	{
		AndroidDialog.Instance.ActionComplete -= onPopUpCallBack2;
		
		switch (result)
		{
			
		case AndroidDialogResult.YES:
			DonateCoins(1000);
			break;
			
		case AndroidDialogResult.NO:
			if (AndroidAdsScript.current.canShowInterAd())
			{
				AndroidAdsScript.current.ShowFullScreenAd();
			}
			break;
		}
	}
	
	private void onPopUpCallBack3(AndroidDialogResult result)
	{
		AndroidDialog.Instance.ActionComplete -= onPopUpCallBack3;
		
		switch (result)
		{
			
		case AndroidDialogResult.YES:
			DonateCoins(1500);
			break;
			
		case AndroidDialogResult.NO:
			if (AndroidAdsScript.current.canShowInterAd())
			{
				AndroidAdsScript.current.ShowFullScreenAd();
			}
			break;
		}
	}
	
	private void onPopUpCallBack4(AndroidDialogResult result)
	{
		AndroidDialog.Instance.ActionComplete -= onPopUpCallBack4;
		
		switch (result)
		{
			
		case AndroidDialogResult.YES:
			DonateCoins(2000);
			break;
			
		case AndroidDialogResult.NO:
			if (AndroidAdsScript.current.canShowInterAd())
			{
				AndroidAdsScript.current.ShowFullScreenAd();
			}
			break;
		}
	}
	#endregion
}
