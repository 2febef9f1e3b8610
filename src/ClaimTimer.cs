/*
 * Keeps a cooldown for one claimable reward slot in PlayerPrefs, as the whole-second time of the
 * last claim counted from 1 January 1970 plus a counter of claims. Init builds the slot's keys
 * from slotName and seeds the timestamp the first time the slot is seen. Refresh recomputes
 * IsReady and reloads ContinuePeriods, Claim stamps the current time and stores the counter plus
 * one, and GetTimeToClaim reports the seconds left. Init has to run first, because the other
 * methods read keys that only Init sets.
 */
using UnityEngine;

using System;

[System.Serializable]
public class ClaimTimer
{
    string keyTimeStamp;

    string keyContinuePeriods;

    public ClaimTimerType timerType;
    public string slotName;

    //equals second
    public int period;

    static private int SecondsOfDay = 24 * 3600;

    static DateTime TimeZeroPoint = new DateTime(1970, 1, 1, 0, 0, 0);
    /// <summary>
    /// Read only in Init when no timestamp is stored yet: true makes the slot ready on the first
    /// Refresh, false makes it wait one full period.
    /// </summary>
    public bool startAvailable;

    bool isReady;

    public bool IsReady
    {
        get { return isReady; }
    }

    /// <summary>
    /// -1 when no counter has been stored; loaded by Init and Refresh, never changed in memory by
    /// Claim.
    /// </summary>
    int continuePeriods;
    
	public int ContinuePeriods
	{
		get { return continuePeriods; }
	}

    public void Init()
    {
        keyTimeStamp = slotName+ "_time_stamp";
        keyContinuePeriods = slotName + "_continue_periods";
        DateTime time = System.DateTime.Now;

        int currentSeconds =Convert.ToInt32( (time - TimeZeroPoint).TotalSeconds);

        // An existing stamp is left as is, so restarting the game does not reset the cooldown.
        if (!PlayerPrefs.HasKey(keyTimeStamp))
        {
            //ready to claim, make it possible for first play
            int newTimeStamp;
            if (startAvailable)
            {
                // Back-dating by one period makes the first Refresh see difference == period,
                // which passes the >= test; e.g. now 1,000,000 and period 86400 store 913,600.
                newTimeStamp = currentSeconds - period;
                PlayerPrefs.SetInt(keyTimeStamp, newTimeStamp);
            }
            else
            {
                newTimeStamp = currentSeconds;
                PlayerPrefs.SetInt(keyTimeStamp, newTimeStamp);
            }
            
        }

        if (PlayerPrefs.HasKey(keyContinuePeriods))
        {
            continuePeriods = PlayerPrefs.GetInt(keyContinuePeriods);
        }
        else
        {
            continuePeriods = -1;
        }
    }

    public void Refresh()
    {
        DateTime time = System.DateTime.Now;

        int currentSeconds = Convert.ToInt32((time - TimeZeroPoint).TotalSeconds);

        int timeStamp = PlayerPrefs.GetInt(keyTimeStamp);

        int difference = currentSeconds - timeStamp;

        // Exactly one period since the stamp already counts as ready.
        if (difference >= period)
        {
            isReady = true;
        }
        else
        {
            isReady = false;         
        }

        if (PlayerPrefs.HasKey(keyContinuePeriods))
        {
            continuePeriods = PlayerPrefs.GetInt(keyContinuePeriods);
        }
        else
        {
            continuePeriods = -1;
        }
    }

    public void Claim()
    {
        DateTime time = System.DateTime.Now;
        PlayerPrefs.SetInt(keyTimeStamp, Convert.ToInt32((time - TimeZeroPoint).TotalSeconds));

        // Built from the in-memory counter, so the first claim after -1 stores 0, and without a
        // Refresh between claims the same value is stored again. IsReady keeps its old value until
        // the next Refresh.
        PlayerPrefs.SetInt(keyContinuePeriods, continuePeriods+1);
        
    }


    public int GetTimeToClaim()
    {
        DateTime time = System.DateTime.Now;
        int currentSeconds = Convert.ToInt32((time - TimeZeroPoint).TotalSeconds);

        int timeStamp = PlayerPrefs.GetInt(keyTimeStamp);

        int timeRemain = period -( currentSeconds - timeStamp);

        // Clamped so an overdue slot reports 0; e.g. period 3600 with 1000 seconds elapsed gives
        // 2600.
        return timeRemain>0?timeRemain:0;
    }
}
