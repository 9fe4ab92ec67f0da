/*
 * Drives one DOTween tween on this transform, chosen in Start by typeAnimation: a move along X or
 * Y, a rotation about Z, or a uniform scale. A move runs in two stages. A half-duration leg goes
 * to one end of the range, and its OnComplete callback builds the full-duration tween toward the
 * other end and applies setConfig. Rotation and scale tweens get setConfig at once. The tweener
 * field holds the latest tween, so Pause and Play act on whichever stage is current.
 */
using UnityEngine;
using DG.Tweening;

public class AnimateGameObject : MonoBehaviour
{
    public enum TypeAnimation { Transition, Rotation, Scale };
    public enum OrientationType { X, Y };

    public TypeAnimation typeAnimation = TypeAnimation.Transition;
    public AutoPlay autoPlay = AutoPlay.All;

    
    public Ease ease = Ease.Linear;
    public float duration = 1;
    public float delay = 0;
    public bool playInit = true;
    public bool repeat = false;
    public int loops = 2;
    public bool infinite = false;
    public bool localAnimation = false;
    public LoopType loopType = LoopType.Restart;

    public bool invertedInit = false;
    /*Transition*/
    public float transitionRange = 0;
    public OrientationType transitionOrientation = OrientationType.X;
    /*Rotation*/
    public float rotationRange = 0;
    public RotateMode rotateMode;
    /*Scale*/
    public float scale = 1.5f;

    /// <summary>
    /// Reassigned when the first move leg completes, so Pause or Play called before then act on
    /// that leg.
    /// </summary>
    private Tweener tweener;

    // Use this for initialization
    void Start()
    {
        DOTween.Init();
        switch (typeAnimation)
        {
            case TypeAnimation.Transition:
                


                // A Vector2 drops z; only x or y is read below.
                Vector2 position;
                if(!localAnimation)
                {
                    position = transform.position;
                }else
                {
                    position = transform.localPosition;
                }
                if (transitionOrientation == OrientationType.X)
                {
                    float totalX = position.x;
                    
                    // Starting at x = 10 with transitionRange 4, the first leg heads for 12 (or 8
                    // with invertedInit), half the range away, in half the duration.
                    totalX += transitionRange / 2f * (invertedInit?-1:1);

                    if (!localAnimation)
                    {
                        // This half-duration leg is stored in tweener so Pause and Play reach it,
                        // but loops, delay, id and the playInit pause from setConfig do not apply to
                        // it.
                        tweener = transform.DOMoveX(totalX, duration / 2f).SetEase(ease).OnComplete(continueTransitionAnimX);
                    }
                    else
                    {
                        tweener = transform.DOLocalMoveX(totalX, duration / 2f).SetEase(ease).OnComplete(continueTransitionAnimX);
                    }
                    
                }
                else if (transitionOrientation == OrientationType.Y)
                {
                    float totalY = position.y;
                    totalY += transitionRange / 2f * (invertedInit ? -1 : 1);
                    if (!localAnimation)
                    {
                        tweener = transform.DOMoveY(totalY, duration / 2f).SetEase(ease).OnComplete(continueTransitionAnimY);
                    }
                    else
                    {
                        tweener = transform.DOLocalMoveY(totalY, duration / 2f).SetEase(ease).OnComplete(continueTransitionAnimY);
                    }
                    
                }
                break;
            case TypeAnimation.Rotation:
                // The target keeps only z, which is the current angle plus rotationRange, negated
                // with invertedInit; x and y are set to zero, so any existing x or y rotation is
                // tweened to zero.
                tweener = transform.DORotate(new Vector3(0, 0, transform.rotation.eulerAngles.z + (rotationRange * (invertedInit?-1:1))), duration, rotateMode);
                setConfig();
                break;
            case TypeAnimation.Scale:
                
                // A float passed to DOScale sets all three axes to that absolute size, not a
                // factor of the current size.
                tweener = transform.DOScale(scale, duration); 
                setConfig();
                break;
        }
    }

    void continueTransitionAnimX()
    {

        float totalX;
        if (!localAnimation)
        {
            totalX = transform.position.x;
        }
        else
        {
            totalX = transform.localPosition.x;
        }
        // From the end of the first leg this moves the full range back. With x = 12 and range 4
        // the target is 8, so both ends sit symmetrically around the start at 10.
        totalX += transitionRange * (invertedInit ? 1 : -1);
        if (!localAnimation)
        {
            tweener = transform.DOMoveX(totalX, duration);
        }
        else
        {
            tweener = transform.DOLocalMoveX(totalX, duration);
        }
        setConfig();

    }

    void continueTransitionAnimY()
    {

        float totalY;
        if (!localAnimation)
        {
            totalY = transform.position.y;
        }
        else
        {
            totalY = transform.localPosition.y;
        }
        totalY += transitionRange * (invertedInit ? 1 : -1);

        if (!localAnimation)
        {
            tweener = transform.DOMoveY(totalY, duration);
        }
        else
        {
            tweener = transform.DOLocalMoveY(totalY, duration);
        }
        setConfig();

    }

    /// <summary>
    /// Applies the shared settings to whatever tweener currently holds, so it must run right after
    /// tweener is reassigned.
    /// </summary>
    void setConfig()
    {
        tweener.SetEase(ease);
        if (repeat)
        {
            // A loop count of -1 makes DOTween repeat without end.
            tweener.SetLoops((infinite?-1:loops),loopType);
        }
        if(delay>0)
        {
            tweener.SetDelay(delay);
        }
        // Tags the tween with the object's name, so DOTween's id-based calls can address it.
        tweener.SetId("general_" + gameObject.name);
        // Keeping the tween alive after it completes lets Play restart it more than once.
        tweener.SetAutoKill(false);
        // With playInit false the tween is created paused and waits for Play.
        if(!playInit)
        {
            tweener.Pause();
        }
    }

    public void Pause()
    {
        tweener.Pause();
    }

    public void Play()
    {
        // Play unpauses and Restart rewinds, so each call replays from the beginning.
        tweener.Play();
        // Restart(true) replays the delay too.
        tweener.Restart(true);
    }

}
