/*
 * Animates a UI element with DOTween. It has the same transition, rotation and scale modes as the
 * game-object animator, plus an Entrance mode that slides the element in from one screen edge or
 * out to it, using world position. The Transition mode works on local position and uses the
 * two-stage scheme: a half-range, half-duration leg whose OnComplete builds the full-range tween
 * and calls setConfig. With transitionBackEffect, invertSprite mirrors the object when the return
 * leg starts and at the end of each later loop cycle. When a non-repeating tween finishes,
 * isComplete sets runAgain, and OnEnable then calls Start so the animation replays on the next
 * enable.
 */
using UnityEngine;
using DG.Tweening;

public class AnimateUI : MonoBehaviour
{
    public enum TypeAnimation { Entrance, Transition, Rotation, Scale };
    public enum EntranceDirection { Top, Right, Bottom, Left };
    public enum EntranceOrientation { In, Out };
    public enum OrientationType { X , Y };

    public TypeAnimation typeAnimation = TypeAnimation.Entrance;

    public AutoPlay autoPlay = AutoPlay.All;
    public Ease ease = Ease.Linear;
    public float duration = 1;
    public float delay = 0;
    public bool playInit = false;
    public bool repeat = false;
    public int loops = 2;
    public bool infinite = false;
    public LoopType loopType = LoopType.Restart;
    public bool invertedInit = false;

    /*Entrance*/
    public EntranceDirection entranceDirection = EntranceDirection.Top;
    public EntranceOrientation entranceOrientation = EntranceOrientation.In;
    /*Transition*/
    public OrientationType transitionOrientation = OrientationType.X;
    public float transitionRange = 0;
    public bool transitionBackEffect = false;
    /*Rotation*/
    public float rotationRange = 0;
    public RotateMode rotateMode;
    /*Scale*/
    public float scale = 1.5f;
    private Tweener tweener;
    /// <summary>
    /// Set once a non-repeating tween completes; OnEnable reads it.
    /// </summary>
    private bool runAgain = false;

    // Use this for initialization
    void Start () {
        DOTween.Init();
        // These locals default to local position for Transition; Entrance overwrites them with
        // world position.
        Vector2 initialPosition = transform.localPosition;
        Vector2 targetPosition = transform.localPosition;
        Vector2 originalPosition = transform.localPosition;
		switch(typeAnimation)
        {
            case TypeAnimation.Entrance:
                initialPosition = transform.position;
                targetPosition = transform.position;
                originalPosition = transform.position;
                float movementX = initialPosition.x;
                float movementY = initialPosition.y;

                switch(entranceDirection)
                {
                    case EntranceDirection.Top:
                        // Shifts by a full screen height or width in pixels, applied to the world
                        // position.
                        movementY += Screen.height;
                        break;
                    case EntranceDirection.Right:
                        movementX += Screen.width;
                        break;
                    case EntranceDirection.Bottom:
                        movementY -= Screen.height;
                        break;
                    case EntranceDirection.Left:
                        movementX -= Screen.width;
                        break;
                }

                // In starts off screen and moves back to the original spot; Out starts at that
                // spot and moves off screen. For example, at y = 300 on a screen 1080 pixels high,
                // with Top and In, the element jumps to y = 1380 and tweens down to 300.
                if(entranceOrientation == EntranceOrientation.In)
                {
                    targetPosition = initialPosition;
                    originalPosition = new Vector2(movementX, movementY);
                }else if(entranceOrientation == EntranceOrientation.Out)
                {
                    targetPosition = new Vector2(movementX, movementY);
                    originalPosition = initialPosition;
                }
                // The element is placed at the start point before the tween is built, so the move
                // begins there.
                transform.position = originalPosition;
                tweener = transform.DOMove(targetPosition, duration);
                setConfig();
                break;
            case TypeAnimation.Transition:
                if (transitionOrientation == OrientationType.X)
                {
                    float totalX = initialPosition.x;
                    totalX += transitionRange / 2f * (invertedInit?-1:1);
                    // The first leg is kept in tweener so stop and play reach it, but it gets no
                    // loops, delay, id or pause.
                    tweener = transform.DOLocalMoveX(totalX, duration / 2f).SetEase(ease).OnComplete(continueTransitionAnimX);
                }else if(transitionOrientation == OrientationType.Y)
                {
                    float totalY = initialPosition.y;
                    totalY += transitionRange / 2f * (invertedInit ? -1 : 1);
                    tweener = transform.DOLocalMoveY(totalY, duration / 2f).SetEase(ease).OnComplete(continueTransitionAnimY);
                }
                break;
            case TypeAnimation.Rotation:
                // The target keeps only z, the current angle plus rotationRange; x and y go to
                // zero.
                tweener = transform.DORotate(new Vector3(0, 0, transform.rotation.eulerAngles.z+ (rotationRange)), duration, rotateMode);
                setConfig();
                break;
            case TypeAnimation.Scale:
                tweener = transform.DOScale(scale, duration);
                setConfig();
                break;
        }
	}

    void continueTransitionAnimX()
    {
        float totalX = transform.localPosition.x;
        // Flips before the return leg because the object now heads the other way; OnStepComplete
        // flips it again at the end of each loop cycle.
        invertSprite();
        totalX += transitionRange * (invertedInit ? 1 : -1);
        tweener = transform.DOLocalMoveX(totalX, duration).OnStepComplete(invertSprite);
        setConfig();
    }

    void continueTransitionAnimY()
    {
        float totalY = transform.localPosition.y;
        invertSprite();
        totalY += transitionRange * (invertedInit ? 1 : -1);
        tweener = transform.DOLocalMoveY(totalY, duration).OnStepComplete(invertSprite);
        setConfig();
    }

    void invertSprite()
    {
        if (transitionBackEffect)
        {
            Vector3 rotation = transform.rotation.eulerAngles;
            if (transitionOrientation == OrientationType.X)
            {
                // Toggles the y angle between 0 and 180 for horizontal moves, or the x angle for
                // vertical ones. Any other starting angle becomes 0 on the first flip.
                rotation.y = rotation.y == 0 ? 180 : 0;
            }else if(transitionOrientation == OrientationType.Y)
            {
                rotation.x = rotation.x == 0 ? 180 : 0;
            }

            transform.rotation = Quaternion.Euler(rotation);
        }
    }

    void setConfig()
    {
        tweener.SetEase(ease);
        if (repeat)
        {
            tweener.SetLoops((infinite ? -1 : loops), loopType);
        }else
        {
            // Only non-repeating tweens record completion; a finite loop count never sets
            // runAgain.
            tweener.OnComplete(isComplete);
        }
        if (delay > 0)
        {
            tweener.SetDelay(delay);
        }
        tweener.SetId("general_ui_" + gameObject.name);
        tweener.SetAutoKill(false);
        if (!playInit)
        {
            tweener.Pause();
        }
    }

    void isComplete()
    {
        runAgain = true;    
    }

    public void stop()
    {
        tweener.Pause();
    }
    /// <summary>
    /// Restart(true) rewinds and replays the delay as well, so play always starts from the
    /// beginning.
    /// </summary>
    public void play()
    {
        tweener.Play();
        tweener.Restart(true);
    }
    /// <summary>
    /// OnEnable also runs before the first Start, while runAgain is still false, so the initial
    /// setup happens once.
    /// </summary>
    void OnEnable()
    {
        if(runAgain)
        {
            Start();
        }
    }
}
