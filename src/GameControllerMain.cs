/*
 * Main screen controller: Init shows this object and its panel and requests an interstitial ad,
 * and Exit hides both again.
 */
using UnityEngine;
using DG.Tweening;
using EasyMobile;

public class GameControllerMain : MinigameBaseController
{

	void Start () {
        
	}

    void Update()
    {

    }

    public override void Init()
    {
        this.gameObject.SetActive(true);
        minigamePanel.SetActive(true);
        GarnorexAds.instance.ShowInterstitial();
    }

    public override void Restart()
    {

    }

    public override void Exit()
    {
        this.gameObject.SetActive(false);
        minigamePanel.SetActive(false);
    }
}
