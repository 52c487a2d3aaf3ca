/*
 * Publishes itself as current, survives scene loads and records Time.time at Start as StartTime.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour
{

    public static TimeManager current;
    public float StartTime;

    void Start()
    {
        current = this;
        DontDestroyOnLoad(gameObject);
        StartTime = Time.time;
        Debug.Log(Time.time);
    }

}
