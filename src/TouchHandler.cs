using System;
using UnityEngine;

/// <summary>
/// Reads the touches each frame and hands the moved and ended ones to the registered callbacks.
/// </summary>
public class TouchHandler : MonoBehaviour
{
    private Action<int, Vector2> touchMoved, touchEnded;

    public void onTouchMoved(Action<int, Vector2> callback)
    {
        touchMoved += callback;
    }

    public void onTouchEnded(Action<int, Vector2> callback)
    {
        touchEnded += callback;
    }

    void Update()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Moved && touchMoved != null)
            {
                touchMoved(touch.fingerId, touch.position);
            }
            else if (touch.phase == TouchPhase.Ended && touchEnded != null)
            {
                touchEnded(touch.fingerId, touch.position);
            }
        }
    }
}
