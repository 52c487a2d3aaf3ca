/*
 * Serializable payout request record: a copy of the coin counts plus the payment details and a
 * paid flag.
 */
using UnityEngine;

[System.Serializable]
public class CoinsHistory 
{
	public int AutoSno;
	public int UserID;
	public int VideoCoins;
	public int ReferralCoins;
	public int OtherCoins;
	public int TotalCoins;
	public int AmountInDollars;
    public string DateTime;
    public string PaymentMethod;
	public string CNIC;
	public string ContactNo;
	public string PaypalEmail;
	public string SkrillEmail;
	public string PayzaEmail;
	public bool IsPaid;
	/// <summary>
	/// Copies the seven shared fields into a new CoinsDetail. The constructor fills IsPayAble with
	/// its default and AutoSno and UserID from MostUsedMethod before this method overwrites the
	/// last two.
	/// </summary>
	public CoinsDetail GetCoinsData()
	{
		CoinsDetail ud = new CoinsDetail ();
		ud.UserID = UserID;
		ud.AutoSno = AutoSno;
		ud.VideoCoins = VideoCoins;
		ud.ReferralCoins = ReferralCoins;
		ud.OtherCoins = OtherCoins;
		ud.TotalCoins = TotalCoins;
		ud.AmountInDollars = AmountInDollars;
		return ud;
	}
	/// <summary>
	/// Copies the same seven fields in the other direction. The payment fields and IsPaid stay as
	/// they were.
	/// </summary>
	public void SetCoinsData(CoinsDetail u)
	{
		UserID = u.UserID;
		AutoSno = u.AutoSno;
		VideoCoins = u.VideoCoins;
		ReferralCoins = u.ReferralCoins;
		OtherCoins = u.OtherCoins;
		TotalCoins = u.TotalCoins;
		AmountInDollars = u.AmountInDollars;
	}
}
