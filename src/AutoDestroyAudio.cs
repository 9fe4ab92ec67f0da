/*
 * Start creates a separate GameObject at the scene root, adds an AutoDestroyAudioObject loaded
 * with audioClip, and forwards Play to it. Because that object has no parent, destroying this
 * component's object does not remove it; destroy does that explicitly.
 */
using UnityEngine;

public class AutoDestroyAudio : MonoBehaviour
{
    public AudioClip audioClip;
    private GameObject gameObjectAudio;
    private AutoDestroyAudioObject autoDestroyAudioObject;
	// Use this for initialization
	void Start ()
    {
        gameObjectAudio = new GameObject();
        gameObjectAudio.transform.parent = null;
        autoDestroyAudioObject = gameObjectAudio.AddComponent<AutoDestroyAudioObject>();
        autoDestroyAudioObject.setAudioSource(audioClip);
    }

    public void Play()
    {
        // Needs Start to have run, since the audio object is created there.
        autoDestroyAudioObject.Play();
    }

    public void destroy()
    {
        // The audio object destroys itself once a played sound ends.
        if (autoDestroyAudioObject != null)
        {
            Destroy(autoDestroyAudioObject.gameObject);
        }
    }
}
