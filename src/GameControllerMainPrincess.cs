/*
 * Shows the princess on the main screen in the outfit saved in PlayerPrefs, and sends the arrow
 * and play buttons on to other screens. Init reads one saved item index per clothing type into
 * dressConfiguration and rebuilds the Spine skin through changeClothe, using sprites, slot names
 * and face skins from controllerClothesPrincess. When the saved "p1" flag is set, Init clears it
 * and starts a confetti and camera-flash celebration. Each button stores a destination in goTo,
 * stops the celebration and starts the fade; the fade-out callback changeMainScreen then reads
 * goTo and asks the parent Game to select a screen.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity.Examples;
using UnityEngine;
using Spine.Unity;
using Spine;
using Spine.Unity.Modules.AttachmentTools;
using DG.Tweening;

public class GameControllerMainPrincess : MinigameBaseController
{
    /// <summary>
    /// BeginFade starts the fade, and the callback registered in Init performs the actual screen
    /// switch once the fade has gone out.
    /// </summary>
    public FadeLocalTransition fadeLocalTransition;
    public GameObject buttonArrowRight, buttonArrowLeft, buttonPlay;
    

    public ParticleSystem particleSystemCamera, particleSystemConfetti;
    public SkeletonAnimation skeletonPrincess;
    public GameControllerClothesPrincess controllerClothesPrincess;

    [Header("AUDIO")]
    public AudioSource audioSourceKidsYeih;
    public AudioSource secondAudioSource, thirdAudioSource;

    public AudioClip audioClipButton, audioClipCameraShoot1, audioClipCameraShoot2;

    /// <summary>
    /// Set by the last button pressed and read only by changeMainScreen. Until a button sets it, it
    /// holds BackSelector, the enum's zero value.
    /// </summary>
    private GoTo goTo;
    private Skin customSkin;
    /// <summary>
    /// Current item index for each clothing type. The values are used directly as indices into
    /// controllerClothesPrincess's sprite arrays, so each one must lie within the matching array.
    /// </summary>
    private int[] dressConfiguration;
    private bool isChanged;

    private enum GoTo
    {
        BackSelector = 0,
        NextSelector = 1,
        Play = 2
    }

    private void Start()
    {

    }

    private void Update()
    {

    }

    public override void Init()
    {
        gameObject.SetActive(true);
        if (minigamePanel != null)
        {
            minigamePanel.SetActive(true);
        }

		Model.MusicManager.instance.playDefaultTrack(0);

        GarnorexAds.instance.ShowInterstitial();
        // Registering replaces the callback of the screen inited before, so each fade runs only
        // this screen's changeMainScreen.
        fadeLocalTransition.onFadeOut(changeMainScreen);
        // Removed first, so each re-entry keeps one handler for the completion event.
        skeletonPrincess.state.Complete -= completeAnimation;
        skeletonPrincess.state.Complete += completeAnimation;
        // Track 0 loops the idle animation; completeAnimation comes back here after the one-shot
        // "happy-game".
        skeletonPrincess.state.SetAnimation(0, "idle-main", true);
        dressConfiguration = new int[GameControllerClothesPrincess.COUNT_ITEMS];
        // Each entry is stored before changeClothe runs for it, so entries after i still hold 0 at
        // that moment. The skin case reapplies the other items with whatever has been stored so
        // far.
        for (var i = 0; i < GameControllerClothesPrincess.COUNT_ITEMS; i++)
        {
            dressConfiguration[i] = PlayerPrefs.GetInt("p1" + i, 0);
            changeClothe(i, dressConfiguration[i]);
        }
        // The flag is reset to 0 straight away, so the celebration plays once for each time
        // something sets the flag to 1.
        isChanged = PlayerPrefs.GetInt("p1", 0) == 1;
        if (isChanged)
        {
            PlayerPrefs.SetInt("p1", 0);
            // The coroutine is started by name so that the StopCoroutine("flashSounds") calls in
            // the buttons and in Exit can stop it.
            StartCoroutine("flashSounds");
        }
    }
    public override void Restart()
    {

    }
    public override void Exit()
    {
        gameObject.SetActive(false);
        if (minigamePanel != null)
        {
            minigamePanel.SetActive(false);
        }
        StopCoroutine("flashSounds");
        particleSystemCamera.gameObject.SetActive(false);

    }

    public void nextCharacter()
    {
        playAudioClip(audioClipButton);
        // DOKill drops any running tween on the button, so repeated taps restart the pop from 1.2
        // and ease it elastically to 1.5 over 0.4 s.
        buttonArrowRight.transform.DOKill();
        buttonArrowRight.transform.localScale = new Vector2(1.2f, 1.2f);
        buttonArrowRight.transform.DOScale(1.5f, 0.4f).SetEase(Ease.OutElastic);
        fadeLocalTransition.BeginFade();

        // The celebration is stopped so that no confetti, camera flash or cheering carries on
        // through the fade into the next screen.
        StopCoroutine("flashSounds");
        particleSystemCamera.gameObject.SetActive(false);
        particleSystemConfetti.gameObject.SetActive(false);
        audioSourceKidsYeih.Stop();
        goTo = GoTo.NextSelector;
    }

    public void backCharacter()
    {
        // Same sequence as nextCharacter, but the fade-out leads back instead of forward.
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
        // The play button pops from 1.6 to 1.8, a larger scale than the arrow buttons use.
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
        // Each destination maps to a fixed index passed to Game.selectGame: Play to 2,
        // BackSelector to 1 and NextSelector to 4.
        switch (goTo)
        {
            case GoTo.Play:
                transform.parent.GetComponent<Game>().selectGame(2);
                break;
            case GoTo.BackSelector:
                transform.parent.GetComponent<Game>().selectGame(1);
                break;
            case GoTo.NextSelector:
                transform.parent.GetComponent<Game>().selectGame(4);
                break;

        }
    }

    /// <summary>
    /// The confetti and cheer start at once; after 1.4 s the camera particles appear, a separate
    /// coroutine plays the happy animation, and eight shutter sounds follow. The flash then turns
    /// off roughly 3.8 to 5.4 s after the start.
    /// </summary>
    private IEnumerator flashSounds()
    {
        particleSystemConfetti.gameObject.SetActive(true);
        particleSystemConfetti.Play();
        audioSourceKidsYeih.Play();

        yield return new WaitForSeconds(1.4f);
        particleSystemCamera.gameObject.SetActive(true);
        StartCoroutine("randomPrincessAnimation");
        for (var i = 0; i < 8; i++)
        {
            // The int overload returns 3, 4 or 5 because the upper bound is excluded, which gives
            // gaps of 0.3, 0.4 or 0.5 s.
            yield return new WaitForSeconds(Random.RandomRange(3, 6) * 0.1f);
            // Returns 0 or 1, so each shutter sound is a coin flip between the two clips.
            playSecondAudioClip(Random.RandomRange(0, 2) == 0 ? audioClipCameraShoot1 : audioClipCameraShoot2);
        }
        particleSystemCamera.gameObject.SetActive(false);

    }

    public float playSecondAudioClip(AudioClip audioClip)
    {
        secondAudioSource.clip = audioClip;
        secondAudioSource.Play();
        return secondAudioSource.clip.length;
    }

    public float playThirdAudioClip(AudioClip audioClip)
    {
        thirdAudioSource.clip = audioClip;
        thirdAudioSource.Play();
        return thirdAudioSource.clip.length;
    }
    #region PRINCESS AND CLOTHE UPDATE

    /// <summary>
    /// Only the end of "happy-game" switches back to the idle loop. Looping idle entries are left
    /// alone.
    /// </summary>
    private void completeAnimation(TrackEntry entry)
    {
        if (entry.animation.name == "happy-game")
        {
            skeletonPrincess.state.SetAnimation(0, "idle-main", true);
        }
    }
    private IEnumerator randomPrincessAnimation()
    {

        // Runs 1.2 s into the flash sequence, and the princess sound follows 0.7 s after the
        // animation starts.
        yield return new WaitForSeconds(1.2f);
        skeletonPrincess.state.SetAnimation(0, "happy-game", false);
        yield return new WaitForSeconds(0.7f);
        playThirdAudioClip(controllerClothesPrincess.audioClipPrincess);
    }

    // Spine runtime clone all atlas 
    private void updateSkinClothe(GameControllerClothesPrincess.ClotheType clotheType, Sprite sprite)
    {
        // Cloning the current skin keeps every attachment already remapped, so successive calls
        // build up the outfit one item at a time.
        customSkin = SkinUtilities.GetClone(skeletonPrincess.skeleton.skin);
        // Row 0 of SLOTS_KEYS holds slot names and row 1 holds attachment names; the column is the
        // ClotheType value.
        int slotIndex = skeletonPrincess.skeleton.FindSlotIndex(controllerClothesPrincess.SLOTS_KEYS[0, (int)clotheType]);
        Attachment attachment = skeletonPrincess.skeleton.skin.GetAttachment(slotIndex, controllerClothesPrincess.SLOTS_KEYS[1, (int)clotheType]);
        // The attachment taken from the current skin serves as a template. Its clone is remapped
        // onto the given sprite with sourceMaterial.
        Attachment newAttachment = attachment.GetRemappedClone(sprite, controllerClothesPrincess.sourceMaterial, true, true);//use force when sprite region mode is true   
        customSkin.SetAttachment(slotIndex, controllerClothesPrincess.SLOTS_KEYS[1, (int)clotheType], newAttachment);
        skeletonPrincess.skeleton.SetSkin(customSkin);
        // Resetting the slots makes them show the new skin's attachments at once, instead of the
        // ones they held before.
        skeletonPrincess.skeleton.SetSlotsToSetupPose();
        // A zero-delta update refreshes the mesh in the same frame without advancing the
        // animation.
        skeletonPrincess.Update(0);
        // Releases assets that nothing references any more after the skin swap.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Stores the item index, then redraws that clothing type. For the skin type, clotheIndex
    /// selects the face skin name.
    /// </summary>
    private void changeClothe(int clotheTypeIndex, int clotheIndex)
    {
        dressConfiguration[clotheTypeIndex] = clotheIndex;
        switch (clotheTypeIndex)
        {
            case GameControllerClothesPrincess.CLOTHE_HANDBAG:
                updateSkinClothe(GameControllerClothesPrincess.ClotheType.Handbag, controllerClothesPrincess.bags[clotheIndex]);
                break;
            case GameControllerClothesPrincess.CLOTHE_NECKLESS:
                updateSkinClothe(GameControllerClothesPrincess.ClotheType.Neackle, controllerClothesPrincess.necklesses[clotheIndex]);
                break;
            case GameControllerClothesPrincess.CLOTHE_SHOES:
                updateSkinClothe(GameControllerClothesPrincess.ClotheType.Shoes, controllerClothesPrincess.shoes[clotheIndex]);
                break;
            case GameControllerClothesPrincess.CLOTHE_SKIN:
                // Setting a named face skin replaces the custom clone, and with it every remapped
                // item, so each item is applied again from dressConfiguration. The hair sprite
                // depends on the skin as well: for skin 2 and hair 1 it is hairs[1].hairsSkin[2].
                changeSkinFace(controllerClothesPrincess.SKINS_FACE[clotheIndex]);
                updateSkinClothe(GameControllerClothesPrincess.ClotheType.Crown, controllerClothesPrincess.crowns[dressConfiguration[GameControllerClothesPrincess.CLOTHE_CROWN]]);
                updateSkinClothe(GameControllerClothesPrincess.ClotheType.Hair, controllerClothesPrincess.hairs[dressConfiguration[GameControllerClothesPrincess.CLOTHE_HAIR]].hairsSkin[dressConfiguration[GameControllerClothesPrincess.CLOTHE_SKIN]]);
                updateSkinClothe(GameControllerClothesPrincess.ClotheType.Dress, controllerClothesPrincess.dresses[dressConfiguration[GameControllerClothesPrincess.CLOTHE_DRESS]]);
                updateSkinClothe(GameControllerClothesPrincess.ClotheType.Handbag, controllerClothesPrincess.bags[dressConfiguration[GameControllerClothesPrincess.CLOTHE_HANDBAG]]);
                updateSkinClothe(GameControllerClothesPrincess.ClotheType.Neackle, controllerClothesPrincess.necklesses[dressConfiguration[GameControllerClothesPrincess.CLOTHE_NECKLESS]]);
                updateSkinClothe(GameControllerClothesPrincess.ClotheType.Shoes, controllerClothesPrincess.shoes[dressConfiguration[GameControllerClothesPrincess.CLOTHE_SHOES]]);
                // One glove index drives both hands, taken from the rightGloves and leftGloves
                // arrays.
                updateSkinClothe(GameControllerClothesPrincess.ClotheType.Glove1, controllerClothesPrincess.rightGloves[dressConfiguration[GameControllerClothesPrincess.CLOTHE_GLOVE]]);
                updateSkinClothe(GameControllerClothesPrincess.ClotheType.Glove2, controllerClothesPrincess.leftGloves[dressConfiguration[GameControllerClothesPrincess.CLOTHE_GLOVE]]);
                break;
            case GameControllerClothesPrincess.CLOTHE_GLOVE:
                updateSkinClothe(GameControllerClothesPrincess.ClotheType.Glove1, controllerClothesPrincess.rightGloves[clotheIndex]);
                updateSkinClothe(GameControllerClothesPrincess.ClotheType.Glove2, controllerClothesPrincess.leftGloves[clotheIndex]);
                break;
            case GameControllerClothesPrincess.CLOTHE_CROWN:
                updateSkinClothe(GameControllerClothesPrincess.ClotheType.Crown, controllerClothesPrincess.crowns[clotheIndex]);
                break;
            case GameControllerClothesPrincess.CLOTHE_DRESS:
                updateSkinClothe(GameControllerClothesPrincess.ClotheType.Dress, controllerClothesPrincess.dresses[clotheIndex]);
                break;
            case GameControllerClothesPrincess.CLOTHE_HAIR:
                // The hair variant follows the current skin index. Changing the hair therefore
                // never changes the face.
                updateSkinClothe(GameControllerClothesPrincess.ClotheType.Hair, controllerClothesPrincess.hairs[clotheIndex].hairsSkin[dressConfiguration[GameControllerClothesPrincess.CLOTHE_SKIN]]);
                break;
        }
    }

    /// <summary>
    /// Swaps in a whole named skin, so any earlier remapped attachments are gone until
    /// updateSkinClothe runs again.
    /// </summary>
    private void changeSkinFace(string name)
    {
        skeletonPrincess.skeleton.SetSkin(name);
        skeletonPrincess.skeleton.SetSlotsToSetupPose();
        skeletonPrincess.Update(0);
    }
    #endregion
}
