using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollZoom : MonoBehaviour
{
    public enum ScrollType { X, Y, ANY };
    public ScrollType scrollType;
    ScrollRect scrollRect;
    //panel that defines the zoom area
    RectTransform maskTransform;
    //the object that will handle the scroll (list of content)
    RectTransform content;
    TouchHandler touchHandler = null;
    Vector3 contentOldPosition;
    //the size that each item will have
    Vector3[] panelSizes;

    [Header("Zoom Values")] //the scale to apply to the target item
    public float zoomSize;
    //how long the items take to change their scale (higher this value, slower the change)
    public float zoomTime;

    //how long will be the animation of centralizing 
    private float animTime = 0.15f;

    void Awake()
    {
        //get reference from scrollRect
        scrollRect = this.gameObject.GetComponent<ScrollRect>();
        //get reference from panel
        maskTransform = this.gameObject.GetComponent<RectTransform>();
        //get reference from content
        content = scrollRect.content;
        //save the content transform original position
        contentOldPosition = content.position;

        touchHandler = this.gameObject.GetComponent<TouchHandler>();
        touchHandler.onTouchEnded(touchEnded);
        touchHandler.onTouchMoved(touchMoved);

        //list of sizes that each object have
        panelSizes = new Vector3[content.transform.childCount];

        //initialize each size per item
        int i = 0;
        foreach (Transform panel in content.transform)
        {
            // Cache each child's starting scale by sibling order; zoomOnItem reads this array with
            // the same index, so adding or reordering children after Awake misaligns the scales.
            panelSizes[i++] = panel.localScale;
        }

        defaultPosition();
    }

    void defaultPosition()
    {
        RectTransform target = getCloseItem();

        CenterOnItem(target);
        zoomOnItem(target, zoomSize);
    }

    void touchEnded(int touchFingerId, Vector2 touchPosition)
    {
        RectTransform target = getCloseItem();

        CenterOnItem(target);
        zoomOnItem(target, zoomSize);
    }

    /// <summary>
    /// While dragging only the zoom follows the nearest item; centering waits for touchEnded so it
    /// does not fight the finger.
    /// </summary>
    void touchMoved(int touchFingerId, Vector2 touchPosition)
    {
        RectTransform target = getCloseItem();

        zoomOnItem(target, zoomSize);
    }

    //return the item closest to the center of view
    RectTransform getCloseItem()
    {
        RectTransform item;
        RectTransform target = null;

        // The view center in world space: pivot position plus the rect center offset, so a
        // non-centered pivot still measures from the visual middle.
        Vector3 maskEye = maskTransform.position + (Vector3)maskTransform.rect.center;
        float distance = 0;
        float closestDistance = 0;
        foreach (Transform panel in content.transform)
        {
            item = panel.gameObject.GetComponent<RectTransform>();

            distance = Vector3.Distance(item.position, maskEye);

            // The first child always wins on null, so ties keep the earlier sibling; with no
            // children this returns null and the callers would throw.
            if (target == null || distance < closestDistance)
            {
                target = item;
                closestDistance = distance;
            }
        }

        return target;
    }

    //center a specific target to the mask center (not snap)
    void CenterOnItem(RectTransform target)
    {
        Vector3 maskEye = maskTransform.position + (Vector3)maskTransform.rect.center;

        Vector3 targetPos = target.position;

        // Offset that would move the target onto the view center; z is zeroed so the content never
        // shifts in depth.
        Vector3 offset = maskEye - targetPos;
        offset.z = 0;

        Vector3 centeredPosition = content.position + offset;

        // For a single-axis picker the other axis keeps its current value, so centering only
        // slides along the scroll direction; ANY moves both.
        if (scrollType == ScrollType.Y)
        {
            centeredPosition.x = content.position.x;
        }
        if (scrollType == ScrollType.X)
        {
            centeredPosition.y = content.position.y;
        }

        // A zero duration sets the position directly instead of starting a tween.
        if (animTime == 0)
            content.position = centeredPosition;
        else
            DOTween.To(() => {
                return content.position;
            }, x => {
                content.position = x;
            }, centeredPosition, animTime);
    }

    //zoom Logic
    void zoomOnItem(RectTransform target, float scale)
    {
        RectTransform item;
        int i = 0;
        //cycle panels
        foreach (Transform panel in content.transform)
        {
            item = panel.gameObject.GetComponent<RectTransform>();

            //check if is the current item on the center
            if (target == item)
            {
                // Scale relative to the cached size, so a zoomSize of 1.2 on a child with scale 1
                // gives 1.2 and never compounds across calls.
                panel.DOScale(panelSizes[i] * scale, zoomTime);
                
            }
            else
            {
                //if is not the current item, set his scale to the default size
                panel.DOScale(panelSizes[i], zoomTime);
            }
            i++;
        }
    }

    /// <summary>
    /// This function will force to center this object
    /// </summary>
    /// <param name="target">object that should be the new scroll center and be zoomed</param>
    public void forceToCenterOnItem(GameObject target)
    {
        RectTransform rectTarget = target.GetComponent<RectTransform>();

        CenterOnItem(rectTarget);
        zoomOnItem(rectTarget, zoomSize);
    }
}
