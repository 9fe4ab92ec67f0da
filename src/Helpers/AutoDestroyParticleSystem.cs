/*
 * Destroys its GameObject, and also the parent when DestroyParent is set, on the first frame in
 * which the ParticleSystem on the same object is not playing.
 */
using UnityEngine;

namespace Helpers
{
	public class AutoDestroyParticleSystem : MonoBehaviour
	{
        public bool DestroyParent = false;
        protected ParticleSystem _particleSystem;

		// Use this for initialization
		protected virtual void Start ()
        {
            _particleSystem = GetComponent<ParticleSystem>();
        }

        // Update is called once per frame
        protected virtual void Update ()
        {
            // A system that is not yet playing at its first Update is destroyed right away.
            if(_particleSystem.isPlaying)
            {
                return;
            }

            if(transform.parent != null && DestroyParent)
            {
                Destroy(transform.parent.gameObject);
            }

            Destroy(gameObject);  
        }
	}
}
