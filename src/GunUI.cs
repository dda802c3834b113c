/*
 * Holds one gun card's stats for the selection list and scales the card up as it nears the
 * screen's horizontal centre.
 */
using UnityEngine;
using UnityEngine.UI;

public class GunUI : MonoBehaviour
{
    public string GunName;
    public int Weight;
    public int FireRate;

    public int MaxBullet;

    public string GunPrefab;

    public static float[] sFireRate = new float[] {0.45f,0.2f,0.1f};

    private float MaxScale = 1.5f;

    // Update is called once per frame
    void Update()
    {
        // Example: 30 pixels off centre gives t = (30-10)/40 = 0.5, so the scale is 1.25. Within
        // 10 pixels it is 1.5, and from 50 on it is 1.
        var delta = Mathf.Abs(transform.position.x - Screen.width/2f);

        if (delta <= 10)
        {
            transform.localScale = new Vector3(MaxScale,MaxScale);
        }
        else if (delta < 50)
        {
            transform.localScale = Vector3.Lerp(new Vector3(MaxScale,MaxScale),new Vector3(1,1),(delta - 10)/40f);
        }
        else
        {
            transform.localScale = new Vector3(1,1);
        }
    }
}
