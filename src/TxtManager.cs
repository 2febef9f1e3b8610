/*
 * Fills the attached Text, once at start, with the localized string keyed by txtKey.
 */
using UnityEngine;
using UnityEngine.UI;
public class TxtManager : MonoBehaviour {
	
	public int txtKey;
	// Use this for initialization
	void Start () {
		GetComponent<Text> ().text = LTLocalization.GetText (txtKey + "");
	}
	
}
