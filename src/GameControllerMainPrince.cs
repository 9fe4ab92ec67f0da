/*
 * Shows the prince on a main screen, dressed from the outfit saved under the "p2" PlayerPrefs
 * keys. It reuses the category constants, sprite tables, slot keys and material of a
 * GameControllerClothesPrince reference. When the "p2" flag is set, Init plays a confetti and
 * camera-flash celebration once and then clears the flag. The arrow and play buttons stop that
 * celebration, start a fade and record a destination in goTo. changeMainScreen, registered with
 * the fade, turns goTo into a Game.selectGame call.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules.AttachmentTools;
using EasyMobile;

public class GameControllerMainPrince : MinigameBaseController
{

    private GoTo goTo;
    public FadeLocalTransition fadeLocalTransition;

    public GameObject buttonArrowRight, buttonArrowLeft, buttonPlay;
    public ParticleSystem particleSystemCamera, particleSystemConfetti;
    public SkeletonAnimation skeletonPrince;
    /// <summary>
    /// Supplies the category constants, sprites, SLOTS_KEYS, SKINS_FACE, sourceMaterial and voice
    /// clip, so this screen dresses the prince from that controller's tables.
    /// </summary>
    public GameControllerClothesPrince controllerClothesPrince;
    private Spine.Skin customSkin;

    [Header("AUDIO")]
    public AudioSource audioSourceKidsYeih;
    public AudioSource secondAudioSource;
    public AudioSource thirdAudioSource;
    public AudioClip audioClipButton;
    public AudioClip audioClipCameraShoot1;
    public AudioClip audioClipCameraShoot2;

    private int[] dressConfiguration;

    /// <summary>
    /// True when Init finds "p2" set to 1; it decides whether the celebration runs.
    /// </summary>
    private bool isChanged = false;

    void Start () {
        
	}

    void Update()
    {

    }

    public override void Init()
    {
        this.gameObject.SetActive(true);

        if (minigamePanel != null)
            minigamePanel.SetActive(true);

        Model.MusicManager.instance.playTrack(1);
        GarnorexAds.instance.ShowInterstitial();
        // changeMainScreen is handed to the fade as its callback; goTo decides where it goes.
        fadeLocalTransition.onFadeOut(changeMainScreen);

        // Removed first, so repeated visits keep one handler.
        skeletonPrince.state.Complete -= completeAnimation;
        skeletonPrince.state.Complete += completeAnimation;
        skeletonPrince.state.SetAnimation(0, "idle-main", true);
        // Filled one entry per loop turn. When the skin case runs, entries whose turn hasn't come
        // still read 0, so they get item 0 until their own turn applies the saved item.
        dressConfiguration = new int[8];

        for (int i = 0; i < GameControllerClothesPrince.COUNT_ITEMS; i++)
        {
            // Keys are "p2" plus the category index; a missing key reads as 0.
            dressConfiguration[i] = PlayerPrefs.GetInt("p2" + i, 0);
            changeClothe(i, dressConfiguration[i]);
        }

        // The flag is reset to 0 right after reading, so the celebration plays only on the first
        // visit after it was set.
        isChanged = PlayerPrefs.GetInt("p2", 0) == 1;

        if (isChanged)
        {
            PlayerPrefs.SetInt("p2", 0);
            StartCoroutine("flashSounds");
        }

    }

    public override void Restart()
    {

    }

    public override void Exit()
    {
        this.gameObject.SetActive(false);

        if (minigamePanel != null)
            minigamePanel.SetActive(false);
    }

    public void nextCharacter()
    {
        playAudioClip(audioClipButton);

        // Killing and resetting the scale lets repeated presses restart the bounce from 1.2 to
        // 1.5.
        buttonArrowRight.transform.DOKill();
        buttonArrowRight.transform.localScale = new Vector2(1.2f, 1.2f);
        buttonArrowRight.transform.DOScale(1.5f, 0.4f).SetEase(Ease.OutElastic);

        fadeLocalTransition.BeginFade();

        // Each navigation button ends the celebration: it stops the coroutine, hides both particle
        // systems and silences the cheer.
        StopCoroutine("flashSounds");

        particleSystemCamera.gameObject.SetActive(false);
        particleSystemConfetti.gameObject.SetActive(false);
        audioSourceKidsYeih.Stop();

        goTo = GoTo.NextSelector;
    }

    public void backCharacter()
    {
        playAudioClip(audioClipButton);

        buttonArrowLeft.transform.DOKill();
        buttonArrowLeft.transform.localScale = new Vector2(1.2f, 1.2f);
        buttonArrowLeft.transform.DOScale(1.5f, 0.4f).SetEase(Ease.OutElastic);

        fadeLocalTransition.BeginFade();

        StopCoroutine("flashSounds");

        particleSystemCamera.gameObject.SetActive(false);
        particleSystemConfetti.gameObject.SetActive(false);
        audioSourceKidsYeih.Stop();

        goTo = GoTo.BackSelector;
    }

    public void play()
    {
        playAudioClip(audioClipButton);

        buttonPlay.transform.DOKill();
        buttonPlay.transform.localScale = new Vector2(1.6f, 1.6f);
        buttonPlay.transform.DOScale(1.8f, 0.4f).SetEase(Ease.OutElastic);

        fadeLocalTransition.BeginFade();

        StopCoroutine("flashSounds");

        particleSystemCamera.gameObject.SetActive(false);
        particleSystemConfetti.gameObject.SetActive(false);
        audioSourceKidsYeih.Stop();

        goTo = GoTo.Play;
    }

    private void changeMainScreen()
    {
        // Play maps to Game.selectGame(3), BackSelector to 4 and NextSelector to 0.
        switch (goTo)
        {
            case GoTo.Play:
                transform.parent.GetComponent<Game>().selectGame(3);
                break;
            case GoTo.BackSelector:
                transform.parent.GetComponent<Game>().selectGame(4);
                break;
            case GoTo.NextSelector:
                transform.parent.GetComponent<Game>().selectGame(0);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Confetti and cheer start at once. After 1.4 s the camera particles appear and the happy
    /// animation is scheduled, then eight shutter sounds follow before the camera particles hide
    /// again.
    /// </summary>
    IEnumerator flashSounds()
    {
        particleSystemConfetti.gameObject.SetActive(true);
        particleSystemConfetti.Play();
        audioSourceKidsYeih.Play();

        yield return new WaitForSeconds(1.4f);
        particleSystemCamera.gameObject.SetActive(true);
        StartCoroutine("randomPrinceAnimation");

        for (int i = 0; i < 8; i ++)
        {
            // With int arguments RandomRange excludes the maximum, so each gap is 3, 4 or 5 tenths
            // of a second: 0.3 to 0.5 s, or 2.4 to 4.0 s for all eight.
            yield return new WaitForSeconds(Random.RandomRange(3, 6) * 0.1f);
            // RandomRange(0, 2) yields 0 or 1, so the two shutter clips are picked with equal
            // chance.
            playSecondAudioClip(Random.RandomRange(0, 2) == 0 ? audioClipCameraShoot1 : audioClipCameraShoot2);
        }

        particleSystemCamera.gameObject.SetActive(false);
        
    }

    /// <summary>
    /// Replaces whatever the second source was playing and returns the clip's length in seconds.
    /// </summary>
    public float playSecondAudioClip(AudioClip audioClip)
    {

        secondAudioSource.clip = audioClip;
        secondAudioSource.Play();

        return secondAudioSource.clip.length;
    }

    /// <summary>
    /// Same as playSecondAudioClip on the third source, so the prince's voice doesn't cut off the
    /// shutter sounds.
    /// </summary>
    public float playThirdAudioClip(AudioClip audioClip)
    {

        thirdAudioSource.clip = audioClip;
        thirdAudioSource.Play();

        return thirdAudioSource.clip.length;
    }

    void completeAnimation(Spine.TrackEntry entry)
    {
        // Once the one-shot "happy-game" ends, the prince goes back to the looping "idle-main".
        if (entry.animation.name == "happy-game")
        {
            skeletonPrince.state.SetAnimation(0, "idle-main", true);
        }
    }

    /// <summary>
    /// Started 1.2 s after the camera particles appear; it plays "happy-game" once together with
    /// the clothes controller's prince voice clip.
    /// </summary>
    IEnumerator randomPrinceAnimation()
    {
        yield return new WaitForSeconds(1.2f);

        skeletonPrince.state.SetAnimation(0, "happy-game", false);
        playThirdAudioClip(controllerClothesPrince.audioClipPrince);
    }

    /// <summary>
    /// Clones the current skin so earlier swaps survive and replaces one attachment with a copy
    /// built from the sprite. It then applies the clone and resets the slots so the change shows at
    /// once.
    /// </summary>
    private void updateSkinClothe(GameControllerClothesPrince.ClotheType clotheType, Sprite sprite)
    {

        customSkin = skeletonPrince.skeleton.Skin.GetClone();

        int slotIndex = skeletonPrince.skeleton.FindSlotIndex(controllerClothesPrince.SLOTS_KEYS[0, (int)clotheType]);
        Attachment attachment = skeletonPrince.skeleton.Skin.GetAttachment(slotIndex, controllerClothesPrince.SLOTS_KEYS[1, (int)clotheType]);

        var clonedAttachment = attachment.GetRemappedClone(sprite, controllerClothesPrince.sourceMaterial, true, true, false);

        customSkin.SetAttachment(slotIndex, controllerClothesPrince.SLOTS_KEYS[1, (int)clotheType], clonedAttachment);

        skeletonPrince.skeleton.SetSkin(customSkin);
        skeletonPrince.skeleton.SetSlotsToSetupPose();
        skeletonPrince.Update(0);

        Resources.UnloadUnusedAssets();
    }

    public void changeClothe(int clotheTypeIndex, int clotheIndex)
    {

        dressConfiguration[clotheTypeIndex] = clotheIndex;
        switch (clotheTypeIndex)
        {
            case GameControllerClothesPrince.CLOTHE_SHIRT:
                updateSkinClothe(GameControllerClothesPrince.ClotheType.Shirt, controllerClothesPrince.shirt[clotheIndex]);
                break;
            case GameControllerClothesPrince.CLOTHE_PANTS:
                updateSkinClothe(GameControllerClothesPrince.ClotheType.Pants, controllerClothesPrince.pants[clotheIndex]);
                break;
            case GameControllerClothesPrince.CLOTHE_SHOES:
                updateSkinClothe(GameControllerClothesPrince.ClotheType.Boots, controllerClothesPrince.shoes[clotheIndex]);
                break;
            case GameControllerClothesPrince.CLOTHE_BELT:
                updateSkinClothe(GameControllerClothesPrince.ClotheType.Belt, controllerClothesPrince.belts[clotheIndex]);
                break;
            // A base skin drops every remapped attachment, so all items are applied again from
            // dressConfiguration, and the hair sprite follows the new skin index.
            case GameControllerClothesPrince.CLOTHE_SKIN:

                changeSkinFace(controllerClothesPrince.SKINS_FACE[clotheIndex]);

                updateSkinClothe(GameControllerClothesPrince.ClotheType.Crown, controllerClothesPrince.crowns[dressConfiguration[GameControllerClothesPrince.CLOTHE_CROWN]]);
                updateSkinClothe(GameControllerClothesPrince.ClotheType.Hair, controllerClothesPrince.hairs[dressConfiguration[GameControllerClothesPrince.CLOTHE_HAIR]].hairsSkin[dressConfiguration[GameControllerClothesPrince.CLOTHE_SKIN]]);
                updateSkinClothe(GameControllerClothesPrince.ClotheType.Boots, controllerClothesPrince.shoes[dressConfiguration[GameControllerClothesPrince.CLOTHE_SHOES]]);
                updateSkinClothe(GameControllerClothesPrince.ClotheType.Shirt, controllerClothesPrince.shirt[dressConfiguration[GameControllerClothesPrince.CLOTHE_SHIRT]]);
                updateSkinClothe(GameControllerClothesPrince.ClotheType.Pants, controllerClothesPrince.pants[dressConfiguration[GameControllerClothesPrince.CLOTHE_PANTS]]);
                updateSkinClothe(GameControllerClothesPrince.ClotheType.Belt, controllerClothesPrince.belts[dressConfiguration[GameControllerClothesPrince.CLOTHE_BELT]]);
                break;

            case GameControllerClothesPrince.CLOTHE_CROWN:
                updateSkinClothe(GameControllerClothesPrince.ClotheType.Crown, controllerClothesPrince.crowns[clotheIndex]);
                break;
            case GameControllerClothesPrince.CLOTHE_HAIR:
                updateSkinClothe(GameControllerClothesPrince.ClotheType.Hair, controllerClothesPrince.hairs[clotheIndex].hairsSkin[dressConfiguration[GameControllerClothesPrince.CLOTHE_SKIN]]);
                break;
        }

        // Runs after every change: the "capa" slot is visible only when the shirt index is 2. The
        // setup-pose reset in updateSkinClothe restores slot colours, so the alpha must be set
        // again each time.
        showCap(dressConfiguration[GameControllerClothesPrince.CLOTHE_SHIRT] == 2);
    }

    private void changeSkinFace(string name)
    {
        skeletonPrince.skeleton.SetSkin(name);
        skeletonPrince.skeleton.SetSlotsToSetupPose();
        skeletonPrince.Update(0);
    }

    private void showCap(bool show = true)
    {
        var slot = skeletonPrince.skeleton.FindSlot("capa");
        // Hides the cape through the slot's alpha; the attachment itself stays in the slot.
        slot.a = show ? 1 : 0;
    }

    private enum GoTo
    {
        BackSelector = 0,
        NextSelector = 1,
        Play = 2
    }

}
