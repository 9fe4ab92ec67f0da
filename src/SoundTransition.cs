/*
 * Plays one clip through an AudioSource added at runtime and removes its object when playback
 * ends. playSound starts the source, marks it as started and keeps the object across scene loads.
 * From then on, Update destroys the object on the first frame the source is no longer playing.
 */
using UnityEngine;

public class SoundTransition : MonoBehaviour
{
    public AudioClip sound;
    private AudioSource soundSource;
    private bool isInit;
    void Start()
    {
        // setSound and playSound may have run before Start; their source and state stay.
        if (soundSource != null)
        {
            return;
        }
        isInit = false;
        if (sound != null)
        {

            soundSource = gameObject.AddComponent<AudioSource>();
            soundSource.clip = sound;

        }
    }

    void Update()
    {
        if (sound == null)
        {
            return;
        }

        if (isInit)
        {
            if (!soundSource.isPlaying)
            {
                Destroy(gameObject);
            }

        }
    }

    public void setSound(AudioClip sound)
    {
        // Each call adds another AudioSource, and playOnAwake is off so the clip waits for
        // playSound.
        soundSource = gameObject.AddComponent<AudioSource>();
        soundSource.playOnAwake = false;
        soundSource.clip = sound;
        this.sound = sound;
    }

    public void playSound()
    {
        if (sound != null)
        {
            soundSource.Play();
            isInit = true;
            DontDestroyOnLoad(gameObject);

        }
    }
}
