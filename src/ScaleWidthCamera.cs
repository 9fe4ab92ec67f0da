using UnityEngine;

/// <summary>
/// Keeps targetWidth pixels across the screen at pixelsToUnits pixels a unit; a larger pixelsToUnits
/// zooms in. The size is set only on Start and when pixelsToUnits changes, so other zooms of the same
/// camera are not overwritten.
/// </summary>
public class ScaleWidthCamera : MonoBehaviour
{
    public int targetWidth = 700;
    private float _pixelsToUnits = 100;

    public float pixelsToUnits
    {
        get { return _pixelsToUnits; }
        set
        {
            _pixelsToUnits = value;
            updateSize();
        }
    }

    void Start()
    {
        updateSize();
    }

    void updateSize()
    {
        GetComponent<Camera>().orthographicSize = targetWidth / _pixelsToUnits / 2 * Screen.height / Screen.width;
    }
}
