using UnityEngine;

/// <summary>
/// A gun flipped upward by its own recoil. The barrel runs from the gun's centre to its muzzle; the
/// Rigidbody's mass is the gun's weight.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class BaseGun : MonoBehaviour
{
    public int MaxBullet = 10;
    /// <summary>
    /// Level 1 to 3, an index into GunUI.sFireRate.
    /// </summary>
    public int FireRate = 1;
    public float RecoilForce = 8;
    /// <summary>
    /// Clockwise, so a barrel that points down turns further round.
    /// </summary>
    public float SpinForce = 2;
    public float SpeedBuffForce = 10;
    public Transform Muzzle;
    public GunSpotLight SpotLight;

    private Rigidbody mBody;
    private int mCurrentBullet;
    private float mLastFireTime = float.MinValue;
    private bool mPaused;
    private Vector3 mPausedVelocity;
    private Vector3 mPausedAngularVelocity;

    void Awake()
    {
        mBody = GetComponent<Rigidbody>();
    }

    void Start()
    {
        // A new gun waits like a second life: still, full and paused until the first press.
        ForceStartPoint();
        Pause();
    }

    public void Pause()
    {
        mPaused = true;
        mPausedVelocity = mBody.velocity;
        mPausedAngularVelocity = mBody.angularVelocity;
        mBody.isKinematic = true;
    }

    public void UnPause()
    {
        mPaused = false;
        mBody.isKinematic = false;
        mBody.velocity = mPausedVelocity;
        mBody.angularVelocity = mPausedAngularVelocity;
    }

    public bool IsPause()
    {
        return mPaused;
    }

    public bool CanFire()
    {
        return !mPaused && mCurrentBullet > 0 && Time.time - mLastFireTime >= GunUI.sFireRate[FireRate - 1];
    }

    public void Fire()
    {
        mCurrentBullet--;
        mLastFireTime = Time.time;

        Vector3 barrel = (Muzzle.position - transform.position).normalized;
        var bullet = Instantiate(SingletonMono<GameState>.Instance.BulletPrefab, Muzzle.position, transform.rotation);
        bullet.GetComponent<Bullet>().SetDirection(barrel);

        // The recoil pushes the gun back along the barrel and spins it.
        mBody.AddForce(-barrel * RecoilForce, ForceMode.Impulse);
        mBody.AddTorque(new Vector3(0, 0, -SpinForce), ForceMode.Impulse);

        SpotLight.OnFire();
        SingletonMono<UIManager>.Instance.FireFade();
        SingletonMono<UIManager>.Instance.SetCurrentBullet(mCurrentBullet, MaxBullet);
    }

    public void ForceStartPoint()
    {
        mBody.velocity = Vector3.zero;
        mBody.angularVelocity = Vector3.zero;
        ReloadBullet();
    }

    public void ReloadBullet()
    {
        mCurrentBullet = MaxBullet;
        SingletonMono<UIManager>.Instance.SetCurrentBullet(mCurrentBullet, MaxBullet);
    }

    public void SpeedBuff()
    {
        mBody.AddForce(Vector3.up * SpeedBuffForce, ForceMode.Impulse);
    }
}
