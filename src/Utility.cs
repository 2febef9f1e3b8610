/*
 * Small shared helpers: a seconds-to-clock formatter, a notification switch stored in PlayerPrefs,
 * two calls that open external pages, and an in-place list shuffle kept in its own namespace.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Time format, feedback links and the notification switch.
/// </summary>
public class Utility
{
    public static readonly Utility Instance = new Utility();

    const string KEY_NOTIFICATION = "notification";

    public static bool IsDestroyed(GameObject go)
    {
        return go == null;
    }

    /// <summary>
    /// Seconds as "hh:mm:ss".
    /// </summary>
    public static string GetFormatTime(int seconds)
    {
        // Hours are not wrapped: 3725 gives "01:02:05" and 90000 gives "25:00:00".
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }

    public bool NotificationSwitch
    {
        // A missing key reads as on, through the default of 1.
        get { return PlayerPrefs.GetInt(KEY_NOTIFICATION, 1) == 1; }
        set { PlayerPrefs.SetInt(KEY_NOTIFICATION, value ? 1 : 0); }
    }

    public void RateUs()
    {
        Application.OpenURL("https://example.com/rate");
    }

    public void SendEmail()
    {
        Application.OpenURL("mailto:feedback@example.com");
    }
}

namespace GARSAVANHelper
{
    /// <summary>
    /// List helpers.
    /// </summary>
    public class Utility
    {
        /// <summary>
        /// Shuffles the list in place.
        /// </summary>
        public static void ShuffleList<T>(List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                // The int overload of Random.Range excludes its upper bound, so j runs from 0 to i
                // and an item may stay in place. Lists of zero or one item skip the loop.
                int j = Random.Range(0, i + 1);
                T item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }
    }
}
