/*
 * Scene singleton that owns the set of ClaimTimer slots, initialises every one in Start and hands
 * one out by type.
 */
using UnityEngine;

public class ClaimTimerHelper : MonoBehaviour
{
    public static ClaimTimerHelper Instance;

    public ClaimTimer[] claimTimerArray;

    void Awake ()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    void Start()
    {
        for (int i = 0; i < claimTimerArray.Length; i++)
        {
            claimTimerArray[i].Init();
        }
    }

    public ClaimTimer  GetClaimTimer(ClaimTimerType type)
    {
        // The array is indexed by the enum's integer value, so its order must match
        // ClaimTimerType.
        return claimTimerArray[(int) type];
    }
}
