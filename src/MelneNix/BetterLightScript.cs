using UnityEngine;

namespace MelneNix {
	/////////////////
	// BULLET LIGHT//
	/////////////////
	//Kills attached light after specified time
	public class BetterLightScript : MonoBehaviour {
		private Light li;
		private float initIntensity;
		[Header("Seconds to dim the light")]
		public float life = 0.2f;
		public bool killAfterLife = true;

		// Use this for initialization
		void Start () {
			if ( gameObject.GetComponent<Light>() ) {
				li = gameObject.GetComponent<Light>();
				initIntensity = li.intensity;
			}
			else {
				print("No light object found on " + gameObject.name);
			}
		}
		
		// Update is called once per frame
		void Update () {
			// Checks for the Light each frame, so removing the Light stops the fade.
			if ( gameObject.GetComponent<Light>() ) {
				// Drops by initIntensity every life seconds. Intensity 8 with life 0.2 reaches 0
				// after 0.2 s.
				li.intensity = li.intensity - (initIntensity * (Time.deltaTime / life)); //dim the light using linear function
				// With killAfterLife off, the object stays and the intensity keeps decreasing
				// every frame.
				if (killAfterLife && li.intensity <= 0.0f) {
					Destroy(gameObject);	
				}
			}
		}
	}

}
