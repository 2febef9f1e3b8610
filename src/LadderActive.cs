/*
 * Lets other code show or hide the ladder's own game object.
 */
using UnityEngine;

public class LadderActive : MonoBehaviour {

    public void SetActive()
    {
        gameObject.SetActive(true);
    }

    public void SetDeActive()
    {
        gameObject.SetActive(false);
    }
}
