/*
 * Slides its object in from one screen away on start and back out on hide, using DOTween moves.
 * Start records the resting position and adds an audio source for each sound that is set, then
 * calls show, which offsets the object in the enter direction and tweens it back to rest. hide
 * snaps to rest, ends the current tween and tweens toward an offset in the exit direction.
 * forceHide then runs onCompleteExit, deactivates the object and restores its position. runAgain
 * makes OnEnable replay the entrance whenever the object is activated again.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class ModalAnimation : MonoBehaviour {
    public float delay;

    public Ease enterEase;

    public AnimationDirection enterDirection;

    public float enterDuration;

    public AudioClip enterSound;

    public Ease exitEase;

    public AnimationDirection exitDirection;

    public float exitDuration;

    public AudioClip exitSound;

    public UnityEvent onCompleteExit;

    private AudioSource enterAudio;
    private AudioSource exitAudio;

    private Tweener tweener;
    private bool runAgain;
    private Vector2 transformPositionOrigin;

    public enum AnimationDirection {
        Top,
        Right,
        Bottom,
        Left
    }

    private void Start() {
        // Read only here; every tween and reset returns to this point.
        transformPositionOrigin = transform.position;
        if (enterSound != null) {
            enterAudio = gameObject.AddComponent<AudioSource>();
            enterAudio.clip = enterSound;
            enterAudio.playOnAwake = false;
        }

        if (exitSound != null) {
            exitAudio = gameObject.AddComponent<AudioSource>();
            exitAudio.clip = exitSound;
            exitAudio.playOnAwake = false;
        }

        show();
    }

    private void show() {
        Vector2 pos = transform.position;
        // With rest at (400, 300) on an 800 by 600 screen, Top starts the entrance at (400, 900).
        var newPos = getNewPosition(pos, enterDirection);
        transform.position = newPos;

        tweener = transform.DOMove(transformPositionOrigin, enterDuration);
        tweener.SetId("general_ui_" + gameObject.name);
        tweener.SetEase(enterEase);
        tweener.OnComplete(isEntranceComplete);

        // Only the entrance is delayed; hide starts at once.
        if (delay > 0) {
            tweener.SetDelay(delay);
        }

        if (enterAudio != null) {
            enterAudio.Play();
        }
    }

    private void isEntranceComplete() {
        runAgain = true;
    }

    /// <summary>
    /// Offsets by one full screen in pixels; an unmatched value returns the position unchanged.
    /// </summary>
    Vector2 getNewPosition(Vector2 position, AnimationDirection animDirection) {
        var pos = position;
        switch (animDirection) {
            case AnimationDirection.Top:
                pos.y += Screen.height;
                break;
            case AnimationDirection.Right:
                pos.x += Screen.width;
                break;
            case AnimationDirection.Bottom:
                pos.y -= Screen.height;
                break;
            case AnimationDirection.Left:
                pos.x -= Screen.width;
                break;
        }

        return pos;
    }

    /// <summary>
    /// On first activation this runs before Start while runAgain is false, so the entrance plays
    /// only once.
    /// </summary>
    private void OnEnable() {
        if (runAgain) {
            show();
        }
    }

    public void hide() {
        Vector2 pos = transform.position;
        // The offset is taken from where the object is at the call, before the snap below.
        var newPos = getNewPosition(pos, exitDirection);

        if (exitAudio != null) {
            exitAudio.Play();
        }

        transform.position = transformPositionOrigin;

        // Ends an entrance still running or waiting its delay, so it cannot move the panel again.
        tweener.Kill();
        tweener = transform.DOMove(newPos, exitDuration);
        tweener.SetId("general_ui_" + gameObject.name);
        tweener.OnComplete(forceHide);
        tweener.SetEase(exitEase);
    }

    private void forceHide() {
        runAgain = true;

        onCompleteExit.Invoke();
        gameObject.SetActive(false);
        // Restored after deactivation so the next show offsets from rest.
        transform.position = transformPositionOrigin;
    }
}
