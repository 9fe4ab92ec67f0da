using UnityEngine;

/// <summary>
/// Holds the screens in inspector order and switches between them; the game starts on screen 0.
/// </summary>
public class Game : MonoBehaviour
{
    public MinigameBaseController[] games;
    private MinigameBaseController current;

    void Start()
    {
        selectGame(0);
    }

    /// <summary>
    /// Exits the screen that is on, if one is, and inits screen index.
    /// </summary>
    public void selectGame(int index)
    {
        if (current != null)
        {
            current.Exit();
        }
        current = games[index];
        current.Init();
    }
}
