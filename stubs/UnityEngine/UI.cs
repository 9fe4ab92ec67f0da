// Stand-in for the Unity engine (not Unity): events and the UI components that the scripts use, drawing nothing.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction listeners;

        public void AddListener(UnityAction call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        public Sprite sprite;
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only makes the namespace exist: the scripts import it and load scenes through Application.
    /// </summary>
    public static class SceneManager { }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Only makes the namespace exist: ScrollZoom imports it and calls nothing in it.
    /// </summary>
    public class EventSystem { }
}
