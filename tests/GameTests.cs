/*
 * Drives whole game screens end to end: scenes are registered and loaded, and the Game object
 * switches between numbered screens with selectGame. The tests check Spine skins and slot sprites,
 * active objects, the music AudioSource, camera zoom and saved PlayerPrefs. Outfits are saved as
 * one int per clothing type, under "p10" to "p17" for the princess and "p20" to "p26" for the
 * prince. "p1" or "p2" is a flag that is cleared once the main screen has celebrated. Screen
 * changes wait 0.6 s before the next screen counts as active.
 */
using System.Collections.Generic;
using System.Linq;
using Model;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : World
{
    static Game LoadGame()
    {
        // Registers the scenes, loads scene 1 and runs one 1/60 s frame before finding the Game
        // object, so its screens are set up when a test begins.
        Scenes.Register();
        EngineHost.LoadScene(1);
        EngineHost.Step(1 / 60f);
        return Find<Game>("Game");
    }

    /// <summary>
    /// Returns the name of the sprite attached to a slot, which the assertions compare with names
    /// such as "crowns[1]".
    /// </summary>
    static string SlotSprite(string skeletonObject, string slot) =>
        Find<SkeletonAnimation>(skeletonObject).skeleton.FindSlot(slot).attachment.sprite.name;

    static bool Active(string name) => EngineHost.Find(name).activeSelf;

    /// <summary>
    /// Objects are named "Screen.itemParents[type]", so Items("ClothesPrincess", 5) is the holder
    /// of the crown items.
    /// </summary>
    static Transform Items(string screen, int type) => EngineHost.Find($"{screen}.itemParents[{type}]").transform;

    static void PressAndFade(Game game, System.Action press, int screen)
    {
        // The press comes first; after the 0.6 s wait, the screen with the given index must be
        // active.
        press();
        Wait(0.6f);
        Assert.True(game.games[screen].gameObject.activeSelf);
    }

    [Fact]
    public void Start_BlinksLoadsGameSceneAndOpensPrincessWithMusic()
    {
        // Starts from an empty string table. The loading image's alpha is about 0.5 at 0.5 s, and
        // the loading object is still there at 1.4 s but gone by 1.6 s. By then the strings and
        // sounds are filled in, and the princess main screen opens with tracks[0] playing.
        MultilanguageStrings.strings = new Dictionary<string, string>();
        Scenes.Register();
        EngineHost.LoadScene(0);
        Image loading = Find<Image>("Loading");
        Wait(0.5f);
        Assert.InRange(loading.color.a, 0.45f, 0.55f);
        Wait(0.9f);
        Assert.NotNull(EngineHost.Find("Loading"));
        Wait(0.2f);
        Assert.Null(EngineHost.Find("Loading"));
        Assert.Equal("Play", MultilanguageStrings.strings["play"]);
        Assert.Equal(0.5f, MultilanguageSounds.sounds["princess"].length, 3);
        Wait(0.1f);
        Assert.True(Active("MainPrincess"));
        AudioSource music = Find<AudioSource>("Model");
        Assert.Equal("tracks[0]", music.clip.name);
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void PrincessMain_ShowsSavedOutfitCelebratesOnceAndSwitches()
    {
        // These values match the slot checks below: p10 = 2 is the blond skin, then p11 bag, p12
        // gloves, p13 dress, p14 necklace, p15 crown and p16 shoes. p17 is the hair, whose sprite
        // also carries the skin index (hairs[1].hairsSkin[2]). Setting p1 to 1 asks for a
        // celebration.
        int[] outfit = { 2, 1, 2, 1, 2, 1, 2, 1 };
        for (int i = 0; i < 8; i++) PlayerPrefs.SetInt("p1" + i, outfit[i]);
        PlayerPrefs.SetInt("p1", 1);
        Game game = null;
        Assert.Contains("interstitial", Output(() => game = LoadGame()));
        string skeleton = "MainPrincess.skeletonPrincess";
        Assert.Equal("blond", Find<SkeletonAnimation>(skeleton).skeleton.Skin.name);
        Assert.Equal("bags[1]", SlotSprite(skeleton, "bag"));
        Assert.Equal("leftGloves[2]", SlotSprite(skeleton, "glove-1"));
        Assert.Equal("dresses[1]", SlotSprite(skeleton, "dress"));
        Assert.Equal("necklesses[2]", SlotSprite(skeleton, "necklace"));
        Assert.Equal("crowns[1]", SlotSprite(skeleton, "crown"));
        Assert.Equal("shoes[2]", SlotSprite(skeleton, "shoes"));
        Assert.Equal("hairs[1].hairsSkin[2]", SlotSprite(skeleton, "hair"));

        // The celebration clears p1 to 0 and shows confetti at once; particleSystemCamera turns on
        // by 1.5 s and is off again by 6 s.
        Assert.Equal(0, PlayerPrefs.GetInt("p1"));
        Assert.True(Active("MainPrincess.particleSystemConfetti"));
        Assert.False(Active("MainPrincess.particleSystemCamera"));
        Wait(1.5f);
        Assert.True(Active("MainPrincess.particleSystemCamera"));
        Wait(4.5f);
        Assert.False(Active("MainPrincess.particleSystemCamera"));

        // play leads to screen 2, nextCharacter to 4 and backCharacter to 1, which also hides
        // screen 0; leaving the screen hides the confetti.
        GameControllerMainPrincess main = (GameControllerMainPrincess)game.games[0];
        PressAndFade(game, main.play, 2);
        game.selectGame(0);
        Assert.False(Active("MainPrincess.particleSystemConfetti"));
        PressAndFade(game, main.nextCharacter, 4);
        game.selectGame(0);
        PressAndFade(game, main.backCharacter, 1);
        Assert.False(game.games[0].gameObject.activeSelf);
    }

    [Fact]
    public void PrinceMain_ShowsSavedOutfitWithCapeOnlyForShirtTwoAndSwitches()
    {
        // For the prince, p20 = 1 is the black-prince skin, followed by shirt, pants, belt, crown,
        // boots and hair. Shirt 2 makes the cape slot opaque (alpha 1); after p21 is set to 1 the
        // same slot has alpha 0. This screen plays tracks[1].
        int[] outfit = { 1, 2, 1, 2, 1, 2, 1 };
        for (int i = 0; i < 7; i++) PlayerPrefs.SetInt("p2" + i, outfit[i]);
        PlayerPrefs.SetInt("p2", 1);
        Game game = LoadGame();
        Assert.Contains("interstitial", Output(() => game.selectGame(1)));
        string skeleton = "MainPrince.skeletonPrince";
        Assert.Equal("black-prince", Find<SkeletonAnimation>(skeleton).skeleton.Skin.name);
        Assert.Equal("shirt[2]", SlotSprite(skeleton, "shirt"));
        Assert.Equal("pants[1]", SlotSprite(skeleton, "pants"));
        Assert.Equal("belts[2]", SlotSprite(skeleton, "belt"));
        Assert.Equal("crowns[1]", SlotSprite(skeleton, "crown"));
        Assert.Equal("shoes[2]", SlotSprite(skeleton, "boots"));
        Assert.Equal("hairs[1].hairsSkin[1]", SlotSprite(skeleton, "hair"));
        Assert.Equal(1, Find<SkeletonAnimation>(skeleton).skeleton.FindSlot("capa").a);
        Assert.Equal("tracks[1]", Find<AudioSource>("Model").clip.name);
        Assert.Equal(0, PlayerPrefs.GetInt("p2"));
        Assert.True(Active("MainPrince.particleSystemConfetti"));

        // play goes to screen 3, backCharacter to 4 and nextCharacter to 0.
        GameControllerMainPrince main = (GameControllerMainPrince)game.games[1];
        PressAndFade(game, main.play, 3);
        game.selectGame(1);
        PressAndFade(game, main.backCharacter, 4);
        PlayerPrefs.SetInt("p21", 1);
        game.selectGame(1);
        Assert.Equal(0, Find<SkeletonAnimation>(skeleton).skeleton.FindSlot("capa").a);
        PressAndFade(game, main.nextCharacter, 0);
    }

    [Fact]
    public void PrincessDressUp_ZoomsWrapsDressesSavesAndExits()
    {
        Game game = LoadGame();
        game.selectGame(2);
        GameControllerClothesPrincess clothes = (GameControllerClothesPrincess)game.games[2];
        ScaleWidthCamera camera = Find<ScaleWidthCamera>("Main Camera");
        string skeleton = "ClothesPrincess.princessHead";

        // Picking the crown zooms pixelsToUnits from 100 to 150 over about 0.7 s. The orthographic
        // size then equals 700 / 150 / 2 × 1920 / 1080 ≈ 4.15, the crown holder (type 5) is the
        // only one shown, and its button uses the active sprite.
        clothes.changeClotheTypeButton(GameControllerClothesPrincess.CLOTHE_CROWN);
        Wait(0.3f);
        Assert.InRange(camera.pixelsToUnits, 101, 149);
        Wait(0.4f);
        Assert.Equal(150, camera.pixelsToUnits);
        Assert.Equal(700 / 150f / 2 * 1920 / 1080, Camera.main.orthographicSize, 3);
        Assert.True(Items("ClothesPrincess", 5).gameObject.activeSelf);
        Assert.False(Items("ClothesPrincess", 0).gameObject.activeSelf);
        Assert.Equal("spriteButtonActive", Find<Image>("ClothesPrincess.selectClotheButtons[5]").sprite.name);

        // With three crowns starting at index 0, back wraps to 2 and marks child 2 of the holder;
        // next wraps from 2 back to 0.
        clothes.back();
        Assert.Equal("crowns[2]", SlotSprite(skeleton, "crown"));
        Assert.True(Items("ClothesPrincess", 5).GetChild(2).gameObject.activeSelf);
        Assert.False(Items("ClothesPrincess", 5).GetChild(0).gameObject.activeSelf);
        clothes.next();
        Assert.Equal("crowns[0]", SlotSprite(skeleton, "crown"));
        clothes.changeClotheTypeButton(GameControllerClothesPrincess.CLOTHE_HAIR);
        clothes.next();
        clothes.changeClotheTypeButton(GameControllerClothesPrincess.CLOTHE_DRESS);
        clothes.next();
        clothes.changeClotheTypeButton(GameControllerClothesPrincess.CLOTHE_SKIN);
        clothes.next();
        Assert.Equal("black", Find<SkeletonAnimation>(skeleton).skeleton.Skin.name);
        Assert.Equal("hairs[1].hairsSkin[1]", SlotSprite(skeleton, "hair"));
        Assert.Equal("dresses[1]", SlotSprite(skeleton, "dress"));

        // The saved values follow from the edits: skin 1, dress 1, hair 1 and crown 0, the
        // untouched types stay 0, and p1 is set to 1 for the next celebration. Saving leads to
        // screen 0 and restores pixelsToUnits to 100.
        clothes.saveAndExit();
        Assert.Equal(new[] { 1, 0, 0, 1, 0, 0, 0, 1, 1 }, new[] { "p10", "p11", "p12", "p13", "p14", "p15", "p16", "p17", "p1" }.Select(PlayerPrefs.GetInt));
        PressAndFade(game, () => { }, 0);
        Assert.Equal(100, camera.pixelsToUnits);

        game.selectGame(2);
        clothes.changeClotheTypeButton(GameControllerClothesPrincess.CLOTHE_SKIN);
        clothes.next();
        clothes.changeClotheTypeButton(GameControllerClothesPrincess.CLOTHE_CROWN);
        // exit without saving keeps p10 at 1 despite the skin change, goes to screen 1 after the
        // fade and resets the zoom by 0.8 s.
        clothes.exit();
        Wait(0.6f);
        Assert.True(game.games[1].gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("p10"));
        Wait(0.2f);
        Assert.Equal(100, camera.pixelsToUnits);
    }

    [Fact]
    public void PrinceDressUp_ZoomsWrapsDressesSavesAndExits()
    {
        Game game = LoadGame();
        game.selectGame(1);
        game.selectGame(3);
        // Entering screen 3 from the prince's main screen switches the music back to tracks[0].
        Assert.Equal("tracks[0]", Find<AudioSource>("Model").clip.name);
        GameControllerClothesPrince clothes = (GameControllerClothesPrince)game.games[3];
        string skeleton = "ClothesPrince.princeSkeleton";
        Slot cape = Find<SkeletonAnimation>(skeleton).skeleton.FindSlot("capa");

        // The belt zooms pixelsToUnits to 200. The shirt steps show the cape rule: shirt[2] gives
        // cape alpha 1 and shirt[0] gives 0, and going back to shirt 2 restores alpha 1.
        clothes.changeClotheTypeButton(GameControllerClothesPrince.CLOTHE_BELT);
        Wait(0.7f);
        Assert.Equal(200, Find<ScaleWidthCamera>("Main Camera").pixelsToUnits);
        Assert.True(Items("ClothesPrince", 3).gameObject.activeSelf);
        clothes.back();
        Assert.Equal("belts[2]", SlotSprite(skeleton, "belt"));
        clothes.changeClotheTypeButton(GameControllerClothesPrince.CLOTHE_SHIRT);
        clothes.back();
        Assert.Equal("shirt[2]", SlotSprite(skeleton, "shirt"));
        Assert.Equal(1, cape.a);
        clothes.next();
        Assert.Equal("shirt[0]", SlotSprite(skeleton, "shirt"));
        Assert.Equal(0, cape.a);
        clothes.back();
        clothes.changeClotheTypeButton(GameControllerClothesPrince.CLOTHE_HAIR);
        clothes.next();
        clothes.changeClotheTypeButton(GameControllerClothesPrince.CLOTHE_SKIN);
        clothes.next();
        Assert.Equal("hairs[1].hairsSkin[1]", SlotSprite(skeleton, "hair"));
        Assert.Equal("belts[2]", SlotSprite(skeleton, "belt"));
        Assert.Equal(1, cape.a);

        // The saved values are skin 1, shirt 2, belt 2 and hair 1, the others 0, and the p2 flag
        // is 1. A later exit without saving keeps p20 at 1 and goes to screen 0.
        clothes.saveAndExit();
        Assert.Equal(new[] { 1, 2, 0, 2, 0, 0, 1, 1 }, new[] { "p20", "p21", "p22", "p23", "p24", "p25", "p26", "p2" }.Select(PlayerPrefs.GetInt));
        PressAndFade(game, () => { }, 1);
        game.selectGame(3);
        clothes.changeClotheTypeButton(GameControllerClothesPrince.CLOTHE_SKIN);
        clothes.next();
        clothes.changeClotheTypeButton(GameControllerClothesPrince.CLOTHE_BELT);
        PressAndFade(game, clothes.exit, 0);
        Assert.Equal(1, PlayerPrefs.GetInt("p20"));
        Wait(0.2f);
        Assert.Equal(100, Find<ScaleWidthCamera>("Main Camera").pixelsToUnits);
    }

    [Fact]
    public void PhotoShoot_DressesPresentsAndPutsTheCameraBack()
    {
        Game game = LoadGame();
        // Screen 5 hides the phone case. Here types 1, 2, 3 and 5 are bag, gloves, dress and
        // crown: back wraps the bag to bags[2], and next on gloves shows both gloves at index 1
        // and hides index 0.
        game.selectGame(5);
        GameControllerPuzzle puzzle = (GameControllerPuzzle)game.games[5];
        Assert.False(Active("Puzzle.phoneCase"));
        puzzle.changeClotheTypeButton(1);
        puzzle.back();
        Assert.Equal("bags[2]", Find<SpriteRenderer>("Puzzle.clothes[1]").sprite.name);
        puzzle.changeClotheTypeButton(2);
        puzzle.next();
        Assert.True(Active("Puzzle.leftGloves[1]") && Active("Puzzle.rightGloves[1]"));
        Assert.False(Active("Puzzle.leftGloves[0]") || Active("Puzzle.rightGloves[0]"));
        puzzle.changeClotheTypeButton(3);
        puzzle.next();
        Assert.Equal("dresses[1]", SlotSprite("Puzzle.princessHead", "white-dress"));
        puzzle.changeClotheTypeButton(5);
        puzzle.next();
        Assert.Equal("crowns[1]", SlotSprite("Puzzle.princessHead", "crown"));

        // The presentation brings the orthographic size to 5.5 within 0.7 s and turns on
        // particleSystemCamera and panel 1; after 3 s the face plays happy-face or heart-eyes.
        // backToGame returns to 3.5 and panel 0, and the face is idle after 4.5 s.
        puzzle.loadPresentation();
        Wait(0.7f);
        Assert.Equal(5.5f, Camera.main.orthographicSize, 3);
        Assert.True(Active("Puzzle.particleSystemCamera"));
        Assert.True(Active("Puzzle.minigamePanel[1]"));
        Wait(3f);
        Assert.Contains(Find<SkeletonAnimation>("Puzzle.princessHead").state.GetCurrent(0).animation.name, new[] { "happy-face", "heart-eyes" });

        puzzle.backToGame();
        Wait(0.7f);
        Assert.Equal(3.5f, Camera.main.orthographicSize, 3);
        Assert.False(Active("Puzzle.particleSystemCamera"));
        Assert.True(Active("Puzzle.minigamePanel[0]"));
        Wait(4.5f);
        Assert.Equal("idle", Find<SkeletonAnimation>("Puzzle.princessHead").state.GetCurrent(0).animation.name);

        // Selecting screen 6 sets the size to 6.22, places the camera at (0, 0, -15) and shows the
        // phone case.
        game.selectGame(6);
        Assert.Equal(6.22f, Camera.main.orthographicSize, 3);
        Assert.Equal(new Vector3(0, 0, -15), Camera.main.transform.position);
        Assert.True(Active("Puzzle.phoneCase"));
    }

    [Fact]
    public void MainRequestsInterstitialAndRunnerTogglesItselfAndPanel()
    {
        Game game = LoadGame();
        // Screen 4 requests an interstitial and shows Main with its panel. Screen 6 hides both and
        // shows Runner with its panel, and screen 0 hides Runner again.
        Assert.Contains("interstitial ad requested", Output(() => game.selectGame(4)));
        Assert.True(Active("Main") && Active("Main.minigamePanel"));
        game.selectGame(6);
        Assert.False(Active("Main") || Active("Main.minigamePanel"));
        Assert.True(Active("Runner") && Active("Runner.minigamePanel"));
        game.selectGame(0);
        Assert.False(Active("Runner") || Active("Runner.minigamePanel"));
    }
}
