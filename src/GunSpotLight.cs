/*
 * Flashes the attached light on OnFire, tweening its intensity from 80 down to 0 over 0.3 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class GunSpotLight : MonoBehaviour {

    private Light mLight;
	
	// Use this for initialization
	void Start () {
	    mLight = GetComponent<Light>();
	}

    public void OnFire()
    {
        DOTween.To((x) => { mLight.intensity = x; },80,0,0.3f);
    }
}
