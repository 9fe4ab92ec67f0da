/*
 * Runs a dress-up minigame for a Spine-animated prince. Init loads seven saved choices from
 * PlayerPrefs into dressConfiguration, applies each to the skeleton through changeClothe and shows
 * the matching item icon. Category buttons call changeClotheType, which moves the highlight, shows
 * that category's items and tweens the camera. next and back cycle the selected category's choice,
 * and each change rebuilds a cloned skin with a remapped sprite attachment. saveAndExit or exit
 * sets goTo and starts a fade, whose fade-out callback changeMainScreen switches screens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Model;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules.AttachmentTools;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameControllerClothesPrince : MinigameBaseController {

	/// <summary>
	/// Category indexes shared by dressConfiguration, itemParents, selectClotheButtons,
	/// CAMERA_ZOOM_PER_CLOTHE and the PlayerPrefs key suffix.
	/// </summary>
	public const int CLOTHE_SKIN = 0;
	public const int CLOTHE_SHIRT = 1;
	public const int CLOTHE_PANTS = 2;
	public const int CLOTHE_BELT = 3;
	public const int CLOTHE_CROWN = 4;
	public const int CLOTHE_SHOES = 5;
	public const int CLOTHE_HAIR = 6;
	public const int COUNT_ITEMS = 7;

	/// <summary>
	/// Values are column indexes into SLOTS_KEYS, and their order differs from the CLOTHE_*
	/// constants: Pants is 0 here but CLOTHE_PANTS is 2.
	/// </summary>
	public enum ClotheType {
		Pants,
		Shirt,
		Boots,
		Belt,
		Crown,
		Hair
	}

	private enum GoTo {PrincessSelector, PrinceSelector};

	private GoTo goTo;

	/// <summary>
	/// Base skin names, indexed by dressConfiguration[CLOTHE_SKIN].
	/// </summary>
	public readonly string[] SKINS_FACE = {"brown-prince", "black-prince" ,"blond-prince"};
	private const float CAMERA_ZOOM_DEFAULT = 100.0f;
	/// <summary>
	/// Target pixelsToUnits per category index; for example, the belt (3) zooms to 200.
	/// </summary>
	private readonly float[] CAMERA_ZOOM_PER_CLOTHE = {100.0f, 100.0f, 100.0f, 200.0f, 160.0f, 150.0f, 160.0f, 150.0f, 100.0f};
	
	/// <summary>
	/// Row 0 holds slot names and row 1 the attachment name in that slot, both indexed by
	/// (int)ClotheType.
	/// </summary>
	public readonly string[,] SLOTS_KEYS = {
		{"pants", "shirt", "boots", "belt", "crown", "hair"},
		{"pants-skin", "shirt-skin", "boots-skin", "belt-skin", "crown-skin", "hair-skin"}
	};
	
	public FadeLocalTransition fadeLocalTransition;
	public ScaleWidthCamera camera;
	public Material sourceMaterial;
	public Transform[] cameraZoomPositions;
	public Transform[] itemParents;
	public Transform[] selectClotheButtons;
	public Sprite spriteButtonActive, spriteButtonNormal;
	public Sprite[] pants, shirt, belts, crowns, shoes;
	public Hairs[] hairs;
	public AudioSource secondAudioSource;
	public AudioClip returnSound;

	[System.Serializable]
	public class Hairs {
		/// <summary>
		/// One hair sprite per face skin, indexed by the current skin choice.
		/// </summary>
		public Sprite[] hairsSkin = new Sprite[3];
	}

	public SkeletonAnimation princeSkeleton;
	public Sprite spriteNone;


	public AudioClip audioClipButton, audioClipExitButton, audioClipChangeClothe, audioClipIntroButton, audioClipPrince;

	private Transform actualItems;
	/// <summary>
	/// Chosen item index per category, written by changeClothe and saved by saveAndExit.
	/// </summary>
	private int[] dressConfiguration;
	private Skin customSkin, templateSkin;

	/// <summary>
	/// -1 means no category is highlighted yet, so changeClotheType has nothing to reset.
	/// </summary>
	private int clotheTypeSelected = -1;

	// Use this for initialization
	private void Awake () {
		customSkin = new Skin("custom-skin");
	}

	private void Start () {
	}
	
	private void Update () {
	}

	public override void Init () {
		gameObject.SetActive(true);

		minigamePanel.SetActive(true);

		clotheTypeSelected = -1;
		dressConfiguration = new int[COUNT_ITEMS];

		// Skin (index 0) comes first and reapplies the other categories from the still-zeroed
		// array; later iterations then overwrite each category with its saved value.
		for (int i=0; i<COUNT_ITEMS; i++) {
			// i = 3 reads key "p23". Unsaved keys default to 0.
			dressConfiguration [i] = PlayerPrefs.GetInt ("p2" + i ,0);
            changeClothe (i, dressConfiguration [i]);
            updateItemSelected (i, dressConfiguration [i]);
		}



		// saveAndExit and exit set goTo before BeginFade, so changeMainScreen knows where to go.
		fadeLocalTransition.onFadeOut (changeMainScreen);

		minigamePanel.SetActive(true);
		minigamePanel.transform.GetChild(0).gameObject.SetActive(true);
		minigamePanel.transform.GetChild(1).gameObject.SetActive(false);



		// Removing first keeps repeated Init calls from stacking duplicate handlers.
		princeSkeleton.state.Complete -= completeAnimation;
		princeSkeleton.state.Complete += completeAnimation;
		princeSkeleton.state.SetAnimation(0, "idle-game", true);

		changeClotheType(0);
		StartCoroutine("buttonAnimationIntro");

        MusicManager.instance.playTrack(0, 0);
	}
		
	public override void Restart () {
	}

	public override void Exit () {
		gameObject.SetActive(false);
		StopAllCoroutines();
		minigamePanel.SetActive(false);
		StopCoroutine("flashSounds");
		Camera.main.DOKill();
		Camera.main.transform.DOKill();
		Camera.main.transform.position = new Vector3(0, 0, -15.0f);
		camera.DOKill();
		camera.pixelsToUnits = CAMERA_ZOOM_DEFAULT;
		// Relies on Init having set clotheTypeSelected to a valid index.
		selectClotheButtons[clotheTypeSelected].GetComponent<Image>().sprite = spriteButtonNormal;
		itemParents[clotheTypeSelected].gameObject.SetActive(false);
	}

	/// <summary>
	/// All buttons start at scale zero. Each child of their parent except the last then pops to 1.2
	/// and back to 1, 0.1 s apart, with a sound.
	/// </summary>
	private IEnumerator buttonAnimationIntro() {
		foreach (Transform button in selectClotheButtons) {
			button.transform.localScale = new Vector3();
		}

		for (int i = 0; i < selectClotheButtons[0].transform.parent.GetChildCount() - 1; i++) {
			// A per-iteration copy, so each OnComplete lambda scales its own child.
			int index = i;
            selectClotheButtons[0].transform.parent.GetChild(index).DOScale(new Vector2(1.2f, 1.2f), 0.1f).OnComplete(() => {
                selectClotheButtons[0].transform.parent.GetChild(index).transform.DOScale(new Vector2(1f, 1f), 0.1f);
                });
                playAudioClip(audioClipIntroButton);
			yield return new WaitForSeconds(0.1f);
		}
	}

	public void changeClotheTypeButton(int clotheIndex) {
		changeClotheType(clotheIndex);
		// Killing the running tween lets repeated presses restart the bounce from 0.85.
		selectClotheButtons[clotheIndex].transform.DOKill();
		selectClotheButtons[clotheIndex].transform.localScale = new Vector2(0.85f, 0.85f);
		selectClotheButtons[clotheIndex].transform.DOScale(1.0f, 0.4f).SetEase(Ease.OutElastic);
		playAudioClip(audioClipButton);
	}


	public void changeClotheType(int clotheIndex) {
		if (clotheTypeSelected != -1) {
			selectClotheButtons[clotheTypeSelected].GetComponent<Image>().sprite = spriteButtonNormal;
			itemParents[clotheTypeSelected].gameObject.SetActive(false);
		}

		updateCameraZoom(clotheIndex);
		selectClotheButtons[clotheIndex].GetComponent<Image>().sprite = spriteButtonActive;
		itemParents[clotheIndex].gameObject.SetActive(true);

		clotheTypeSelected = clotheIndex;
	}

	/// <summary>
	/// Skin case: SetSkin replaces every attachment, so all clothes are reapplied on top. Hair
	/// depends on skin tone; skin 1 with hair 2 uses hairs[2].hairsSkin[1].
	/// </summary>
	public void changeClothe(int clotheTypeIndex, int clotheIndex) {
		dressConfiguration [clotheTypeIndex] = clotheIndex;

		switch (clotheTypeIndex) {
		case CLOTHE_PANTS:
			updateSkinClothe(ClotheType.Pants, pants[clotheIndex]);
			break;
		case CLOTHE_SHIRT:
			updateSkinClothe(ClotheType.Shirt, shirt[clotheIndex]);
			break;
		case CLOTHE_SHOES:
			updateSkinClothe(ClotheType.Boots, shoes[clotheIndex]);
			break;
		case CLOTHE_BELT:
			updateSkinClothe(ClotheType.Belt, belts[clotheIndex]);
			break;
		case CLOTHE_SKIN:
			changeSkinFace(SKINS_FACE[clotheIndex]);

			updateSkinClothe(ClotheType.Crown, crowns[dressConfiguration[CLOTHE_CROWN]]);
			updateSkinClothe(ClotheType.Hair, hairs [dressConfiguration [CLOTHE_HAIR]].hairsSkin [dressConfiguration [CLOTHE_SKIN]]);
			updateSkinClothe(ClotheType.Boots, shoes[dressConfiguration[CLOTHE_SHOES]]);
			updateSkinClothe(ClotheType.Pants, pants[dressConfiguration[CLOTHE_PANTS]]);
			updateSkinClothe(ClotheType.Shirt, shirt[dressConfiguration[CLOTHE_SHIRT]]);
			updateSkinClothe(ClotheType.Belt, belts[dressConfiguration[CLOTHE_BELT]]);
						
			break;
		case CLOTHE_CROWN:
			updateSkinClothe(ClotheType.Crown, crowns[clotheIndex]);
			break;
		case CLOTHE_HAIR:
			updateSkinClothe(ClotheType.Hair, hairs [clotheIndex].hairsSkin [dressConfiguration [CLOTHE_SKIN]]);
			break;
		}

		// The "capa" slot is visible only while shirt choice 2 is worn.
		showCap (dressConfiguration [CLOTHE_SHIRT] == 2);
	}

	public void next() {
		int clotheIndex = dressConfiguration [clotheTypeSelected];

		// Wraps forward: with 4 items, index 3 goes to 0.
		int newClotheIndex =  clotheIndex + 1 < itemParents[clotheTypeSelected].childCount ? clotheIndex + 1 : 0;
		changeClothe (clotheTypeSelected, newClotheIndex);
		updateItemSelected (clotheTypeSelected, newClotheIndex);
		// Restarts the delayed happy animation; skin and hair changes do not trigger it.
		StopCoroutine ("randomPrinceAnimation");

		if (clotheTypeSelected != CLOTHE_SKIN && clotheTypeSelected != CLOTHE_HAIR) {
			StartCoroutine ("randomPrinceAnimation");
		}

		playAudioClip (audioClipChangeClothe);
	}

	public void back() {
		int clotheIndex = dressConfiguration [clotheTypeSelected];

		// Wraps backward: index 0 goes to childCount - 1.
		int newClotheIndex =  clotheIndex - 1 < 0 ? itemParents[clotheTypeSelected].childCount - 1 : clotheIndex - 1;
		changeClothe (clotheTypeSelected, newClotheIndex);
		updateItemSelected (clotheTypeSelected, newClotheIndex);
		StopCoroutine ("randomPrinceAnimation");

		if (clotheTypeSelected != CLOTHE_SKIN && clotheTypeSelected != CLOTHE_HAIR) {
			StartCoroutine ("randomPrinceAnimation");
		}

		playAudioClip (audioClipChangeClothe);
	}

	/// <summary>
	/// Hides all item icons in the category, then shows the one at clotheIndex.
	/// </summary>
	private void updateItemSelected(int clotheTypeIndex, int clotheIndex) {
		foreach (Transform child in itemParents[clotheTypeIndex]) {
			child.gameObject.SetActive(false);
		}

		itemParents[clotheTypeIndex].GetChild(clotheIndex).gameObject.SetActive(true);
	}

	/// <summary>
	/// SetSlotsToSetupPose applies the new skin's default attachments, and Update(0) refreshes the
	/// skeleton at once.
	/// </summary>
	private void changeSkinFace(string name) {
		princeSkeleton.skeleton.SetSkin(name);
		princeSkeleton.skeleton.SetSlotsToSetupPose();
		princeSkeleton.Update(0);
	}

	private void updateSkinClothe(ClotheType clotheType , Sprite sprite) {
		// Cloning the current skin keeps earlier clothes, so each call swaps just one attachment.
		customSkin = princeSkeleton.skeleton.skin.GetClone();

		int slotCode = princeSkeleton.skeleton.FindSlotIndex (SLOTS_KEYS [0, (int) clotheType]);
		Attachment source = princeSkeleton.skeleton.skin.GetAttachment(slotCode, SLOTS_KEYS[1, (int)clotheType]);
        
        // Copies the template attachment, mapped onto the given sprite with sourceMaterial.
        Attachment newAttachment = source.GetRemappedClone(sprite, sourceMaterial);
        customSkin.SetAttachment(slotCode, SLOTS_KEYS[1, (int)clotheType], newAttachment);
        
		princeSkeleton.skeleton.SetSkin(customSkin);
		princeSkeleton.skeleton.SetSlotsToSetupPose();
		princeSkeleton.Update(0);
        
        
        // Lets Unity release assets that nothing references anymore, such as those left behind by
        // replaced skins.
        Resources.UnloadUnusedAssets();
    }

	private void showCap(bool show = true) {
		Slot slot = princeSkeleton.skeleton.FindSlot ("capa");
		// Alpha 0 hides the slot, 1 shows it.
		slot.a = show ? 1 : 0;
	}

	private void updateCameraZoom(int clotheTypeIndex) {
		camera.DOKill();
		// Tweens pixelsToUnits, truncated to int on each step, over 0.6 s alongside the camera
		// move; SetTarget lets camera.DOKill stop it.
		DOTween.To(x => camera.pixelsToUnits = (int)x, camera.pixelsToUnits, CAMERA_ZOOM_PER_CLOTHE [clotheTypeIndex], 0.6f).SetTarget(camera);
		Camera.main.transform.DOKill();
		Camera.main.transform.DOMove(cameraZoomPositions [clotheTypeIndex].position, 0.6f);
	}

	/// <summary>
	/// Waits 1.2 s, then plays "happy-game" once; completeAnimation returns to the looping idle.
	/// </summary>
	private IEnumerator randomPrinceAnimation() {
		yield return new WaitForSeconds(1.2f);

		princeSkeleton.state.SetAnimation(0, "happy-game", false);
		playSecondAudioClip (audioClipPrince);
	}

	public float playSecondAudioClip(AudioClip audioClip) {
		secondAudioSource.clip = audioClip;
		secondAudioSource.Play ();

		// Returns the clip length in seconds.
		return secondAudioSource.clip.length;
	}

	private void completeAnimation(TrackEntry entry) {
		if (entry.animation.name == "happy-game") {
			princeSkeleton.state.SetAnimation(0, "idle-game", true);
		}
	}

	/// <summary>
	/// Writes keys "p20" to "p26", which Init reads, and sets "p2" to 1.
	/// </summary>
	public void saveAndExit () {
		for (int i=0; i<COUNT_ITEMS; i++) {
			PlayerPrefs.SetInt ("p2" + i, dressConfiguration [i]);
		}
		PlayerPrefs.SetInt ("p2", 1);

		goTo = GoTo.PrinceSelector;
		fadeLocalTransition.BeginFade ();
		playAudioClip (audioClipExitButton);

	}

	public void exit() {
		goTo = GoTo.PrincessSelector;
		fadeLocalTransition.BeginFade ();
		playAudioClip (audioClipExitButton);
	}

	/// <summary>
	/// Game.selectGame(1) opens the prince selector and selectGame(0) opens the princess selector.
	/// </summary>
	private void changeMainScreen() {
        switch (goTo) {
            case GoTo.PrinceSelector:
                transform.parent.GetComponent<Game>().selectGame(1);
                break;
            case GoTo.PrincessSelector:
                transform.parent.GetComponent<Game>().selectGame(0);
                break;
        }
	}
		
}
