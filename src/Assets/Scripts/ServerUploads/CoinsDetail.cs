/*
 * Serializable coin record; each new instance takes AutoSno and UserID from MostUsedMethod at
 * construction time.
 */
using UnityEngine;


[System.Serializable]
public class CoinsDetail 
{
    public int AutoSno = MostUsedMethod.CoinsAutoSno;
	public int UserID=MostUsedMethod.UserID;
	public int VideoCoins;
	public int ReferralCoins;
	public int OtherCoins;
    public int TotalCoins;
    public int AmountInDollars;
	public bool IsPayAble;
}
