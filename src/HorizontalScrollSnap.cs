/*
 * Snaps a horizontal gun list to one element and pushes the selected gun's name, weight, fire rate
 * and bullet count to the UIManager every frame. PointerDown marks a press and stops the easing.
 * EndDrap acts only after such a press: it picks the target index from the content's x position,
 * and Update then eases toward it. The index starts at 0 and is clamped to the child count read at
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class HorizontalScrollSnap : MonoBehaviour
{
    public float ElementWidthSize = 1;

    private ScrollRect mScrollRect;
    private RectTransform mContent;

    private bool mLerp = false;
    private int mLerpTargetIndex = 0;

    private int MaxContent;

    private bool IsPointDown = false;

    // Use this for initialization
    void Start()
    {
        mScrollRect = GetComponent<ScrollRect>();
        mContent = mScrollRect.content;

        MaxContent = mContent.childCount;
    }

    void Update()
    {
        if (mLerp)
        {
            var position = mContent.localPosition;

            // Puts the chosen element's centre at offset 166.5. With width 100, index 0 gives a
            // target of 116.5 and index 2 gives -83.5.
            var target = -(mLerpTargetIndex + 0.5f) * ElementWidthSize + 166.5f;

            position.x = Mathf.Lerp(position.x, target, 10f * Time.deltaTime);

            if (Mathf.Abs(position.x - target) < 0.001f)
            {
                position.x = target;
                mLerp = false;
            }

            mContent.localPosition = position;
        }

        // Runs every frame, whether easing or not, so the displayed stats follow the target index,
        // not the element currently in view.
        SingletonMono<UIManager>.I.OnSelectedGun(mLerpTargetIndex);
        
        var current = mContent.GetChild(mLerpTargetIndex).GetComponent<GunUI>();

        SingletonMono<UIManager>.I.GunNameText.text = current.GunName;
        SingletonMono<UIManager>.I.SetUIWeight(current.Weight);
        SingletonMono<UIManager>.I.SetUIFireRate(current.FireRate);
        SingletonMono<UIManager>.I.BulletNumText.text = current.MaxBullet.ToString();
    }

    public void EndDrap()
    {
        if (!IsPointDown)
            return;

        IsPointDown = false;

        if (mScrollRect.horizontal)
        {
            mLerp = true;

            // Truncates the distance to an index and clamps it to 0..MaxContent-1; a drag right of
            // the first element gives a negative distance.
            mLerpTargetIndex = Mathf.Min(Mathf.Max((int)((166.5f - mContent.localPosition.x) / ElementWidthSize),0),MaxContent - 1);
        }
    }

    public void PointerDown()
    {
        IsPointDown = true;
        mLerp = false;
    }
}
