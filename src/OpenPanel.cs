/*
 * Makes its object a button that activates a set panel and plays an optional sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenPanel : MonoBehaviour {
    public GameObject panel;
    public AudioClip sound;

    private AudioSource audio;
    private Button button;

    private void Start() {
        button = GetComponent<Button>();
        // Adds a Button when none exists, so the listener below always has one.
        if (!button) {
            gameObject.AddComponent<Button>();
            button = GetComponent<Button>();
        }

        if (sound != null) {
            audio = gameObject.AddComponent<AudioSource>();
            audio.clip = sound;
        }

        button.onClick.AddListener(() => ShowPanel());
    }

    public void ShowPanel() {
        panel.SetActive(true);
        // audio exists only when sound was set before Start.
        if (sound != null) {
            audio.Play();
        }
    }
}
