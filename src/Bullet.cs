/*
 * Moves the bullet each frame by its direction times fifty units per second, and destroys it once
 * no camera renders it.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    private Vector3 Direction;

    public void SetDirection(Vector3 _dir)
    {
        Direction = _dir;
    }

	// Update is called once per frame
	void Update ()
	{
	    transform.position += Direction*Time.deltaTime*50;
	}

    void OnBecameInvisible()
    {
        Destroy(gameObject);
    }
}
