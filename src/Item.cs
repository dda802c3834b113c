/*
 * Pickup placed in the level. When a collider on the Gun layer enters its trigger, it applies its
 * effect, spawns an optional effect object for two seconds and destroys itself.
 */
using System;
using UnityEngine;

public class Item : MonoBehaviour
{
    public enum eItemType
    {
        Gold,
        Bullet,
        ScoreLine,
        SpeedBuff,
    }

    public eItemType Type;

    public GameObject FXPrefab;

    // Use this for initialization
    void Start()
    {
        switch (Type)
        {
            case eItemType.Gold:
                // Starts the coin spin at a random normalized time so that neighbouring coins do
                // not turn in step.
                GetComponent<Animator>().Play("CoinRotate",-1,UnityEngine.Random.Range(0f,1f));
                break;

            case eItemType.Bullet:
                
                break;
            
            case eItemType.SpeedBuff:
                
                break;
        }
    }
    
    void OnTriggerEnter(Collider other)
    {
        // Anything outside the Gun layer is ignored, and the pickup stays in place.
        if (other.gameObject.layer == LayerMask.NameToLayer("Gun"))
        {
            // ScoreLine has no case here, so such an item only spawns its effect and disappears.
            switch (Type)
            {
                case eItemType.Gold:
                    Singleton<FlipGunDataManager>.Instance.AddGold(1);
                    SingletonMono<SoundManager>.Instance.PlaySFX(SoundManager.SOUND_SFX.COLLECT_COIN);
                    break;
            
                case eItemType.Bullet:
                    SingletonMono<GameState>.Instance.CurrentGun.ReloadBullet();
                    break;
            
                case eItemType.SpeedBuff:
                    SingletonMono<SoundManager>.Instance.PlaySFX(SoundManager.SOUND_SFX.COLLECT_SPEED);
                    SingletonMono<GameState>.Instance.CurrentGun.SpeedBuff();
                    break;
            }

            if (FXPrefab != null)
            {
                var fx = Instantiate(FXPrefab,transform.position,Quaternion.identity);
                Destroy(fx,2);
            }
            
            Destroy(gameObject);
        }
    }
}
