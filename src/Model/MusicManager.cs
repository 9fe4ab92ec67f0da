using UnityEngine;

namespace Model
{
    /// <summary>
    /// Plays one of its tracks at a time on its own looping AudioSource.
    /// </summary>
    public class MusicManager : MonoBehaviour
    {
        public static MusicManager instance;
        public AudioClip[] tracks;
        private AudioSource audioSource;

        void Awake()
        {
            instance = this;
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.loop = true;
        }

        /// <summary>
        /// Switches to tracks[index] after delay seconds; a track that is already on keeps playing.
        /// </summary>
        public void playTrack(int index, float delay = 0)
        {
            if (audioSource.clip == tracks[index] && audioSource.isPlaying)
            {
                return;
            }
            audioSource.clip = tracks[index];
            audioSource.PlayDelayed(delay);
        }

        public void playDefaultTrack(float delay)
        {
            playTrack(0, delay);
        }
    }
}
