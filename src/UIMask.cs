/*
 * Full-screen coloured overlay placed under popups. A static counter tracks how many masks are
 * enabled, and Instance points at the most recently awakened one.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMask : MonoBehaviour
{
    public static int maskCounter = 0;

    public static UIMask Instance;

    void Awake()
    {
        Instance = this;
    }
    void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// Counting on enable and disable means hiding a mask, not only destroying it, lowers
    /// maskCounter.
    /// </summary>
    void OnEnable()
    {
        maskCounter++;
    }

    void OnDisable()
    {
        maskCounter--;
    }

    public static UIMask Create(Color color)
    {
        GameObject origin = Resources.Load("View/Common/mask") as GameObject;
        GameObject maskObj = GameObject.Instantiate(origin);

        RectTransform rectTransform = maskObj.GetComponent<RectTransform>();
        // Found by name here, whereas DistanceInfo finds UIRoot by tag.
        rectTransform.SetParent(GameObject.Find("UIRoot").transform);
        rectTransform.localScale = Vector3.one;
        rectTransform.localPosition = Vector3.zero;

        // Zero offsets make the rect's edges match its anchors, so it fills whatever area the
        // prefab's anchors span within UIRoot.
        rectTransform.offsetMax = Vector2.zero;
        rectTransform.offsetMin = Vector2.zero;
        rectTransform.GetComponent<Image>().color = color;

        return maskObj.GetComponent<UIMask>();
    }
}
