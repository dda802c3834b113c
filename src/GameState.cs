/*
 * Runs one gameplay session. It spawns the chosen gun prefab, fires while the screen is held, and
 * ends the run when the gun drops below the camera's view; the camera follows the gun upward only.
 * A run goes from StartGameplay to Gameover, then either to SecondLife, which revives while
 * continues remain, or to EndGameplay, which destroys the gun. mGameIsRunning gates both Update
 * and FixedUpdate.
 */
using UnityEngine;

public class GameState : SingletonMono<GameState>
{
    public GameObject[] GunPrefabs;
    public GameObject EmptyGun;
    public GameObject BulletPrefab;
    public float CameraMoveSpeed;
    public Map MapGenerator;

    private const float CameraOffset = 2f;

    private BaseGun mGun;
    private bool mGameIsRunning;

    private int mCanContinue;
    private const int MaxContinue = 3;

    public BaseGun CurrentGun
    {
        get { return mGun; }
    }

    public bool CanContinue
    {
        get { return mCanContinue > 0; }
    }

    private void Start()
    {
        Application.targetFrameRate = 30;
    }

    public void StartGameplay(int id)
    {
        Vector3 p = Camera.main.transform.position;
        p.x = 0;
        p.y = 0;
        Camera.main.transform.position = p;

        mGun = Instantiate(GunPrefabs[id]).GetComponent<BaseGun>();
        MapGenerator.StartGameplay();

        mGameIsRunning = true;

        // Continues reset on each run; CanContinue stays true while this count is above zero.
        mCanContinue = MaxContinue;
    }

    public void PauseGameplay()
    {
        mGun.Pause();
    }

    public void ResumeGameplay()
    {
        mGun.UnPause();
    }

    public void EndGameplay()
    {
        MapGenerator.StopGameplay();
        mGameIsRunning = false;

        Destroy(mGun.gameObject);
    }

    public void Gameover()
    {
        mGameIsRunning = false;
        SingletonMono<UIManager>.Instance.ShowContinueMenu();
    }

    public void SecondLife()
    {
        mCanContinue--;

        mGun.transform.rotation = Quaternion.Euler(0, 0, 0);
        mGun.ForceStartPoint();

        // The revived gun is placed CameraOffset below the camera centre and paused, so it waits
        // until a held tap in Update unpauses it.
        Vector3 p = Camera.main.transform.position - new Vector3(0, CameraOffset, 0);
        p.z = 0;

        mGun.transform.position = p;

        mGameIsRunning = true;
        mGun.Pause();
    }

    // Update is called once per frame
    void Update ()
    {
        if (!mGameIsRunning)
        {
            return;
        }

        // The bottom of the orthographic view is camera y minus orthographicSize; falling past it
        // ends the run.
        if (mGun.transform.position.y < Camera.main.transform.position.y - Camera.main.orthographicSize)
        {
            Gameover();
        }
        else if (Input.GetMouseButton(0))
        {
            if (mGun.IsPause())
            {
                mGun.UnPause();
            }

            if (mGun.CanFire())
            {
                mGun.Fire();
            }
        }
    }

    void FixedUpdate()
    {
        if (!mGameIsRunning)
        {
            return;
        }

        Vector3 camPos = Camera.main.transform.position;
        //Move camera
        float d = mGun.transform.position.y - (camPos.y - CameraOffset);
        // Applied only while the gun is above camera y minus twice CameraOffset. The tracked point
        // sits CameraOffset below the camera and lerps toward the larger of the gun's y and
        // itself, so the camera only climbs. With camera y 10, gun y 9 and a lerp factor of 0.1,
        // the point moves from 8 toward 9 and reaches 8.1, so camera y becomes 10.1.
        if (d > -CameraOffset)
        {
            camPos.y = Mathf.Lerp(camPos.y - CameraOffset, Mathf.Max(mGun.transform.position.y, camPos.y - CameraOffset), Time.fixedDeltaTime*CameraMoveSpeed) + CameraOffset;
        }

        Camera.main.transform.position = camPos;
    }
}
