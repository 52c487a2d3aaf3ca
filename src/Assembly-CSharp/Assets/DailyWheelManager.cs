/*
 * Runs a daily prize wheel whose lock is a "HH:mm:ss dd/MM/yyyy" timestamp kept in the logged-in
 * user's Question2 and compared with the server time from MostUsedMethod. Open calls
 * InitializeWheel, which seeds that timestamp on first use and builds ten prize slots once it has
 * passed, then starts the Spin coroutine. Spin accelerates, holds speed until StopTheWheel,
 * decelerates along a curve, picks the winning slot from the final angle and animates it. The next
 * unlock time is then sent to the server, and the prize reaches the pending coins only after the
 * server accepts that edit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;
public class DailyWheelManager : MonoBehaviour
{
    /// <summary>
    /// Lets BackingArrow ignore the first time Rotate starts it; every later call animates the
    /// arrow.
    /// </summary>
    bool skip_first = true;

    public RectTransform rectWheel;
    public AnimationCurve decelerationCurve;
    /// <summary>
    /// Accumulated wheel rotation, copied from rectWheel in InitializeWheel and multiplied by every
    /// Rotate call; Spin reads the final angle from here.
    /// </summary>
    Quaternion rot;

    /// <summary>
    /// Wheel angle within the current 36-degree segment, recomputed by each Rotate call.
    /// </summary>
    float a;
    /// <summary>
    /// True while the arrow is outside the peg window and BackingArrow is returning it; cleared as
    /// soon as the next peg is reached.
    /// </summary>
    bool back;

    public GameObject firstDot;
    public GameObject firstObjectToWin;

    public GameObject stopTheWheelBtn;
    public GameObject rays;
    public GameObject claimBtn;

    bool stopTheWheel;

    /// <summary>
    /// Prize slots made by BuildWheel and indexed by the winner formula in Spin; ten entries once
    /// built.
    /// </summary>
    List<GameObject> objectsToWin = new List<GameObject>();
    public RectTransform rectArrow;
    public string gift;
    public int amount;

    bool wheelIsActive;
    /// <summary>
    /// Next unlock time to save: server time minus one day when seeding, or server time plus one
    /// day once CheckIfWheelActive has run, which is what Spin writes.
    /// </summary>
    DateTime timetarget;

    public GameObject dailyWheelAvailable;
    public GameObject dailyWheelUnavailable;

    /// <summary>
    /// Set when the tick plays for the current peg and cleared when the arrow leaves the peg
    /// window, so each peg ticks once.
    /// </summary>
    bool playedTickSound;
    public AudioSource AS;
    string Oldfrmt = "yyyy-MM-dd HH:mm:ss.fffffff";
    bool rewardReady;
    int reward;
    public void InitializeWheel()
    {
        // Seeding must come first: with no stored timestamp CheckIfWheelActive returns false and
        // the wheel stays locked.
        ActivateWheelFirstLaunch();

        rot = rectWheel.localRotation;

        wheelIsActive = CheckIfWheelActive() && objectsToWin.Count == 0; // a wheel built on this screen has had its spin
        if (wheelIsActive)
            BuildWheel();
    }

    /// <summary>
    /// Writes time into Question2 and sends the user as JSON through ServerMethods.EditUser;
    /// nothing happens for a guest. With shouldReward the response handler is attached first, so
    /// the prize is credited only after the new unlock time is saved.
    /// </summary>
    void EditLoggedInUser(string time, bool shouldReward = false)
    {
        if (UserManager.Instance.isUserLogedIn())
        {
            User us = UserManager.MyUser;

            us.Question2 = time;
            UserManager.MyUser.Question2 = time;
            string jsondata = JsonUtility.ToJson(us);
            if (shouldReward)
            {
                rewardReady = true;
                ServerMethods.server.OnEditUserResponse += OnEditUserResponse;
            }
            ServerMethods.server.StartCoroutine(ServerMethods.server.EditUser(jsondata, us.UserID.ToString()));
        }
    }
    /// <summary>
    /// Credits the reward only on a successful edit and detaches in both cases, so later edits
    /// through ServerMethods don't call this again.
    /// </summary>
    void OnEditUserResponse(string data, bool error)
    {
        if (!error)
        {
            if (rewardReady)
                RewardForInstall(reward);
        }

        ServerMethods.server.OnEditUserResponse -= OnEditUserResponse;
        
    }
    /// <summary>
    /// Adds the points to both the other-coins and total counters of CoinsPending, then shows a
    /// toast.
    /// </summary>
    public void RewardForInstall(int points)
    {
        UserManager.CoinsPending.OtherCoins += points;
        UserManager.CoinsPending.TotalCoins += points;

        AndroidToastUnity.Instance.ShowToastNotification("Congrats! Daily Reward Earned " + points + " Points!");

        Debug.Log("RewardExtraCreditsDaily");
    }
    /// <summary>
    /// A Question2 with no colon, such as the placeholder set at registration, counts as unset.
    /// Server time minus one day is then saved so the wheel is already open: at server time
    /// 10:00:00 it stores 10:00:00 of the previous day. No reward is attached.
    /// </summary>
    public void ActivateWheelFirstLaunch()
    {
        if (UserManager.Instance.isUserLogedIn())
        {
            if (UserManager.MyUser.Question2.Split(':').Length > 1)
            {
                return;
            }

            DateTime dateValue = DateTime.Parse(MostUsedMethod.Instance.ServerTimeBasit, CultureInfo.InvariantCulture);

            timetarget = dateValue.AddDays(-1);

            EditLoggedInUser(timetarget.ToString("HH:mm:ss dd/MM/yyyy"));
            Debug.Log("Washere");
        }
    }

    bool CheckIfWheelActive()
    { // Should be called after Activation on First Launch
        if (UserManager.Instance.isUserLogedIn())
        {
            // Compares server time with the saved target and tells true once the target has passed
            DateTime dateValue;
            try
            {
                dateValue = DateTime.Parse(MostUsedMethod.Instance.ServerTimeBasit, CultureInfo.InvariantCulture);
            }
            catch { }

            if (UserManager.MyUser.Question2.Split(':').Length > 1)
            {
                Debug.Log(MostUsedMethod.Instance.ServerTimeBasit + "_HH:mm:ss dd/MM/yyyy_" + Oldfrmt);
                dateValue = DateTime.Parse(MostUsedMethod.Instance.ServerTimeBasit, CultureInfo.InvariantCulture);
                DateTime data = DateTime.ParseExact(UserManager.MyUser.Question2, "HH:mm:ss dd/MM/yyyy", CultureInfo.InvariantCulture);

                timetarget = dateValue.AddDays(1);
                // Negative when the stored time is earlier than server time: stored 12:00 on one
                // day with server time 08:00 the next day gives about -0.83 and the wheel opens;
                // stored 12:00 the same day gives about +0.17 and it stays locked.
                float deltaTime = (float)(data - dateValue).TotalDays;
                if (deltaTime < 0)
                {
                    return true;
                }

                return false;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns early when a built wheel is already showing, so reopening neither builds a second
    /// set of slots nor starts another spin.
    /// </summary>
    public void Open()
    {
        if (objectsToWin.Count > 0 && dailyWheelAvailable.activeSelf)
            return;
        InitializeWheel();

        dailyWheelAvailable.SetActive(wheelIsActive);
        dailyWheelUnavailable.SetActive(!wheelIsActive);

        if (wheelIsActive)
        {
            StartCoroutine(Spin());
        }

        // InitializeWheel recomputes the flag on the next Open.
        wheelIsActive = false;
    }

    /// <summary>
    /// Creates nine dots and nine prize slots under the wheel, 36 degrees apart, the dots offset by
    /// 18 degrees so they sit between slots. Labels follow 5 * ((i % 4) + 1): 5, 10, 15, 20, 5, 10,
    /// 15, 20, 5 for i = 0 to 8. The template prize is appended as index 9, giving ten slots around
    /// 360 degrees.
    /// </summary>
    public void BuildWheel()
    {
        stopTheWheelBtn.SetActive(false);
        rays.SetActive(false);
        claimBtn.SetActive(false);

        for (int i = 0; i < 9; i++)
        {
            GameObject dot = Instantiate(firstDot, Vector3.zero, Quaternion.identity);
            dot.transform.SetParent(rectWheel.transform);
            RectTransform rectDot = dot.GetComponent<RectTransform>();

            rectDot.localScale = Vector2.one;
            rectDot.anchoredPosition = Vector2.zero;
            rectDot.localRotation = Quaternion.Euler(new Vector3(0, 0, i * 36 + 18));


            GameObject objectToWin = Instantiate(firstObjectToWin, Vector3.zero, Quaternion.identity);
            objectToWin.transform.SetParent(rectWheel.transform);
            rectDot = objectToWin.GetComponent<RectTransform>();

            rectDot.localScale = Vector2.one;
            rectDot.anchoredPosition = Vector2.zero;
            rectDot.localRotation = Quaternion.Euler(new Vector3(0, 0, i * 36));


            int amount = 5 * ((i % 4) + 1);
            objectToWin.GetComponentInChildren<Text>().text = amount.ToString();
            objectsToWin.Add(objectToWin);
        }
        objectsToWin.Add(firstObjectToWin);
    }
    /// <summary>
    /// s is degrees added per frame. After 0.7 s it rises from 0 at 15 to 20 per second up to a
    /// random cap of 21 to 27, then holds until StopTheWheel sets the flag.
    /// </summary>
    IEnumerator Spin()
    {
        stopTheWheel = false;

        yield return new WaitForSeconds(.7f);
        float maxSpeed = UnityEngine.Random.Range(21f, 27f);
        float s = .0f;
        float accel = UnityEngine.Random.Range(15f, 20f);
        float decel = 4f;
        while (s < maxSpeed)
        {
            s += Time.deltaTime * accel;
            Rotate(s);
            yield return null;
        }

        stopTheWheelBtn.SetActive(true);

        while (!stopTheWheel)
        {
            Rotate(s);
            yield return null;
        }

        // t climbs at 1/5 per second to 0.8 (4 s), 1/15 per second to 0.9 (1.5 s) and 1/25 per
        // second to 1 (2.5 s), about 8 s in all, while the curve scales maxSpeed down.
        float dTime = 5.0f;
        float t = 0;
        while (t < 1)
        {
            if (t < 0.8f)
            {
                t += Time.deltaTime / dTime;
            }
            else if (t < 0.9f)
            {
                t += Time.deltaTime / (dTime * 3);
            }
            else
            {
                t += Time.deltaTime / (dTime * 5);
            }
            s = decelerationCurve.Evaluate(t) * maxSpeed;
            Rotate(s);
            yield return null;
        }

        // Final angle to slot index: z = 100 gives 9 - floor(73 / 36) = 7; z from 27 up to 63
        // gives 9; z below 27 gives floor(negative fraction) = -1, so 10, wrapped to 0, as is z
        // from 351 up to 360.
        int winner = 9 - Mathf.FloorToInt((rot.eulerAngles.z - 27) / 36);
        if (winner == 10)
        {
            winner = 0;
        }

        GameObject target = objectsToWin[winner];
        // Moved to the panel and drawn last so the prize sits above the wheel and no longer turns
        // with it.
        target.transform.SetParent(dailyWheelAvailable.transform);
        target.transform.SetAsLastSibling();
        // Index 0 is the target's own RectTransform, so index 1 is its first child, which slides
        // to the centre.
        RectTransform rectTarget = target.GetComponentsInChildren<RectTransform>()[1];
        Vector2 startPos = rectTarget.anchoredPosition;
        Vector2 deltaPos = Vector2.zero - startPos;

        RectTransform rectTargetParent = target.GetComponent<RectTransform>();
        float angle = rectTargetParent.localEulerAngles.z;
        // Normalised to -180..180 so the slot turns upright the short way: 324 becomes -36.
        if (angle > 180)
            angle -= 360;

        RectTransform rectRays = rays.GetComponent<RectTransform>();
        rectRays.localScale = Vector3.zero;
        rays.SetActive(true);
        rays.AddComponent<SpinRays>();
        StartCoroutine(rays.GetComponent<SpinRays>().Spin());

        t = .0f;
        while (t < .5f)
        {
            t += Time.deltaTime;
            rectRays.localScale = Vector3.one * t * 2;
            yield return null;
        }

        claimBtn.SetActive(true);

        // Over half a second the slot turns upright, its child moves to the centre and the slot
        // grows to about twice its size.
        t = .0f;
        while (t < .5f)
        {
            t += Time.deltaTime;
            rectTargetParent.localRotation = Quaternion.Euler(new Vector3(0, 0, (1 - t * 2) * angle));
            rectTarget.anchoredPosition = startPos + deltaPos * t * 2;
            rectTargetParent.localScale = Vector3.one * (1 + t * 2);
            yield return null;
        }

        // Reads the prize from the label BuildWheel wrote, so the label must stay a plain integer.
        reward = int.Parse(target.GetComponentInChildren<Text>().text);
        EditLoggedInUser(timetarget.ToString("HH:mm:ss dd/MM/yyyy"), true);
    }
    /// <summary>
    /// When the segment angle a is between 16 and 27 a peg is under the arrow: the arrow tilts -(a
    /// - 16) * 7 degrees, about -77 at a = 27, and ticks once. The first frame outside that window
    /// starts BackingArrow.
    /// </summary>
    void Rotate(float s)
    {

        rot *= Quaternion.Euler(new Vector3(0, 0, s));
        rectWheel.localRotation = rot;

        a = rot.eulerAngles.z % 36;

        if (a < 27 && a > 16)
        {
            if (!playedTickSound)
                PlayTickSound();

            a -= 16;
            back = false;
            rectArrow.localRotation = Quaternion.Euler(new Vector3(0, 0, -a * 7));
        }
        else if (!back)
        {
            back = true;
            playedTickSound = false;
            StartCoroutine(BackingArrow());
        }

        
    }

    /// <summary>
    /// Swings the arrow from -77 degrees (0.25 * 4 * 77) back to 0 over 0.25 s, stopping early when
    /// Rotate clears back for the next peg.
    /// </summary>
    IEnumerator BackingArrow()
    {
        if (skip_first)
        {
            skip_first = false;
            yield break;
        }

        float t = .25f;
        float max = 77f;
        while (back)
        {
            t -= Time.deltaTime;

            if (t < 0)
            {
                break;
            }

            rectArrow.localRotation = Quaternion.Euler(new Vector3(0, 0, -t * 4 * max));
            yield return null;
        }
        rectArrow.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
    }
    public void StopTheWheel()
    {
        stopTheWheel = true;
        stopTheWheelBtn.SetActive(false);
    }

    void PlayTickSound()
    {
        playedTickSound = true;
        AS.Play();
    }

    /// <summary>
    /// Only logs and hides the panel; coins are credited in OnEditUserResponse.
    /// </summary>
    public void Claim()
    {
        Debug.Log("PointsEarned:" + reward);
        dailyWheelAvailable.SetActive(false);
    }
    public void Close()
    {
        dailyWheelUnavailable.SetActive(false);
    }
}
