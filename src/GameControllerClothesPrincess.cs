/*
 * Dresses a Spine princess by swapping single slot attachments for chosen sprites, with one
 * clothing category shown at a time through its button, a camera zoom and an item list. Init loads
 * eight saved item indices from PlayerPrefs, applies each one through changeClothe and shows its
 * item, then selects category 0. next and back cycle the selected category's index with
 * wrap-around. dressConfiguration is the shared record that every change writes and that a skin
 * change reads to rebuild the whole outfit. Leaving starts a fade with changeMainScreen as its
 * callback, and that callback routes by the goTo value that saveAndExit or exit set.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Spine;
using Spine.Unity.Modules.AttachmentTools;
using Spine.Unity;
using EasyMobile;
using UnityEngine.UI;

public class GameControllerClothesPrincess : MinigameBaseController
{

    /// <summary>
    /// Category indices into dressConfiguration, itemParents, selectClotheButtons,
    /// cameraZoomPositions and CAMERA_ZOOM_PER_CLOTHE, and the suffix of the PlayerPrefs keys. They
    /// differ from the ClotheType values: CLOTHE_HANDBAG is 1 while ClotheType.Handbag is 2.
    /// </summary>
    public const int CLOTHE_SKIN        = 0;
    public const int CLOTHE_HANDBAG     = 1;
    public const int CLOTHE_GLOVE       = 2;
    public const int CLOTHE_DRESS       = 3;
    public const int CLOTHE_NECKLESS    = 4;
    public const int CLOTHE_CROWN       = 5;
    public const int CLOTHE_SHOES       = 6;
    public const int CLOTHE_HAIR        = 7;

    /// <summary>
    /// Length of dressConfiguration and the number of saved keys, "p10" to "p17".
    /// </summary>
    public const int COUNT_ITEMS = 8;

    /// <summary>
    /// pixelsToUnits restored on Exit. It matches the entries for categories 0 to 3 in
    /// CAMERA_ZOOM_PER_CLOTHE.
    /// </summary>
    private const float CAMERA_ZOOM_DEFAULT = 100;

    /// <summary>
    /// Set by saveAndExit or exit and read by changeMainScreen, the callback handed to
    /// fadeLocalTransition.onFadeOut.
    /// </summary>
    private GoTo goTo;
    public FadeLocalTransition fadeLocalTransition;

    public ScaleWidthCamera camera;
    public Material sourceMaterial;

    public Transform[] cameraZoomPositions;
    public Transform[] itemParents;
    public Transform[] selectClotheButtons;
    public Sprite spriteButtonActive;
    public Sprite spriteButtonNormal;

    public Sprite[] leftGloves;
    public Sprite[] rightGloves;
    public Sprite[] bags;
    public Sprite[] dresses;
    public Sprite[] necklesses;
    public Sprite[] crowns;
    public Sprite[] shoes;
    /// <summary>
    /// One entry per hair style; each entry holds one sprite per face skin.
    /// </summary>
    public Hairs[] hairs; 

    public AudioSource secondAudioSource;
    public AudioClip returnSound;

    /// <summary>
    /// Base Spine skin names picked by the CLOTHE_SKIN item index, so that index must stay within 0
    /// to 2.
    /// </summary>
    public readonly string[] SKINS_FACE = new string[]{ "brown", "black", "blond" };

    /// <summary>
    /// Target pixelsToUnits per category index. For example, CLOTHE_NECKLESS (4) zooms to 160 and
    /// CLOTHE_HAIR (7) to 150.
    /// </summary>
    private readonly float[] CAMERA_ZOOM_PER_CLOTHE = new float[]{ 100, 100, 100, 100, 160, 150, 160, 150, 100 };
    /// <summary>
    /// Row 0 holds slot names and row 1 the attachment names inside those slots. The column is a
    /// ClotheType value, so ClotheType.Crown (3) maps to slot "crown" and attachment "crown-skin".
    /// </summary>
    public readonly string[,] SLOTS_KEYS = new string[,]
    {
        {
            "necklace",
            "shoes",
            "bag",
            "crown",
            "hair",
            "dress",
            "glove-2",
            "glove-1"
        },
        {
            "necklace-skin",
            "shoes-skin",
            "bag-skin",
            "crown-skin",
            "hair-skin",
            "dress-skin",
            "glove-2-skin",
            "glove-skin"
        }
    };

    private Transform actualItems;
    /// <summary>
    /// Chosen item index per category. changeClothe writes it; the skin case, next, back and
    /// saveAndExit read it.
    /// </summary>
    private int[] dressConfiguration;

    /// <summary>
    /// customSkin is replaced by the clone that each updateSkinClothe builds and sets on the
    /// skeleton.
    /// </summary>
    private Skin customSkin, templateSkin;

    public SkeletonAnimation princessHead;
    public Sprite spriteNone;

    public AudioClip audioClipButton;
    public AudioClip audioClipExitButton;
    public AudioClip audioClipChangeClothe;
    public AudioClip audioClipIntroButton;
    public AudioClip audioClipPrincess;

    /// <summary>
    /// -1 means no category is selected yet, so changeClotheType has no previous button to
    /// deselect.
    /// </summary>
    private int clotheTypeSelected;

    void Awake()
    {
        customSkin = new Skin("custom-skin");
    }

	void Start () {
        
	}

    void Update()
    {

    }

    public override void Init()
    {

        this.gameObject.SetActive(true);
        minigamePanel.SetActive(true);

        clotheTypeSelected = -1;
        // Filled one entry per loop turn. When entry 0 (the skin) is applied, the other categories
        // still read 0, so the skin case dresses them with item 0 until their own turn applies the
        // saved item.
        dressConfiguration = new int[COUNT_ITEMS];

        for (int i = 0; i < COUNT_ITEMS; i++)
        {
            // A missing key reads as 0, the first item of the category.
            dressConfiguration[i] = PlayerPrefs.GetInt("p1" + i, 0);
            changeClothe(i, dressConfiguration[i]);
            updateItemSelected(i, dressConfiguration[i]);
        }

        fadeLocalTransition.onFadeOut(changeMainScreen);
        minigamePanel.SetActive(true);
        minigamePanel.transform.GetChild(0).gameObject.SetActive(true);
        minigamePanel.transform.GetChild(1).gameObject.SetActive(false);

        // Removed first, so repeated visits keep one handler.
        princessHead.state.Complete -= completeAnimation;
        princessHead.state.Complete += completeAnimation;
        princessHead.state.SetAnimation(0, "idle-game", true);

        // Selected last, which also starts the camera tween toward category 0's zoom and position.
        changeClotheType(0);
        StartCoroutine("buttonAnimationIntro");
        Model.MusicManager.instance.playTrack(0);
    }

    public override void Restart()
    {

    }

    public override void Exit()
    {
        this.gameObject.SetActive(false);
        StopAllCoroutines();
        minigamePanel.SetActive(false);
        StopCoroutine("flashSounds");
        Camera.main.DOKill();
        Camera.main.transform.DOKill();
        // The tweens are killed first so they can't keep moving the camera after it is put back at
        // (0, 0, -15) with the default zoom.
        Camera.main.transform.position = new Vector3(0, 0, -15);
        camera.DOKill();
        camera.pixelsToUnits = CAMERA_ZOOM_DEFAULT;
        // Relies on Init having set clotheTypeSelected to a real category. Deselecting the button
        // and hiding the list leaves no active category for the next Init.
        selectClotheButtons[clotheTypeSelected].GetComponent<Image>().sprite = spriteButtonNormal;
        itemParents[clotheTypeSelected].gameObject.SetActive(false);
    }

    IEnumerator buttonAnimationIntro()
    {
        // Every button starts at zero scale, so each one appears only when its turn in the loop
        // below pops it.
        foreach (Transform t in selectClotheButtons)
        {
            t.transform.localScale = new Vector3();
        }

        // Walks the children of the first button's parent, skipping the last child, 0.1 s apart.
        // Each child grows to 1.2 in 0.1 s and then shrinks back to 1. `index` copies i so each
        // callback scales its own child.
        for (int i = 0; i < selectClotheButtons[0].transform.parent.GetChildCount() - 1; i ++)
        {
            int index = i;
            selectClotheButtons[0].transform.parent.GetChild(i).DOScale(new Vector2(1.2f, 1.2f), 0.1f).OnComplete(() =>
            {
                selectClotheButtons[0].transform.parent.GetChild(index).transform.DOScale(new Vector2(1, 1), 0.1f);
            });
            playAudioClip(audioClipIntroButton);
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void changeClotheTypeButton(int clotheIndex)
    {
        changeClotheType(clotheIndex);

        // Killing the running tween first lets a quick second press restart the bounce from 0.85
        // instead of competing with the old tween.
        selectClotheButtons[clotheIndex].transform.DOKill();
        selectClotheButtons[clotheIndex].transform.localScale = new Vector2(0.85f, 0.85f);
        selectClotheButtons[clotheIndex].transform.DOScale(1.0f, 0.4f).SetEase(Ease.OutElastic);

        playAudioClip(audioClipButton);
    }

    public void changeClotheType(int clotheIndex)
    {
        // Restores the previous category's button sprite and hides its item list before switching.
        if (clotheTypeSelected != -1)
        {
            selectClotheButtons[clotheTypeSelected].GetComponent<Image>().sprite = spriteButtonNormal;
            itemParents[clotheTypeSelected].gameObject.SetActive(false);
        }

        updateCameraZoom(clotheIndex);

        selectClotheButtons[clotheIndex].GetComponent<Image>().sprite = spriteButtonActive;
        itemParents[clotheIndex].gameObject.SetActive(true);
        clotheTypeSelected = clotheIndex;
    }

    public void changeClothe(int clotheTypeIndex, int clotheIndex)
    {

        // Stored before the switch so the skin case below already reads the new skin index when it
        // picks the hair sprite.
        dressConfiguration[clotheTypeIndex] = clotheIndex;
        switch (clotheTypeIndex)
        {
            case CLOTHE_HANDBAG:
                updateSkinClothe(ClotheType.Handbag, bags[clotheIndex]);
                break;
            case CLOTHE_NECKLESS:
                updateSkinClothe(ClotheType.Neackle, necklesses[clotheIndex]);
                break;
            case CLOTHE_SHOES:
                updateSkinClothe(ClotheType.Shoes, shoes[clotheIndex]);
                break;
            // Setting a base skin drops every attachment remapped onto the old one, so each item
            // is applied again from dressConfiguration. The hair sprite also follows the new skin:
            // hair 2 with skin 1 uses hairs[2].hairsSkin[1].
            case CLOTHE_SKIN:

                changeSkinFace(SKINS_FACE[clotheIndex]);

                updateSkinClothe(ClotheType.Crown, crowns[dressConfiguration[CLOTHE_CROWN]]);
                updateSkinClothe(ClotheType.Hair, hairs[dressConfiguration[CLOTHE_HAIR]].hairsSkin[dressConfiguration[CLOTHE_SKIN]]);
                updateSkinClothe(ClotheType.Dress, dresses[dressConfiguration[CLOTHE_DRESS]]);
                updateSkinClothe(ClotheType.Handbag, bags[dressConfiguration[CLOTHE_HANDBAG]]);
                updateSkinClothe(ClotheType.Neackle, necklesses[dressConfiguration[CLOTHE_NECKLESS]]);
                updateSkinClothe(ClotheType.Shoes, shoes[dressConfiguration[CLOTHE_SHOES]]);
                updateSkinClothe(ClotheType.Glove1, rightGloves[dressConfiguration[CLOTHE_GLOVE]]);
                updateSkinClothe(ClotheType.Glove2, leftGloves[dressConfiguration[CLOTHE_GLOVE]]);
                break;
            // One glove choice sets both hands: Glove1 from rightGloves and Glove2 from leftGloves
            // at the same index.
            case CLOTHE_GLOVE:
                updateSkinClothe(ClotheType.Glove1, rightGloves[clotheIndex]);
                updateSkinClothe(ClotheType.Glove2, leftGloves[clotheIndex]);
                break;
            case CLOTHE_CROWN:
                updateSkinClothe(ClotheType.Crown, crowns[clotheIndex]);
                break;
            case CLOTHE_DRESS:
                updateSkinClothe(ClotheType.Dress, dresses[clotheIndex]);
                break;
            case CLOTHE_HAIR:
                // The hair sprite depends on the current skin index as well as the chosen style.
                updateSkinClothe(ClotheType.Hair, hairs[clotheIndex].hairsSkin[dressConfiguration[CLOTHE_SKIN]]);
                break;
        }
    }

    public void next()
    {

        int actual = dressConfiguration[clotheTypeSelected];
        // The item count is the number of children under the category's itemParents entry, and the
        // index wraps past the last one: with 4 items, index 3 goes to 0.
        int next = actual + 1 < itemParents[clotheTypeSelected].childCount ? actual + 1 : 0;

        changeClothe(clotheTypeSelected, next);
        updateItemSelected(clotheTypeSelected, next);

        // Restarts the delayed happy animation for each change; skin and hair changes don't start
        // it.
        StopCoroutine("randomPrincessAnimation");
        if (clotheTypeSelected != CLOTHE_SKIN && clotheTypeSelected != CLOTHE_HAIR)
            StartCoroutine("randomPrincessAnimation");

        playAudioClip(audioClipChangeClothe);
    }

    public void back()
    {

        int actual = dressConfiguration[clotheTypeSelected];
        // Wraps below zero to the last item: with 4 items, index 0 goes to 3.
        int next = actual - 1 < 0 ? itemParents[clotheTypeSelected].childCount - 1 : actual - 1;

        changeClothe(clotheTypeSelected, next);
        updateItemSelected(clotheTypeSelected, next);

        StopCoroutine("randomPrincessAnimation");
        if (clotheTypeSelected != CLOTHE_SKIN && clotheTypeSelected != CLOTHE_HAIR)
            StartCoroutine("randomPrincessAnimation");

        playAudioClip(audioClipChangeClothe);
    }

    private void updateItemSelected(int clotheTypeIndex, int clotheIndex)
    {

        // Hides every item in the category's list, then shows only the chosen one.
        foreach (Transform t in itemParents[clotheTypeIndex])
        {
            t.gameObject.SetActive(false);
        }

        itemParents[clotheTypeIndex].GetChild(clotheIndex).gameObject.SetActive(true);
    }

    private void changeSkinFace(string name)
    {
        // Replaces the whole skin with a named base skin. SetSlotsToSetupPose and Update(0) make
        // the new attachments show at once instead of on the next frame.
        princessHead.skeleton.SetSkin(name);
        princessHead.skeleton.SetSlotsToSetupPose();
        princessHead.Update(0);
    }

    private void updateSkinClothe(ClotheType clotheType, Sprite sprite)
    {

        // Cloning the current skin keeps every attachment already swapped, so only the one slot
        // below changes.
        customSkin = princessHead.skeleton.Skin.GetClone();

        int slotIndex = princessHead.skeleton.FindSlotIndex(SLOTS_KEYS[0, (int)clotheType]);
        // Reads the attachment from the current skin. It is copied with the sprite and
        // sourceMaterial, and the copy is stored under the same attachment name on the clone.
        Attachment attachment = princessHead.skeleton.Skin.GetAttachment(slotIndex, SLOTS_KEYS[1, (int)clotheType]);

        var clonedAttachment = attachment.GetRemappedClone(sprite, sourceMaterial, true, true, false);

        customSkin.SetAttachment(slotIndex, SLOTS_KEYS[1, (int)clotheType], clonedAttachment);

        princessHead.skeleton.SetSkin(customSkin);
        princessHead.skeleton.SetSlotsToSetupPose();
        princessHead.Update(0);

        // Runs after every single swap; the skin case calls this method eight times in a row.
        Resources.UnloadUnusedAssets();
    }

    private void updateCameraZoom(int clotheTypeIndex)
    {

        // Tweens carry SetTarget(camera), so this kills any zoom tween still running from an
        // earlier selection.
        camera.DOKill();

        DOTween.To(x =>
        {
            // Cast to int, so the zoom moves in whole steps over the 0.6 s.
            camera.pixelsToUnits = (int)x;
        }, camera.pixelsToUnits, CAMERA_ZOOM_PER_CLOTHE[clotheTypeIndex], 0.6f).SetTarget(camera);

        Camera.main.transform.DOKill();
        // The main camera moves for 0.6 s to the category's anchor, the same duration as the zoom.
        Camera.main.transform.DOMove(cameraZoomPositions[clotheTypeIndex].position, 0.6f);

    }

    IEnumerator randomPrincessAnimation()
    {
        // Plays "happy-game" once 1.2 s after a change and the voice clip 0.7 s later.
        // completeAnimation then returns the head to the looping idle.
        yield return new WaitForSeconds(1.2f);

        princessHead.state.SetAnimation(0, "happy-game", false);

        yield return new WaitForSeconds(0.7f);

        playSecondAudioClip(audioClipPrincess);
    }

    /// <summary>
    /// Replaces whatever the second source was playing and returns the new clip's length in
    /// seconds.
    /// </summary>
    public float playSecondAudioClip(AudioClip audioClip)
    {

        secondAudioSource.clip = audioClip;
        secondAudioSource.Play();

        return secondAudioSource.clip.length;
    }

    void completeAnimation(Spine.TrackEntry entry)
    {
        // Only the one-shot happy animation hands control back to the idle loop.
        if (entry.animation.name == "happy-game")
        {
            princessHead.state.SetAnimation(0, "idle-game", true);
        }
    }

    public void saveAndExit()
    {
        // Saves each category under "p1" plus its index, then sets the separate "p1" key to 1.
        for (int i = 0; i < COUNT_ITEMS; i++)
        {
            PlayerPrefs.SetInt("p1" + i, dressConfiguration[i]);
        }
        PlayerPrefs.SetInt("p1", 1);

        goTo = GoTo.PrincessSelector;

        fadeLocalTransition.BeginFade();
        playAudioClip(audioClipExitButton);
    }

    public void exit()
    {
        // Unlike saveAndExit, leaves without writing dressConfiguration to PlayerPrefs.
        goTo = GoTo.PrinceSelector;

        fadeLocalTransition.BeginFade();
        playAudioClip(audioClipExitButton);
    }

    private void changeMainScreen()
    {
        // Game.selectGame receives 0 for PrincessSelector and 1 for PrinceSelector.
        switch (goTo)
        {
            case GoTo.PrinceSelector:
                transform.parent.GetComponent<Game>().selectGame(1);
                break;
            case GoTo.PrincessSelector:
                transform.parent.GetComponent<Game>().selectGame(0);
                break;
        }
    }

    [System.Serializable]
    public class Hairs
    {
        /// <summary>
        /// One sprite per face skin, indexed the same way as SKINS_FACE.
        /// </summary>
        public Sprite[] hairsSkin = new Sprite[3];
    }

    /// <summary>
    /// Column indices into SLOTS_KEYS; their order differs from the CLOTHE_ constants.
    /// </summary>
    public enum ClotheType
    {
        Neackle     = 0,
        Shoes       = 1,
        Handbag     = 2,
        Crown       = 3,
        Hair        = 4,
        Dress       = 5,
        Glove1      = 6,
        Glove2      = 7
    }

    private enum GoTo
    {
        PrincessSelector = 0,
        PrinceSelector = 1
    }
}
