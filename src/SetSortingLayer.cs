using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes Start run in the editor too, so the layer and order show without
/// entering Play mode.
/// </summary>
[ExecuteInEditMode]
public class SetSortingLayer : MonoBehaviour
{

    //This script will assign the Renderer's sorting layer/order to the specified layer info

    //Falls back to this object's Renderer when left unassigned
    public Renderer MyRenderer;
    //The sorting layer we want (must exist in the Editor Tag menu)
    public string MySortingLayer;
    //The order in that sorting layer we want
    public int MySortingOrderInLayer;


    // Use this for initialization
    void Start()
    {
        if (MyRenderer == null)
        {
            MyRenderer = GetComponent<Renderer>();
        }

        SetLayer();
    }

    //Helper to set sorting layer on the fly
    public void SetLayer()
    {

        // This is checked again because SetLayer can be called before Start has run.
        if (MyRenderer == null)
        {
            MyRenderer = GetComponent<Renderer>();
        }

        MyRenderer.sortingLayerName = MySortingLayer;
        MyRenderer.sortingOrder = MySortingOrderInLayer;

    }
}
