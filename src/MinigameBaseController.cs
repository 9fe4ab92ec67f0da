/*
 * Abstract base for minigame controllers: subclasses supply Init, Restart and Exit, while the base
 * caches this object's AudioSource and plays clips on it.
 */
using UnityEngine;

public abstract class MinigameBaseController : MonoBehaviour
{
    public GameObject minigamePanel;
    protected AudioSource audioSource;

    public abstract void Init();
    public abstract void Restart();
    public abstract void Exit();

    void Start()
    {
        this.audioSource = base.GetComponent<AudioSource>();
    }

    public float playAudioClip(AudioClip audioClip)
    {
        // Fetches the source here too, for calls made before Start has run.
        if(this.audioSource == null)
        {
            this.audioSource = base.GetComponent<AudioSource>();
        }
        this.audioSource.clip = audioClip;
        this.audioSource.Play();
        // Returns the clip's length in seconds.
        return this.audioSource.clip.length;
    }
}
