// The engine's part: builds the game's two scenes in code from the project's classes, with blank
// placeholder art, as the scene files would hold them.
using System;
using System.Linq;
using System.Reflection;
using Model;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Every skeleton built by the data overload of Skeleton gets one animation per name here.
    /// AnimationState.SetAnimation throws ArgumentException for a name missing from the data, so
    /// any animation a screen sets must be listed.
    /// </summary>
    static readonly string[] ANIMATIONS = { "idle-main", "idle-game", "happy-game", "idle", "happy-face", "heart-eyes" };

    public static void Register()
    {
        // Scene builders are registered by index. BuildLoading points its loader at scene 1, so
        // that index must stay the one BuildGame is registered under.
        EngineHost.SetScreenSize(1080, 1920);
        EngineHost.RegisterScene(0, BuildLoading);
        EngineHost.RegisterScene(1, BuildGame);
    }

    /// <summary>
    /// Scene 0: a camera and the loader, which blinks its image and loads scene 1.
    /// </summary>
    public static void BuildLoading()
    {
        MainCamera();
        GameObject loading = new GameObject("Loading");
        // FadeLocalTransition and ScaleWidthCamera look up sibling components with GetComponent,
        // and this loader gets its Image the same way through "loadingText". For that reason the
        // Image lives on the same object as the loader.
        Image image = loading.AddComponent<Image>();
        SceneLoader loader = loading.AddComponent<SceneLoader>();
        SetSerialized(loader, "scene", 1);
        SetSerialized(loader, "loadingText", image);
    }

    /// <summary>
    /// Scene 1: the camera, the model, the fade and the Game with its screens in index order.
    /// </summary>
    public static void BuildGame()
    {
        // ScaleWidthCamera.updateSize calls GetComponent<Camera>, so it relies on the Camera that
        // MainCamera adds to the same object. Fill hands this one instance to every screen field
        // of this type.
        ScaleWidthCamera camera = MainCamera().gameObject.AddComponent<ScaleWidthCamera>();
        GameObject model = new GameObject("Model");
        model.AddComponent<InitModel>();
        // The two clips are tracks[0] and tracks[1], each 1 s long. MusicManager.playTrack indexes
        // into them, so only 0 and 1 are valid track indices.
        model.AddComponent<MusicManager>().tracks = Clips("tracks", 2);
        model.AddComponent<GarnorexAds>();
        GameObject fadeObject = new GameObject("Fade");
        // The overlay starts black at alpha 0. FadeLocalTransition.setAlpha keeps r, g and b and
        // changes only alpha, so the fade goes to black and back.
        fadeObject.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        FadeLocalTransition fade = fadeObject.AddComponent<FadeLocalTransition>();

        Game game = new GameObject("Game").AddComponent<Game>();
        // Array order is the index Game.selectGame uses, and Game.Start opens index 0. The casts
        // below, clotheTypes and the prince test in the loop all depend on this order.
        game.games = new MinigameBaseController[]
        {
            Screen<GameControllerMainPrincess>(game, "MainPrincess"),
            Screen<GameControllerMainPrince>(game, "MainPrince"),
            Screen<GameControllerClothesPrincess>(game, "ClothesPrincess"),
            Screen<GameControllerClothesPrince>(game, "ClothesPrince"),
            Screen<GameControllerMain>(game, "Main"),
            Screen<GameControllerPuzzle>(game, "Puzzle"),
            Screen<GameControllerRunner>(game, "Runner")
        };
        // These links are set before Fill runs. Fill skips fields that are already non-null, so it
        // keeps them.
        GameControllerClothesPrincess clothesPrincess = (GameControllerClothesPrincess)game.games[2];
        GameControllerClothesPrince clothesPrince = (GameControllerClothesPrince)game.games[3];
        ((GameControllerMainPrincess)game.games[0]).controllerClothesPrincess = clothesPrincess;
        ((GameControllerMainPrince)game.games[1]).controllerClothesPrince = clothesPrince;
        // The princess gets her SLOTS_KEYS slots plus an extra slot "white-dress" showing
        // "skin-dress". The prince gets his slots plus "capa" showing "capa-skin".
        SkeletonData princess = Skeleton(clothesPrincess.SKINS_FACE, clothesPrincess.SLOTS_KEYS, "white-dress", "skin-dress");
        SkeletonData prince = Skeleton(clothesPrince.SKINS_FACE, clothesPrince.SLOTS_KEYS, "capa", "capa-skin");
        // Entry i is the clothing-type count for screen i, and it sizes itemParents and
        // selectClotheButtons. ClothesPrincess and Puzzle get 8, ClothesPrince gets 7, and the
        // rest get 0, which yields empty arrays.
        int[] clotheTypes = { 0, 0, 8, 7, 0, 8, 0 };
        for (int i = 0; i < game.games.Length; i++)
        {
            // Screens 1 and 3 are the prince screens and share the prince data; all other screens
            // share the princess data.
            Fill(game.games[i], i == 1 || i == 3 ? prince : princess, clotheTypes[i], fade, camera);
        }
    }

    static Camera MainCamera()
    {
        // Camera.main finds a camera by this tag, and only while it is enabled and its object is
        // active. Point uses the same z of -15.
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -15);
        return camera.AddComponent<Camera>();
    }

    /// <summary>
    /// A screen is inactive until Game inits it, so its Awake sees its fields filled.
    /// </summary>
    static T Screen<T>(Game game, string name) where T : MinigameBaseController
    {
        GameObject screen = Child(game, name);
        screen.SetActive(false);
        screen.AddComponent<AudioSource>();
        return screen.AddComponent<T>();
    }

    /// <summary>
    /// Fills every public field the screen leaves empty, by its type: sprites and clips named after the
    /// field (and index), child objects for objects, sound sources and particles, three items per
    /// clothing type, and a skeleton made from the data.
    /// </summary>
    static void Fill(MinigameBaseController screen, SkeletonData data, int clotheTypes, FadeLocalTransition fade, ScaleWidthCamera camera)
    {
        // Only public instance fields are visited, inherited ones included.
        foreach (FieldInfo field in screen.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType;
            string name = field.Name, path = screen.name + "." + name;
            // A value-type field reads back boxed and so is never null, which means ints, floats
            // and structs are never touched. A reference field set earlier, by an initializer or
            // the wiring above, is kept as well.
            if (field.GetValue(screen) != null) continue;
            // Name tests come before type tests. For example, itemParents with clotheTypes 8
            // yields itemParents[0]..[7], each having children [0]..[2]. cameraZoomPositions gets
            // nine points at y 0, 0.5 … 4. Any array whose element type has a hairsSkin field gets
            // three hair entries. An unmatched type gives null.
            object value =
                name == "minigamePanel" ? Parent(screen, path, 2).gameObject :
                name == "itemParents" ? Enumerable.Range(0, clotheTypes).Select(i => Parent(screen, $"{path}[{i}]", 3)).ToArray() :
                name == "selectClotheButtons" ? Buttons(screen, path, clotheTypes) :
                name == "cameraZoomPositions" ? Enumerable.Range(0, 9).Select(i => Point(screen, $"{path}[{i}]", i)).ToArray() :
                type == typeof(Sprite) ? new Sprite(name) :
                type == typeof(Sprite[]) ? Sprites(name) :
                type == typeof(AudioClip) ? new AudioClip(name, 1) :
                type == typeof(AudioClip[]) ? Clips(name, 2) :
                type == typeof(Material) ? new Material() :
                type == typeof(GameObject) ? Child(screen, path) :
                type == typeof(GameObject[]) ? Enumerable.Range(0, 3).Select(i => Child(screen, $"{path}[{i}]")).ToArray() :
                type == typeof(SpriteRenderer[]) ? Enumerable.Range(0, 8).Select(i => Child(screen, $"{path}[{i}]").AddComponent<SpriteRenderer>()).ToArray() :
                type == typeof(AudioSource) ? Child(screen, path).AddComponent<AudioSource>() :
                type == typeof(ParticleSystem) ? Particles(Child(screen, path)) :
                type == typeof(SkeletonAnimation) ? Skeleton(Child(screen, path), data) :
                type.IsArray && type.GetElementType().GetField("hairsSkin") != null ? Hairs(type.GetElementType()) :
                type == typeof(FadeLocalTransition) ? fade :
                type == typeof(ScaleWidthCamera) ? camera :
                null;
            // For an unmatched type, this writes back the null that was just read.
            field.SetValue(screen, value);
        }
    }

    static GameObject Child(Component parent, string name)
    {
        GameObject child = new GameObject(name);
        // Names carry the screen and field path, for example "Main.minigamePanel".
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>
    /// Particles stay off until a screen turns them on.
    /// </summary>
    static ParticleSystem Particles(GameObject gameObject)
    {
        gameObject.SetActive(false);
        return gameObject.AddComponent<ParticleSystem>();
    }

    static Transform Parent(Component parent, string name, int children)
    {
        Transform transform = Child(parent, name).transform;
        for (int i = 0; i < children; i++)
        {
            // Children are named after their parent with an index, so nested names read like
            // "x[2][0]".
            Child(transform, $"{name}[{i}]");
        }
        return transform;
    }

    /// <summary>
    /// The buttons share a parent that has one more child.
    /// </summary>
    static Transform[] Buttons(Component screen, string name, int count)
    {
        // With count 8, the row gets 9 children; children 0..7 get an Image and are returned. With
        // count 0, the row gets one child and the result is an empty array.
        Transform row = Parent(screen, name, count + 1);
        return Enumerable.Range(0, count).Select(i => row.GetChild(i).gameObject.AddComponent<Image>().transform).ToArray();
    }

    static Transform Point(Component screen, string name, int index)
    {
        Transform point = Child(screen, name).transform;
        // Each point sits at y = index × 0.5, so index 4 lands at y 2, and at the camera's z of
        // -15.
        point.position = new Vector3(0, index * 0.5f, -15);
        return point;
    }

    static Sprite[] Sprites(string name) => Enumerable.Range(0, 3).Select(i => new Sprite($"{name}[{i}]")).ToArray();

    /// <summary>
    /// Each clip lasts 1 s. AudioSource.isPlaying counts a non-looping clip as playing only for
    /// that length.
    /// </summary>
    static AudioClip[] Clips(string name, int count) => Enumerable.Range(0, count).Select(i => new AudioClip($"{name}[{i}]", 1)).ToArray();

    static Array Hairs(Type hairsType)
    {
        Array hairs = Array.CreateInstance(hairsType, 3);
        for (int i = 0; i < 3; i++)
        {
            object hair = Activator.CreateInstance(hairsType);
            // Activator.CreateInstance needs a parameterless constructor on the element type.
            // Sprites are named like "hairs[1].hairsSkin[2]".
            hairsType.GetField("hairsSkin").SetValue(hair, Enumerable.Range(0, 3).Select(j => new Sprite($"hairs[{i}].hairsSkin[{j}]")).ToArray());
            hairs.SetValue(hair, i);
        }
        return hairs;
    }

    static SkeletonAnimation Skeleton(GameObject gameObject, SkeletonData data)
    {
        SkeletonAnimation skeleton = gameObject.AddComponent<SkeletonAnimation>();
        // Initialize gives each component its own Skeleton and AnimationState, so screens that
        // share data still keep separate slots and tracks. The skin starts null, and
        // SetSlotsToSetupPose leaves attachments null until a skin is set.
        skeleton.Initialize(data);
        return skeleton;
    }

    /// <summary>
    /// Blank placeholder art: a slot per column of the slot keys (slot, attachment) and per extra pair,
    /// each face skin holding an attachment for every slot, and the animations the screens set, 1 s each.
    /// </summary>
    static SkeletonData Skeleton(string[] skins, string[,] slotKeys, params string[] extraSlots)
    {
        SkeletonData data = new SkeletonData();
        // Row 0 of the slot keys holds the slot names and row 1 holds the attachment names, giving
        // one slot per column. The extra pairs are appended after these, so their indices follow
        // on.
        for (int i = 0; i < slotKeys.GetLength(1); i++)
        {
            data.slots.Add(new SlotData(slotKeys[0, i], slotKeys[1, i]));
        }
        // extraSlots must hold whole pairs; an odd length makes extraSlots[i + 1] out of range.
        for (int i = 0; i < extraSlots.Length; i += 2)
        {
            data.slots.Add(new SlotData(extraSlots[i], extraSlots[i + 1]));
        }
        foreach (string name in skins)
        {
            // A repeated skin name replaces the earlier skin.
            Skin skin = data.skins[name] = new Skin(name);
            for (int i = 0; i < data.slots.Count; i++)
            {
                string attachment = data.slots[i].attachmentName;
                // Attachments are keyed by slot index and attachment name, so a skin "s" with a
                // "capa-skin" slot gets the sprite "s capa-skin".
                skin.SetAttachment(i, attachment, new Attachment(attachment, new Sprite($"{name} {attachment}")));
            }
        }
        foreach (string animation in ANIMATIONS)
        {
            // Because the duration is 1, AnimationState.Update raises Complete once a second on a
            // looping track.
            data.animations[animation] = new Spine.Animation(animation, 1);
        }
        return data;
    }

    /// <summary>
    /// Only non-public instance fields are searched. If the name is not found, GetField returns
    /// null and SetValue then throws NullReferenceException.
    /// </summary>
    static void SetSerialized(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
