/*
 * Spawns the chosen effect at this object's position and destroys it after loopTimeLimit seconds.
 * It then spawns it again, repeating while the component runs.
 */
using UnityEngine;
using System.Collections;

namespace MelneNix
{
    public class loopScript : MonoBehaviour
    {
        public GameObject chosenEffect;
        public float loopTimeLimit = 2.0f;


        // Use this for initialization
        private void Start()
        {
            PlayEffect();
        }

        public void PlayEffect()
        {
            StartCoroutine("EffectLoop");
        }


        private IEnumerator EffectLoop()
        {
            var effectPlayer = Instantiate(chosenEffect, transform.position, transform.rotation);
            yield return new WaitForSeconds(loopTimeLimit);
            Destroy(effectPlayer);
            // Repeats by starting a new coroutine. Each extra PlayEffect call starts another
            // independent loop.
            PlayEffect();
        }
    }
}
