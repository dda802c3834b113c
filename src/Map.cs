/*
 * Stacks random level sections upward as the camera climbs. Sections come from the easy, normal or
 * hard pool according to the score, and the same prefab never appears twice in a row. Sections are
 * added while the camera nears the stacked top and destroyed once far below it. The score follows
 * the camera's height.
 */
using System.Collections.Generic;
using UnityEngine;

public class Map : MonoBehaviour
{
    public float EasyEnd = 150;
    public float NormalEnd = 300;

    public GameObject[] EasySection;
    public GameObject[] NormalSection;
    public GameObject[] HardSection;

    private const float ScoreRatio = 3.2f;
    private int mCurrentScore;
    private GameObject mLastPrefab;

    private List<GameObject> mSectionHolder = new List<GameObject>();

    private float CurrentYPos;
    private float CameraLength = 16;

    private bool mStarted = false;

    public void StartGameplay()
    {
        mLastPrefab = null;
        CurrentYPos = 0;
        mCurrentScore = 0;

        AddSection();

        mStarted = true;
    }

    public void StopGameplay()
    {
        mStarted = false;
        while (mSectionHolder.Count > 0)
        {
            var removed = mSectionHolder[0];
            mSectionHolder.RemoveAt(0);

            Destroy(removed);
        }
    }

    void Update()
    {
        if (!mStarted)
            return;
        
        // Adds a section when the camera is within 24 units (1.5 × 16) of the top. For example,
        // with the top at 40, a camera at 17 triggers one.
        if (Camera.main.transform.position.y > CurrentYPos - 1.5f*CameraLength)
        {
            AddSection();
        }
        
        // Score. 
        mCurrentScore = Mathf.RoundToInt(Camera.main.transform.position.y / ScoreRatio);
        SingletonMono<UIManager>.Instance.SetScore(mCurrentScore);
    }

    public void AddSection()
    {
        GameObject section = null;

        do
        {
            section = mCurrentScore < EasyEnd ? EasySection[Random.Range(0,EasySection.Length)] : 
                mCurrentScore < NormalEnd ? NormalSection[Random.Range(0, NormalSection.Length)] : HardSection[Random.Range(0,HardSection.Length)];
        } while (section == mLastPrefab);

        mLastPrefab = section;
        var obj = Instantiate(section, transform);

        // Each section prefab carries a child named MapSize whose sprite height sets the section's
        // height. The child is destroyed once measured.
        var mapSize = obj.transform.Find("MapSize");

        var height = mapSize.GetComponent<SpriteRenderer>().bounds.size.y;

        // Centres the section half its height above the current top. Example: height 10 at top 20
        // gives y 25 and a new top of 30.
        obj.transform.localPosition = new Vector3(0,CurrentYPos + height/2,0);
        CurrentYPos += height;
        
        Destroy(mapSize.gameObject);

        mSectionHolder.Add(obj);
        // Destroys the oldest sections first while their centre lies 24 or more units below the
        // camera. It stops at the first section still in range.
        while (mSectionHolder.Count > 0)
        {
            var s = mSectionHolder[0];
            if (Camera.main.transform.position.y - CameraLength*1.5f < s.transform.position.y)
                break;

            mSectionHolder.RemoveAt(0);
            Destroy(s);
        }
    }
}
