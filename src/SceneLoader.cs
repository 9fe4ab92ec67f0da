/*
 * Fades an image in and out while waiting, then loads a scene asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoader : MonoBehaviour {
    private bool loadScene = false;
    [SerializeField] private int scene;
    [SerializeField] private Image loadingText;

    void Start() {
        loadScene = true;
        StartCoroutine(LoadNewScene());
    }

    void Update() {
        if (loadScene == true) {
            // Alpha rises from 0 to 1 and back, one full cycle every two seconds.
            loadingText.color = new Color(loadingText.color.r, loadingText.color.g, loadingText.color.b, Mathf.PingPong(Time.time, 1));
        }
    }

    IEnumerator LoadNewScene() {
        yield return new WaitForSeconds(1.5f);
        // scene is a build index; the coroutine runs until loading is done.
        AsyncOperation async = Application.LoadLevelAsync(scene);

        while (!async.isDone) {
            yield return null;
        }
    }
}
