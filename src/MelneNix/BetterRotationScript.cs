using UnityEngine;

namespace MelneNix {
	/////////////////////
	// BETTER ROTATION //
	/////////////////////
	//Allows for local or world rotation of object

	public class BetterRotationScript : MonoBehaviour {

		public enum spaceEnum {
			Local,
			World
		}
		public spaceEnum rotateSpace;
		[Header("Rotate axises by degrees per second")]
		public Vector3 rotateVector = new Vector3();

		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
			if(rotateSpace == BetterRotationScript.spaceEnum.Local) { //rotate on local space
				// Rotate defaults to local space. rotateVector is in degrees per second, so
				// (0,90,0) turns a quarter per second.
				transform.Rotate( (rotateVector * Time.deltaTime) );
			}
			if(rotateSpace == BetterRotationScript.spaceEnum.World) { //rotate on world space
				transform.Rotate( (rotateVector * Time.deltaTime), Space.World );
			}
		}
	}

}
