/// <summary>
/// When AnimateGameObject and AnimateUI play their tween; All is the one mode the code names.
/// </summary>
public enum AutoPlay
{
    All
}
