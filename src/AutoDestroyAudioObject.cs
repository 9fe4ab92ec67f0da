/*
 * Adds an AudioSource in Awake. Once Play has been called and the source stops playing, Update
 * destroys the whole GameObject. setAudioSource also names the object after the clip.
 */
using UnityEngine;

public class AutoDestroyAudioObject : MonoBehaviour
{
    private AudioSource audioSource;
    private bool isPlay = false;
    void Awake()
    {
        audioSource = gameObject.AddComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // isPlay keeps an object that was never played alive, since isPlaying is false before
        // Play.
        if (audioSource.isPlaying ||!isPlay)
        {
            return;
        }
        Destroy(gameObject);  
    }

    public void setAudioSource(AudioClip audioClip)
    {
        audioSource.clip = audioClip;
        gameObject.name = audioClip.name;
    }

    public void Play(){
        audioSource.Play();
        isPlay = true;
    }
}
