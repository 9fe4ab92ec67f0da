/*
 * Shows this minigame's object and panel together on Init and hides both on Exit; Restart does
 * nothing.
 */
using UnityEngine;

public class GameControllerRunner : MinigameBaseController
{
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}

    public override void Init()
    {
        gameObject.SetActive(true);
        minigamePanel.SetActive(true);
    }

    public override void Restart()
    {
     
    }

    public override void Exit()
    {
        gameObject.SetActive(false);
        minigamePanel.SetActive(false);
    }
}
