/*
 * Keeps per-network records of a time value and a count, and converts a list of them to and from
 * one comma-separated string so the list can be stored as a single text field. Records are matched
 * by network name when looked up or replaced. A small component also shows messages through a
 * native toast helper and the log.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;



[System.Serializable]
public class TimeData{


	public uint time ;
	public int count ;
	public string network = string.Empty;

	/// <summary>
	/// Returns the first record whose network equals ntwork, or a new record with time and count at
	/// zero. A new record is not added to the list, so callers store it with setNetworkData.
	/// </summary>
	public static TimeData getNetworkData(List<TimeData> timedata , string ntwork)
	{
		TimeData tmData = timedata.Find (x => x.network.Equals (ntwork));
		if(tmData == null)
		{
			tmData =  new TimeData();
			tmData.network = ntwork ;
			tmData.time = 0 ;
			tmData.count = 0 ;
		}
        tmData.network = ntwork;
		return tmData;
	}


	/// <summary>
	/// Replaces the first record with the same network name, or appends newData if there is none.
	/// The list passed in is modified and the same instance is returned.
	/// </summary>
	public static List<TimeData> setNetworkData(List<TimeData> timedata , TimeData newData)
    {
       int index = timedata.FindIndex(x => x.network.Equals(newData.network));
		if(index < 0)
        {
           timedata.Add(newData);
        }
        else
        {
            timedata[index] = newData;
        }
        return timedata;
	}
       
	 
	 /// <summary>
	 /// Each record becomes ",network_time_count", so the result always starts with a comma. For
	 /// example, records (a,10,2) and (b,0,0) give ",a_10_2,b_0_0".
	 /// </summary>
	 public static string toStringFormat(List<TimeData> timedata)
	 {
			string str = string.Empty ;
    	 foreach(TimeData tmdt in timedata)
            {
                str += "," + tmdt.network + "_" + tmdt.time + "_" + tmdt.count;
            }
         return str ;
	 }

	 public static List<TimeData> toTimeDataFormat(string str)
	 {
        Debug.Log("str:"+str);
		List<TimeData> lstData = new List<TimeData>();
        // A string with no '_' yields an empty list. The leading comma from toStringFormat
        // produces an empty first piece, which is skipped below.
        if(!string.IsNullOrEmpty(str) && str.Contains("_"))
        {
                string[] multitmdata = str.Split(',');
				foreach(string stt in multitmdata)
                      {
						Debug.Log("ss:"+stt);
                                if(!string.IsNullOrEmpty(stt))
                                {
				string[] singletmdata = stt.Split('_');
				TimeData tmdata =  new TimeData();
				tmdata.network = singletmdata[0].Trim();
				uint amsTime = 0 ;
				// A time or count that does not parse stays 0, because TryParse writes 0 on
				// failure.
				uint.TryParse(singletmdata[1],out amsTime);
				tmdata.time = amsTime ;
				int amsCount = 0 ;
				int.TryParse(singletmdata[2],out amsCount);
				tmdata.count = amsCount ;
                lstData.Add(tmdata);
			}
            }
        }
		return lstData ;
	}
	 
	 
	 
}





public class Toast : MonoBehaviour
{
    public static Toast instance;
    bool Toasting = false;

    Image ToastImage;
    Text ToastText;
    public float ToastFadeDuration;
    public float ToastDuration;


    void Start()
    {
		// Publishes this component as Toast.instance once Start runs.
		instance = this;
    }

    public void showtoast(string msg)
    {
		AndroidToastUnity.Instance.ShowToastNotification(msg);
		Debug.Log(msg);
			
    }
}
