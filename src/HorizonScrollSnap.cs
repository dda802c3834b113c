/*
 * After a vertical drag ends, eases the content's y position to the nearest multiple of
 * ElementHeightSize. A new press cancels the easing.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class HorizonScrollSnap : MonoBehaviour
{
    public float ElementHeightSize = 1;
   
    private ScrollRect mScrollRect;
    private RectTransform mContent;

    private bool mLerp = false;
    private float mLerpTarget;

    // Use this for initialization
    void Start()
    {
        mScrollRect = GetComponent<ScrollRect>();
        mContent = mScrollRect.content;
    }

    void Update()
    {
        if (!mLerp)
            return;

        var position = mContent.localPosition;

        // Moves a share of the remaining gap each frame, so the motion slows near the target and
        // stops within 0.001.
        position.y = Mathf.Lerp(position.y, mLerpTarget, 10f * Time.deltaTime);
        if (Mathf.Abs(position.y -  mLerpTarget) < 0.001f)
            mLerp = false;
        mContent.localPosition = position;
    }

    public void EndDrap()
    {
        if (mScrollRect.vertical)
        {
            mLerp = true;


            // Example: with size 100 and y 260, rounding gives index 3 and target 300. A negative
            // index clamps to 0.
            mLerpTarget = Mathf.Max(0,Mathf.RoundToInt(mContent.localPosition.y / ElementHeightSize)) * ElementHeightSize;
        }
    }

    public void PointerDown()
    {
        mLerp = false;
    }
}
