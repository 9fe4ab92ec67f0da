using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen overlay: BeginFade covers the screen over fadeTime, runs the fade-out callback, then
/// uncovers it again.
/// </summary>
public class FadeLocalTransition : MonoBehaviour
{
    public float fadeTime = 0.5f;
    private Action fadeOutCallback;

    /// <summary>
    /// Sets the one callback of the next fades; a later call replaces it.
    /// </summary>
    public void onFadeOut(Action callback)
    {
        fadeOutCallback = callback;
    }

    public void BeginFade()
    {
        StartCoroutine(fade());
    }

    IEnumerator fade()
    {
        for (float time = 0; time < fadeTime; time += Time.deltaTime)
        {
            setAlpha(time / fadeTime);
            yield return null;
        }
        setAlpha(1);
        if (fadeOutCallback != null)
        {
            fadeOutCallback();
        }
        for (float time = 0; time < fadeTime; time += Time.deltaTime)
        {
            setAlpha(1 - time / fadeTime);
            yield return null;
        }
        setAlpha(0);
    }

    void setAlpha(float alpha)
    {
        Image overlay = GetComponent<Image>();
        overlay.color = new Color(overlay.color.r, overlay.color.g, overlay.color.b, alpha);
    }
}
