/*
 * Turns a ScrollRect into a circular stick pad: after each normal drag, content farther out than
 * half the rect's width is pulled back onto that circle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class ScrollCircle : ScrollRect {
    protected float mRadius;
    protected override void Start()
    {
        base.Start();

        mRadius = (transform as RectTransform).sizeDelta.x * 0.5f;
    }
    public override void OnDrag(PointerEventData eventData)

    {
        base.OnDrag(eventData);
        var contentPosition = content.anchoredPosition;

        if (contentPosition.magnitude > mRadius)
        {

            // For example, with radius 50 and content at (60, 80), length 100 is scaled down to
            // (30, 40).
            contentPosition = contentPosition.normalized * mRadius;

            SetContentAnchoredPosition(contentPosition);
        }
    }
}
