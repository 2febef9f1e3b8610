/*
 * Shows the object, or hides only its sprite by clearing it.
 */
using UnityEngine;

public class SpriteActive : MonoBehaviour {

    public void SetActive()
    {
        gameObject.SetActive(true);
    }

    public void SetDeActive()
    {
        transform.GetComponent<SpriteRenderer>().sprite = null;
    }
}
