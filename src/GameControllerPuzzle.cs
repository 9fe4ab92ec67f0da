/*
 * Runs a dress-up game on a Spine head, one clothing category at a time. changeClotheType
 * highlights the category's button, shows its item row and tweens the main camera to that
 * category's size and position; next and back step the item with wrap-around. Crown, hair and
 * dress are drawn by remapping princessHead skin attachments, handbag, necklace and shoes by
 * SpriteRenderers, and gloves by toggling objects. All of these paths share dressConfiguration,
 * and the skin index also picks the hair variant. loadPresentation zooms out and loops camera
 * flashes and face animations until backToGame or Exit.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity.Modules.AttachmentTools;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;//Spine::Skin.cs and Spine::SkeletonUtilityBone.cs
using Spine.Unity.Modules;
using Spine.Unity.Examples;
using DG.Tweening;

public class GameControllerPuzzle : MinigameBaseController
{
    private enum ClotheType
    {
        Crown = 0,
        Hair = 1,
        Dress = 2
    }
    /// <summary>
    /// Category indices, used for dressConfiguration, clothes, itemParents, selectClotheButtons,
    /// chapterClothes and the camera tables.
    /// </summary>
    private const int CLOTHE_SKIN = 0;
    private const int CLOTHE_HANDBAG = 1;
    private const int CLOTHE_GLOVE = 2;
    private const int CLOTHE_DRESS = 3;
    private const int CLOTHE_NECKLESS = 4;
    private const int CLOTHE_CROWN = 5;
    private const int CLOTHE_SHOES = 6;
    private const int CLOTHE_HAIR = 7;
    private const float CAMERA_ZOOM_DEFAULT = 6.22f;
    public Material sourceMaterial;
    public GameObject phoneCase;
    /// <summary>
    /// Indexed like CAMERA_ZOOM_PER_CLOTHE, so index 8 must hold the presentation position.
    /// </summary>
    public Transform[] cameraZoomPositions;
    /// <summary>
    /// Both arrays are indexed by the same glove choice, and the glove loop walks rightGloves using
    /// leftGloves' length, so the two need equal length.
    /// </summary>
    public GameObject[] leftGloves, rightGloves;
    /// <summary>
    /// Indexed by category. Only the handbag, necklace and shoes entries get sprites, while entry 0
    /// is switched on in Init.
    /// </summary>
    public SpriteRenderer[] clothes;
    public Transform[] itemParents;
    public Transform[] selectClotheButtons;
    public Sprite spriteButtonActive, spriteButtonNormal;
    public Sprite[] bags, feets, dresses, necklesses, crowns, shoes;
    public Hairs[] hairs;
    public AudioSource secondAudioSource, thirdAudioSource;

    public AudioClip returnSound;
    public SkeletonAnimation princessHead;
    public Sprite spriteNone;
    public ParticleSystem particleSystemCamera;

    public AudioClip audioClipCameraShoot1, audioClipCameraShoot2,
                    audioClipButton, audioClipChangeClothe;

    public AudioClip[] princessSounds;
    private Transform actualItems;
	private int[] dressConfiguration;
    private Skin customSkin;

    private Skin templateSkin;
    /// <summary>
    /// Only handbag, dress, necklace, crown and shoes are filled, in Awake, and changeClothe reads
    /// it only for handbag, necklace and shoes.
    /// </summary>
    private Sprite[][] chapterClothes = new Sprite[8][];
    /// <summary>
    /// A value of -1 means no category is highlighted yet, so changeClotheType has nothing to
    /// reset.
    /// </summary>
    private int clotheTypeSelected;


    /// <summary>
    /// True between loadPresentation and backToGame or Exit. It lengthens the wait before a face
    /// animation and makes completeAnimation schedule the next one.
    /// </summary>
    private bool isPresentation;

    /// <summary>
    /// Also the index space of Hairs.hairsSkin and of dressConfiguration[CLOTHE_SKIN].
    /// </summary>
    private readonly string[] SKINS_FACE = { "black", "blond", "brown" };
    /// <summary>
    /// Paired by index with princessSounds in randomPrincessAnimation.
    /// </summary>
    private readonly string[] FACE_ANIMATIONS = { "happy-face", "heart-eyes" };
    /// <summary>
    /// One orthographic size for each category 0 to 7, plus index 8 for the presentation view.
    /// </summary>
    private readonly float[] CAMERA_ZOOM_PER_CLOTHE = {6.22f,//SKIN

                                                    6.22f,//HANDBAG
                                                    6.22f,//GLOVES
                                                    6.22f,//DRESS
                                                    
                                                    2.8f,//NECKLESS TOP
                                                    3.5f,//CROWN
                                                    3.8f,//SHOES
                                                    4f,//HAIR
                                                    5.5f}; //PRESENTATION;
    /// <summary>
    /// Row 0 holds slot names and row 1 holds attachment names; the columns follow ClotheType
    /// Crown, Hair and Dress.
    /// </summary>
    private readonly string[,] SLOTS_KEYS =
    {
        {
            "crown",
            "hair",
            "white-dress"
        },
        {
            "crown-skin",
            "hair-skin",
            "skin-dress"
        }
    };


    [System.Serializable]
    public class Hairs
    {
        /// <summary>
        /// One hair sprite for each face skin, in SKINS_FACE order.
        /// </summary>
        public Sprite[] hairsSkin = new Sprite[3];
    }

    private void Awake()
    {
        chapterClothes[CLOTHE_HANDBAG] = bags;
        chapterClothes[CLOTHE_DRESS] = dresses;
        chapterClothes[CLOTHE_NECKLESS] = necklesses;
        chapterClothes[CLOTHE_CROWN] = crowns;
        chapterClothes[CLOTHE_SHOES] = shoes;
        // A placeholder until the first updateSkinClothe call replaces it with a clone of the live
        // skin.
        customSkin = new Skin("custom-skin");
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public override void Init()
    {
        gameObject.SetActive(true);
        phoneCase.SetActive(false);
        clothes[0].gameObject.SetActive(true);

        // Cleared first so the changeClotheType(0) below has no earlier button to reset.
        clotheTypeSelected = -1;

        dressConfiguration = new int[8];
        // dressConfiguration is all zeros, so every category is applied and shown with its first
        // item. Skin comes first at index 0 and reapplies crown, hair and dress with item 0.
        for (var i = 0; i < itemParents.Length; i++)
        {
            changeClothe(i, dressConfiguration[i]);
            updateItemSelected(i, 0);
        }
        // Removed first, so repeated Init calls keep one handler.
        princessHead.state.Complete -= completeAnimation;
        princessHead.state.Complete += completeAnimation;
        minigamePanel.SetActive(true);

        // Child 0 holds the dressing controls and child 1 the presentation controls; only one is
        // shown at a time.
        minigamePanel.transform.GetChild(0).gameObject.SetActive(true);
        minigamePanel.transform.GetChild(1).gameObject.SetActive(false);

        changeClotheType(0);
    }

    public override void Restart()
    {

    }

    public override void Exit()
    {
        gameObject.SetActive(false);
        StopAllCoroutines();
        phoneCase.SetActive(true);
        minigamePanel.SetActive(false);
        particleSystemCamera.gameObject.SetActive(false);
        StopCoroutine("flashSounds");
        isPresentation = false;

        Camera.main.DOKill();
        Camera.main.transform.DOKill();
        Camera.main.orthographicSize = CAMERA_ZOOM_DEFAULT;
        Camera.main.transform.position = new Vector3(0, 0, -15);

        // Init leaves a category selected, so this index points at a real button and row.
        selectClotheButtons[clotheTypeSelected].GetComponent<Image>().sprite = spriteButtonNormal;
        itemParents[clotheTypeSelected].gameObject.SetActive(false);

    }

    public void changeClotheTypeButton(int clotheIndex)
    {
        changeClotheType(clotheIndex);

        selectClotheButtons[clotheIndex].transform.DOKill();
        selectClotheButtons[clotheIndex].transform.localScale = new Vector2(0.85f, 0.85f);
        selectClotheButtons[clotheIndex].transform.DOScale(1, 0.4f).SetEase(Ease.OutElastic);
        playAudioClip(audioClipButton);
    }
    public void changeClotheType(int clotheIndex)
    {
        // Resets the previous button and hides its row before the new category takes over.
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
        dressConfiguration[clotheTypeIndex] = clotheIndex;
        switch (clotheTypeIndex)
        {
            case CLOTHE_HANDBAG:
            case CLOTHE_NECKLESS:
            case CLOTHE_SHOES:

                // The category index selects both the renderer and its sprite list; for example,
                // shoes item 2 sets clothes[6] to shoes[2].
                clothes[clotheTypeIndex].sprite = chapterClothes[clotheTypeIndex][clotheIndex];

                break;
            case CLOTHE_SKIN:
                // The named face skin replaces the custom skin, so crown, hair and dress are
                // remapped again afterwards, with the hair matching the new skin.
                changeSkinFace(SKINS_FACE[clotheIndex]);
                updateSkinClothe(ClotheType.Crown, crowns[dressConfiguration[CLOTHE_CROWN]]);
                updateSkinClothe(ClotheType.Hair, hairs[dressConfiguration[CLOTHE_HAIR]].hairsSkin[dressConfiguration[CLOTHE_SKIN]]);
                updateSkinClothe(ClotheType.Dress, dresses[dressConfiguration[CLOTHE_DRESS]]);

                break;
            case CLOTHE_GLOVE:
                // Every glove pair is hidden so that exactly the chosen pair stays visible.
                for (var i = 0; i < leftGloves.Length; i++)
                {
                    leftGloves[i].SetActive(false);
                    rightGloves[i].SetActive(false);
                }

                leftGloves[clotheIndex].SetActive(true);
                rightGloves[clotheIndex].SetActive(true);

                break;
            case CLOTHE_CROWN:
                updateSkinClothe(ClotheType.Crown, crowns[clotheIndex]);
                break;
            case CLOTHE_DRESS:
                updateSkinClothe(ClotheType.Dress, dresses[clotheIndex]);
                break;
            case CLOTHE_HAIR:
                updateSkinClothe(ClotheType.Hair, hairs[clotheIndex].hairsSkin[dressConfiguration[CLOTHE_SKIN]]);
                break;
        }
    }

    public void next()
    {
        int itemActive = dressConfiguration[clotheTypeSelected];
        // The row's child count is the number of items, so stepping wraps around: with 4 items,
        // index 3 goes to 0.
        int itemSelected = itemActive + 1 < itemParents[clotheTypeSelected].childCount ? itemActive + 1 : 0;

        changeClothe(clotheTypeSelected, itemSelected);
        updateItemSelected(clotheTypeSelected, itemSelected);
        // Restarting keeps a single pending face animation, and each tap starts its 1.2 s wait
        // over. Skin and hair changes play no reaction.
        StopCoroutine("randomPrincessAnimation");
        if (clotheTypeSelected != CLOTHE_SKIN && clotheTypeSelected != CLOTHE_HAIR)
        {
            StartCoroutine("randomPrincessAnimation");
        }

        playAudioClip(audioClipChangeClothe);
    }

    public void back()
    {
        int itemActive = dressConfiguration[clotheTypeSelected];
        // Wraps the other way: with 4 items, index 0 goes to 3.
        int itemSelected = itemActive - 1 < 0 ? itemParents[clotheTypeSelected].childCount - 1 : itemActive - 1;

        changeClothe(clotheTypeSelected, itemSelected);
        updateItemSelected(clotheTypeSelected, itemSelected);
        StopCoroutine("randomPrincessAnimation");
        if (clotheTypeSelected != CLOTHE_SKIN && clotheTypeSelected != CLOTHE_HAIR)
        {
            StartCoroutine("randomPrincessAnimation");
        }
        playAudioClip(audioClipChangeClothe);

    }

    private void updateItemSelected(int clotheTypeIndex, int clotheIndex)
    {
        // Hides every item in the row and then shows the chosen one, so clotheIndex must be below
        // the row's child count.
        foreach (Transform child in itemParents[clotheTypeIndex]) {
            child.gameObject.SetActive(false);
        }

        itemParents[clotheTypeIndex].GetChild(clotheIndex).gameObject.SetActive(true);
    }


    private void changeSkinFace(string name)
    {
        // Replaces the whole skin with a named face skin and refreshes the pose at once.
        princessHead.skeleton.SetSkin(name);
        princessHead.skeleton.SetSlotsToSetupPose();
        princessHead.Update(0);

    }

    // Spine runtime clone all atlas 
    private void updateSkinClothe(ClotheType clotheType, Sprite sprite)
    {
        // Cloning the live skin keeps the other remapped items, so crown, hair and dress can be
        // changed independently.
        customSkin = SkinUtilities.GetClone(princessHead.skeleton.skin);
        int slotIndex = princessHead.skeleton.FindSlotIndex(SLOTS_KEYS[0, (int)clotheType]);
        Attachment attachment = princessHead.skeleton.skin.GetAttachment(slotIndex, SLOTS_KEYS[1, (int)clotheType]);
        // The attachment in the current skin serves as a template, and its clone is remapped onto
        // the new sprite.
        Attachment newAttachment = attachment.GetRemappedClone(sprite, sourceMaterial, true, true);//use force when sprite region mode is true
        customSkin.SetAttachment(slotIndex, SLOTS_KEYS[1, (int)clotheType], newAttachment);
        princessHead.skeleton.SetSkin(customSkin);
        // A setup-pose reset and a zero-delta update show the new attachment in the same frame.
        princessHead.skeleton.SetSlotsToSetupPose();
        princessHead.Update(0);
        Resources.UnloadUnusedAssets();
    }

    private void updateCameraZoom(int clotheTypeIndex)
    {
        // Running tweens are killed first, so switching categories mid-zoom does not leave two
        // tweens fighting over the camera. Both size and position move over 0.6 s.
        Camera.main.DOKill();
        Camera.main.DOOrthoSize(CAMERA_ZOOM_PER_CLOTHE[clotheTypeIndex], 0.6f);

        Camera.main.transform.DOKill();
        Camera.main.transform.DOMove(cameraZoomPositions[clotheTypeIndex].position, 0.6f, false);
    }

    private IEnumerator randomPrincessAnimation()
    {
        // A wait of 3 s in the presentation and 1.2 s otherwise. An id of 0 or 1 picks the face
        // animation and the matching sound.
        yield return new WaitForSeconds(isPresentation ? 3 : 1.2f);
        int id = Random.Range(0, 2);
        princessHead.state.SetAnimation(0, FACE_ANIMATIONS[id], false);
        playSecondAudioClip(princessSounds[id]);
    }

    private void completeAnimation(TrackEntry entry)
    {
        // After either face animation the head goes back to the idle loop. In the presentation the
        // next face animation is then scheduled, which keeps the loop going.
        if (entry.animation.name == FACE_ANIMATIONS[1] || entry.animation.name == FACE_ANIMATIONS[0])
        {
            princessHead.state.SetAnimation(0, "idle", true);
            if (isPresentation)
            {
                StartCoroutine("randomPrincessAnimation");
            }
        }
    }

    public void loadPresentation()
    {
        // Index 8 is the presentation entry in both camera tables.
        updateCameraZoom(8);
        minigamePanel.transform.GetChild(0).gameObject.SetActive(false);
        minigamePanel.transform.GetChild(1).gameObject.SetActive(true);
        StartCoroutine("flashSounds");
        // flashSounds starts randomPrincessAnimation only after 0.4 s, by which time this flag is
        // set, so the first face animation already uses the 3 s wait.
        isPresentation = true;

    }

    public void backToGame()
    {
        StopCoroutine("flashSounds");
        isPresentation = false;
        // Returns the camera to the size and position of the category that was active before the
        // presentation.
        updateCameraZoom(clotheTypeSelected);
        minigamePanel.transform.GetChild(0).gameObject.SetActive(true);
        minigamePanel.transform.GetChild(1).gameObject.SetActive(false);
        particleSystemCamera.gameObject.SetActive(false);

    }


    /// <summary>
    /// Turns on the camera particles after 0.4 s and then plays a random shutter sound every 0.3,
    /// 0.4 or 0.5 s. The loop has no exit of its own and ends only when the coroutine is stopped or
    /// the object is deactivated.
    /// </summary>
    private IEnumerator flashSounds()
    {
        yield return new WaitForSeconds(0.4f);
        particleSystemCamera.gameObject.SetActive(true);
        StartCoroutine("randomPrincessAnimation");
        while (true)
        {
            yield return new WaitForSeconds(Random.RandomRange(3, 6) * 0.1f);
            playThirdAudioClip(Random.RandomRange(0, 2) == 0 ? audioClipCameraShoot1 : audioClipCameraShoot2);
        }

    }
    /// <summary>
    /// Plays the clip on the second source, replacing whatever that source was playing, and returns
    /// the clip's length in seconds.
    /// </summary>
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
}
