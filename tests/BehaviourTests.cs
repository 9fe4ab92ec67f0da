/*
 * Exercises the behaviour scripts one at a time by building bare game objects, attaching a
 * component through Add with a callback that sets its fields, and stepping the engine once before
 * the first check. Time then moves forward with Wait, and the tests check transforms, audio
 * sources and whether objects still exist. Timed checks use Near's small tolerance, or a pair of
 * waits just either side of an expected switch, such as 1.9 s and 2.1 s around the end of a lap.
 */
using System.Linq;
using System.Reflection;
using DG.Tweening;
using Helpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class BehaviourTests : World
{
    /// <summary>
    /// Builds a named object at a world position; z defaults to 0, so 2D tests can pass only x and
    /// y.
    /// </summary>
    static GameObject At(float x, float y, float z = 0)
    {
        GameObject gameObject = new GameObject("object");
        gameObject.transform.position = new Vector3(x, y, z);
        return gameObject;
    }

    /// <summary>
    /// A tolerance of 0.05 either way absorbs small differences in tweened values, e.g. Near(-540,
    /// x) accepts any x from -540.05 to -539.95.
    /// </summary>
    static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.05f, expected + 0.05f);

    [Fact]
    public void OpenPanel_AddsAButtonWhoseClickShowsThePanelWithItsSound()
    {
        // The panel starts inactive, so the assertion proves the click turned it on. One step runs
        // before the click because the Button and AudioSource are then fetched from the opener
        // itself.
        GameObject panel = new GameObject("panel");
        panel.SetActive(false);
        GameObject opener = new GameObject("opener");
        Add<OpenPanel>(opener, o => { o.panel = panel; o.sound = new AudioClip("open", 1); });
        EngineHost.Step(0.1f);
        opener.GetComponent<Button>().onClick.Invoke();
        Assert.True(panel.activeSelf);
        Assert.True(opener.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void ModalAnimation_SlidesInFromItsEdgeOutOnHideAndInAgainOnEnable()
    {
        GameObject modal = At(0, 0);
        int exits = 0;
        // Entering from the left starts at x = -1080 and, over one second, is near -540 at 0.5 s
        // and at rest by 1.1 s. Hiding toward the top puts y between 1 and 1919 midway. Then
        // onCompleteExit fires once, the object is deactivated and its position is reset to zero,
        // so re-enabling slides it in from -1080 again.
        Add<ModalAnimation>(modal, m =>
        {
            m.enterDirection = ModalAnimation.AnimationDirection.Left;
            m.enterDuration = 1;
            m.exitDirection = ModalAnimation.AnimationDirection.Top;
            m.exitDuration = 1;
            m.onCompleteExit = new UnityEvent();
            m.onCompleteExit.AddListener(() => exits++);
        });
        EngineHost.Step(0);
        Assert.Equal(new Vector3(-1080, 0), modal.transform.position);
        Wait(0.5f);
        Near(-540, modal.transform.position.x);
        Wait(0.6f);
        Assert.Equal(Vector3.zero, modal.transform.position);

        modal.GetComponent<ModalAnimation>().hide();
        Wait(0.5f);
        Assert.InRange(modal.transform.position.y, 1, 1919);
        Wait(0.6f);
        Assert.Equal(1, exits);
        Assert.False(modal.activeSelf);
        Assert.Equal(Vector3.zero, modal.transform.position);

        // Re-enabling alone, with no call, must put the modal back at its entry edge.
        modal.SetActive(true);
        Assert.Equal(new Vector3(-1080, 0), modal.transform.position);
        Wait(1.1f);
        Assert.Equal(Vector3.zero, modal.transform.position);
    }

    [Fact]
    public void AnimateGameObject_TransitionIsCentredOnTheStartAndLoops()
    {
        GameObject mover = At(2, 0);
        // transitionRange 4 from x = 2 swings between 4 and 0, centred on the start. Each
        // half-second leg covers two units, so the expected x runs 4, 2, 0, 2. With loops = 2 the
        // motion has ended by the later checks, which leave x at 0.
        Add<AnimateGameObject>(mover, a => { a.transitionRange = 4; a.repeat = true; a.loops = 2; });
        EngineHost.Step(0);
        Wait(0.5f);
        Near(4, mover.transform.position.x);
        Wait(0.5f);
        Near(2, mover.transform.position.x);
        Wait(0.5f);
        Near(0, mover.transform.position.x);
        Wait(0.5f);
        Near(2, mover.transform.position.x);
        Wait(1f);
        Near(0, mover.transform.position.x);
        Wait(1f);
        Near(0, mover.transform.position.x);
    }

    [Fact]
    public void AnimateGameObject_RotatesScalesAndWaitsForPlayWhenNotPlayedAtInit()
    {
        GameObject rotor = At(0, 0, 5);
        rotor.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 30));
        // Rotation adds rotationRange to the current angle: 30° plus 90° gives a z angle of 120
        // after 1.1 s. Play restarts from 30, so halfway through the z angle is 75.
        AnimateGameObject rotate = Add<AnimateGameObject>(rotor, a => { a.typeAnimation = AnimateGameObject.TypeAnimation.Rotation; a.rotationRange = 90; });
        GameObject scaler = new GameObject("scaler");
        // playInit = false keeps the scale at one until Play. Pause holds it at 1.5. A later Play
        // restarts from scale one instead of resuming, and Play after finishing at 2 restarts
        // again, reaching 1.5 midway.
        AnimateGameObject scale = Add<AnimateGameObject>(scaler, a => { a.typeAnimation = AnimateGameObject.TypeAnimation.Scale; a.scale = 2; a.playInit = false; });
        EngineHost.Step(0);
        Wait(1.1f);
        Near(120, rotor.transform.rotation.eulerAngles.z);
        Assert.Equal(Vector3.one, scaler.transform.localScale);
        rotate.Play();
        Wait(0.5f);
        Near(75, rotor.transform.rotation.eulerAngles.z);

        scale.Play();
        Wait(0.5f);
        Near(1.5f, scaler.transform.localScale.x);
        scale.Pause();
        Wait(0.5f);
        Near(1.5f, scaler.transform.localScale.x);
        scale.Play();
        Assert.Equal(Vector3.one, scaler.transform.localScale);
        Wait(1.1f);
        Near(2, scaler.transform.localScale.x);
        scale.Play();
        Wait(0.5f);
        Near(1.5f, scaler.transform.localScale.x);
    }

    [Fact]
    public void AnimateUI_EntranceComesInOrGoesOutWhenPlayed()
    {
        GameObject comer = At(0, 0);
        // With only the direction set, the element waits at its entry point (x = -1080 for Left)
        // and does not move. With Out and playInit, the other one leaves toward the bottom and
        // ends at y = -1920.
        AnimateUI comes = Add<AnimateUI>(comer, a => a.entranceDirection = AnimateUI.EntranceDirection.Left);
        GameObject goer = At(0, 0);
        AnimateUI goes = Add<AnimateUI>(goer, a => { a.entranceDirection = AnimateUI.EntranceDirection.Bottom; a.entranceOrientation = AnimateUI.EntranceOrientation.Out; a.playInit = true; });
        EngineHost.Step(0);
        Wait(1.1f);
        Assert.Equal(new Vector3(-1080, 0), comer.transform.position);
        Assert.Equal(new Vector3(0, -1920), goer.transform.position);

        comes.play();
        Wait(0.5f);
        // stop freezes the entrance where it is, so x is still about -540 half a second later;
        // play then snaps back to -1080 and runs the whole entrance again.
        comes.stop();
        Wait(0.5f);
        Near(-540, comer.transform.position.x);
        comes.play();
        Assert.Equal(new Vector3(-1080, 0), comer.transform.position);
        Wait(1.1f);
        Assert.Equal(Vector3.zero, comer.transform.position);
    }

    [Fact]
    public void AnimateUI_TransitionWithBackEffectFlipsBackAfterTwoLegs()
    {
        GameObject mover = At(0, 0);
        // Transition on Y with range 10 and the back effect: after 0.6 s the rotation is no longer
        // zero. After two legs, at 1.6 s, y is near -5 (half the range below the start) and the
        // rotation is back to zero.
        Add<AnimateUI>(mover, a =>
        {
            a.typeAnimation = AnimateUI.TypeAnimation.Transition;
            a.transitionOrientation = AnimateUI.OrientationType.Y;
            a.transitionRange = 10;
            a.transitionBackEffect = true;
            a.playInit = true;
        });
        GameObject stopped = At(0, 0);
        AnimateUI stop = Add<AnimateUI>(stopped, a => { a.typeAnimation = AnimateUI.TypeAnimation.Transition; a.transitionRange = 10; a.playInit = true; });
        EngineHost.Step(0);
        Wait(0.2f);
        // The second mover is stopped at 0.2 s; the x recorded here must not change afterwards, so
        // stop also halts a Transition.
        stop.stop();
        float stoppedX = stopped.transform.localPosition.x;
        Wait(0.4f);
        Assert.NotEqual(Vector3.zero, mover.transform.rotation.eulerAngles);
        Wait(1f);
        Near(-5, mover.transform.localPosition.y);
        Assert.Equal(Vector3.zero, mover.transform.rotation.eulerAngles);
        Assert.Equal(stoppedX, stopped.transform.localPosition.x);
    }

    [Fact]
    public void AnimateUI_RotatesScalesAndReplaysOnEnable()
    {
        GameObject rotor = At(0, 0, 5);
        rotor.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 30));
        // A rotation range of 45 from 30° ends at 75. play restarts from the starting 30°, which
        // gives 52.5 midway.
        AnimateUI rotate = Add<AnimateUI>(rotor, a => { a.typeAnimation = AnimateUI.TypeAnimation.Rotation; a.rotationRange = 45; a.playInit = true; });
        GameObject scaler = new GameObject("scaler");
        Add<AnimateUI>(scaler, a => { a.typeAnimation = AnimateUI.TypeAnimation.Scale; a.scale = 2; a.playInit = true; });
        EngineHost.Step(0);
        Wait(1.1f);
        Near(75, rotor.transform.rotation.eulerAngles.z);
        Near(2, scaler.transform.localScale.x);
        rotate.play();
        Wait(0.5f);
        Near(52.5f, rotor.transform.rotation.eulerAngles.z);

        // The scale is reset by hand and the object is toggled off and on; reaching 1.5 after half
        // a second shows that re-enabling replays the scale from one to 2.
        scaler.transform.localScale = Vector3.one;
        scaler.SetActive(false);
        scaler.SetActive(true);
        Wait(0.5f);
        Near(1.5f, scaler.transform.localScale.x);
    }

    [Fact]
    public void AutoDestroyAudio_PlaysOnAnObjectThatOutlivesItsOwnerThenGoes()
    {
        GameObject owner = new GameObject("owner");
        // A 0.5 s clip named "pop" gives an object found by that name after start-up. After Play
        // the owner is destroyed, yet that object is still playing at 0.4 s and gone by 0.6 s,
        // once the clip has ended.
        AutoDestroyAudio audio = Add<AutoDestroyAudio>(owner, a => a.audioClip = new AudioClip("pop", 0.5f));
        EngineHost.Step(0.1f);
        Wait(1f);
        Assert.NotNull(EngineHost.Find("pop"));
        audio.Play();
        Object.Destroy(owner);
        Wait(0.4f);
        Assert.True(EngineHost.Find("pop").GetComponent<AudioSource>().isPlaying);
        Wait(0.2f);
        Assert.Null(EngineHost.Find("pop"));

        GameObject other = new GameObject("other");
        AutoDestroyAudio unplayed = Add<AutoDestroyAudio>(other, a => a.audioClip = new AudioClip("click", 0.5f));
        EngineHost.Step(0.1f);
        // destroy on a component whose clip was never played removes its "click" object at once,
        // with no wait.
        unplayed.destroy();
        Assert.Null(EngineHost.Find("click"));
    }

    [Fact]
    public void SoundTransition_SurvivesASceneLoadWhilePlayingThenGoes()
    {
        // Scene 9 has an empty setup, so LoadScene has somewhere to go. A SoundTransition that is
        // playing when the scene loads survives the load; the idle one does not. The playing one,
        // with a one-second clip, is still present at 0.8 s and gone at 1.1 s, and the one played
        // before the first Step is also gone by the end.
        EngineHost.RegisterScene(9, () => { });
        GameObject playing = new GameObject("playing");
        SoundTransition sound = playing.AddComponent<SoundTransition>();
        sound.setSound(new AudioClip("whoosh", 1));
        GameObject idle = new GameObject("idle");
        idle.AddComponent<SoundTransition>().setSound(new AudioClip("idle", 1));
        SoundTransition early = new GameObject("early").AddComponent<SoundTransition>();
        early.setSound(new AudioClip("early", 1));
        early.playSound();
        EngineHost.Step(0.1f);
        sound.playSound();
        EngineHost.LoadScene(9);
        Assert.NotNull(EngineHost.Find("playing"));
        Assert.Null(EngineHost.Find("idle"));
        Wait(0.8f);
        Assert.NotNull(EngineHost.Find("playing"));
        Wait(0.3f);
        Assert.Null(EngineHost.Find("playing"));
        Assert.Null(EngineHost.Find("early"));
    }

    [Fact]
    public void CameraShake_ShakesAroundTheRestPointThenReturns()
    {
        GameObject camera = At(1, 2, -10);
        CameraShake shake = Add<CameraShake>(camera, s => s.decreaseFactor = 2);
        EngineHost.Step(0);
        // decreaseFactor 2 with a shake of 0.5: after one 1/60 s frame the camera is off its rest
        // point (1, 2, -10) but within 0.5 of it. A second initShake followed by 0.3 s leaves it
        // exactly at rest, so the shake has run out by then and the rest point was kept.
        shake.initShake(0.5f);
        EngineHost.Step(1 / 60f);
        Assert.NotEqual(new Vector3(1, 2, -10), camera.transform.position);
        Assert.InRange(Vector3.Distance(new Vector3(1, 2, -10), camera.transform.position), 0, 0.5f);
        shake.initShake(0.5f);
        Wait(0.3f);
        Assert.Equal(new Vector3(1, 2, -10), camera.transform.position);
    }

    /// <summary>
    /// Turns a flat list of x, y pairs into transforms of new objects: Points(0, 0, 4, 0) gives
    /// points at (0, 0) and (4, 0). An odd trailing value is dropped by the integer halving.
    /// </summary>
    static Transform[] Points(params float[] xy) =>
        Enumerable.Range(0, xy.Length / 2).Select(i => At(xy[2 * i], xy[2 * i + 1]).transform).ToArray();

    [Fact]
    public void FollowPoints_CirclesBackAndCallsEachLap()
    {
        GameObject follower = At(9, 9, 3);
        int laps = 0;
        // The path (0,0) → (4,0) → (4,4) at speed 4 takes one second per side, so the lap callback
        // fires between 1.9 s and 2.1 s, on reaching the last point. The follower then heads back
        // along the diagonal, so half a second later it lies on the line x = y. The starting z of
        // 3 is kept while x and y jump to the first point.
        FollowPoints follow = Add<FollowPoints>(follower, f => { f.points = Points(0, 0, 4, 0, 4, 4); f.speed = 4; f.followWithAngle = false; });
        follow.setOnCompleteCallback(() => laps++);
        EngineHost.Step(0);
        Assert.Equal(new Vector3(0, 0, 3), follower.transform.position);
        Wait(1.9f);
        Assert.Equal(0, laps);
        Wait(0.2f);
        Assert.Equal(1, laps);
        Wait(0.5f);
        Assert.InRange(follower.transform.position.x, 1, 3.9f);
        Near(follower.transform.position.x, follower.transform.position.y);

        follow.Stop();
        Vector3 stopped = follower.transform.position;
        Wait(0.5f);
        Assert.Equal(stopped, follower.transform.position);
        // Reset restores the position held before the first point was applied, (9, 9, 3).
        // setPoints moves straight to the new first point, again keeping z.
        follow.Reset();
        Assert.Equal(new Vector3(9, 9, 3), follower.transform.position);
        follow.setPoints(Points(-5, 0, -5, 8));
        Assert.Equal(new Vector3(-5, 0, 3), follower.transform.position);
        follow.Play();
        Wait(0.52f);
        Near(2, follower.transform.position.y);
    }

    [Fact]
    public void FollowPoints_RestartJumpsToTheFirstPointAfterTheLastAndTurnsToFaceTheTarget()
    {
        GameObject follower = At(0, 0);
        int laps = 0;
        // With Restart, reaching (0, 4) after one second counts a lap and jumps back to (0, 0)
        // instead of travelling back. Facing a target straight up the y axis gives a z angle near
        // 90.
        FollowPoints follow = Add<FollowPoints>(follower, f => { f.points = Points(0, 0, 0, 4); f.speed = 4; f.typeTravel = FollowPoints.TypeTravel.Restart; });
        follow.setOnCompleteCallback(() => laps++);
        EngineHost.Step(0);
        Wait(1.5f);
        Near(90, follower.transform.rotation.eulerAngles.z);
        Assert.Equal(1, laps);
        Assert.InRange(follower.transform.position.y, 0, 2.1f);
    }

    [Fact]
    public void ScrollZoom_DragZoomsTheNearestItemAndReleaseCentresIt()
    {
        // The mask's rect is 100 by 100, centred on its origin, and the items sit 100 apart in
        // content at x = 0, 100 and 200. The components are added while the mask is inactive and
        // it is activated afterwards; item 0, at the centre, then zooms to 1.5.
        GameObject mask = new GameObject("mask", typeof(RectTransform));
        ((RectTransform)mask.transform).rect = new Rect(-50, -50, 100, 100);
        GameObject content = new GameObject("content", typeof(RectTransform));
        content.transform.parent = mask.transform;
        GameObject[] items = Enumerable.Range(0, 3).Select(i => new GameObject("item" + i, typeof(RectTransform))).ToArray();
        for (int i = 0; i < 3; i++)
        {
            items[i].transform.parent = content.transform;
            items[i].transform.localPosition = new Vector3(100 * i, 0);
        }
        mask.SetActive(false);
        mask.AddComponent<ScrollRect>().content = (RectTransform)content.transform;
        mask.AddComponent<TouchHandler>();
        ScrollZoom zoom = Add<ScrollZoom>(mask, z => { z.zoomSize = 1.5f; z.zoomTime = 0.1f; });
        mask.SetActive(true);
        Wait(0.2f);
        Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), items[0].transform.localScale);

        // Moving content to -90 puts item 1 at x = 10, nearest the centre, so it zooms while item
        // 0 goes back to one. A Moved touch leaves content where it is; after Ended it settles at
        // -100 so that item 1 is centred.
        content.transform.position = new Vector3(-90, 0);
        EngineHost.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(10, 0) });
        Wait(0.2f);
        Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), items[1].transform.localScale);
        Assert.Equal(Vector3.one, items[0].transform.localScale);
        Assert.Equal(new Vector3(-90, 0), content.transform.position);
        EngineHost.SetTouches(new Touch { phase = TouchPhase.Ended });
        Wait(0.2f);
        Assert.Equal(new Vector3(-100, 0), content.transform.position);

        // forceToCenterOnItem shifts content so that item 2, at 200, lands on the centre (hence
        // -200), and the zoom moves to item 2.
        zoom.forceToCenterOnItem(items[2]);
        Wait(0.2f);
        Assert.Equal(new Vector3(-200, 0), content.transform.position);
        Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), items[2].transform.localScale);
        Assert.Equal(Vector3.one, items[1].transform.localScale);
    }

    [Fact]
    public void SetSortingLayer_SetsItsOwnRendererOrTheOneGiven()
    {
        GameObject own = new GameObject("own");
        SpriteRenderer ownRenderer = own.AddComponent<SpriteRenderer>();
        // With no MyRenderer set, the component uses the renderer on its own object; the second
        // one writes to the renderer it was given on another object.
        Add<SetSortingLayer>(own, s => { s.MySortingLayer = "Front"; s.MySortingOrderInLayer = 3; });
        SpriteRenderer given = new GameObject("given").AddComponent<SpriteRenderer>();
        Add<SetSortingLayer>(new GameObject("setter"), s => { s.MyRenderer = given; s.MySortingLayer = "Back"; });
        EngineHost.Step(0);
        Assert.Equal(("Front", 3), (ownRenderer.sortingLayerName, ownRenderer.sortingOrder));
        Assert.Equal("Back", given.sortingLayerName);
    }

    [Fact]
    public void FollowCamera_LooksAheadFindsThePlayerAndStopsOnReset()
    {
        GameObject target = At(0, -5);
        GameObject camera = At(0, 0, -10);
        // The target moves from x = 0 to 1, and after one second with damping 0.05 the camera x is
        // between 3.3 and 3.7, ahead of the target in the direction it moved, with y at -1 and z
        // kept at -10.
        FollowCamera follow = Add<FollowCamera>(camera, f => { f.target = target.transform; f.damping = 0.05f; });
        GameObject searcher = At(0, 0, -10);
        searcher.AddComponent<FollowCamera>();
        EngineHost.Step(0);
        target.transform.position = new Vector3(1, -5);
        Wait(1f);
        Assert.InRange(camera.transform.position.x, 3.3f, 3.7f);
        Assert.Equal(-1, camera.transform.position.y);
        Assert.Equal(-10, camera.transform.position.z);

        // Once the target is destroyed, an object tagged "Player" becomes the target within 0.6 s
        // and the camera settles near its x of -20. The second camera, which has no target, must
        // still keep z at -10.
        Object.Destroy(target);
        GameObject player = At(-20, 0);
        player.tag = "Player";
        Wait(0.6f);
        Assert.Same(player.transform, follow.target);
        Wait(3f);
        Assert.InRange(camera.transform.position.x, -23, -19);
        Assert.Equal(-10, searcher.transform.position.z, 3);

        // After reset, moving the player no longer moves the camera, which is back at its starting
        // point (0, 0, -10).
        follow.reset();
        player.transform.position = new Vector3(30, 0);
        Wait(1f);
        Assert.Equal(new Vector3(0, 0, -10), camera.transform.position);
    }

    /// <summary>
    /// Creates a main camera and a layer at the origin with a 2 by 2 sprite and a Parallax at
    /// velocity 10, then runs one 1/60 s frame so the layer is set up before any check.
    /// </summary>
    static GameObject Layer(Parallax.ParallaxType type, bool autorestart = true)
    {
        GameObject camera = new GameObject("camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        GameObject layer = At(0, 0);
        layer.AddComponent<SpriteRenderer>().sprite = new Sprite("tile", 2, 2);
        Add<Parallax>(layer, p => { p.parallaxType = type; p.velocity = 10; p.autorestart = autorestart; });
        EngineHost.Step(1 / 60f);
        return layer;
    }

    [Fact]
    public void Parallax_SimpleWrapsToTheFarEdgeAndStopsOrPlays()
    {
        GameObject layer = Layer(Parallax.ParallaxType.simple);
        Parallax parallax = layer.GetComponent<Parallax>();
        // The state is MOVE after set-up. After 0.5 s at velocity 10 the layer has wrapped and
        // sits between 2.3 and 2.8. stop freezes it, and play moves it toward lower x again.
        Assert.Equal(Parallax.MOVE, parallax.getState());
        Wait(0.5f);
        Assert.InRange(layer.transform.position.x, 2.3f, 2.8f);
        parallax.stop();
        Vector3 stopped = layer.transform.position;
        Wait(0.5f);
        Assert.Equal(stopped, layer.transform.position);
        parallax.play();
        Wait(0.1f);
        Assert.True(layer.transform.position.x < stopped.x);
    }

    [Fact]
    public void Parallax_CompleteKeepsItsTilesTouchingAfterWraps()
    {
        GameObject layer = Layer(Parallax.ParallaxType.complete);
        // tiles is private, so reflection reads it. Four tiles are expected, the layer's own
        // renderer is off and no tile has its own Parallax. After 3 s of wrapping, the sorted tile
        // x values must differ by about the sprite width of 2.
        GameObject[] tiles = (GameObject[])typeof(Parallax).GetField("tiles", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(layer.GetComponent<Parallax>());
        Assert.Equal(4, tiles.Length);
        Assert.False(layer.GetComponent<SpriteRenderer>().enabled);
        Assert.All(tiles, t => Assert.Null(t.GetComponent<Parallax>()));
        Wait(3f);
        float[] xs = tiles.Select(t => t.transform.position.x).OrderBy(x => x).ToArray();
        for (int i = 1; i < xs.Length; i++) Assert.InRange(xs[i] - xs[i - 1], 1.8f, 2.01f);
    }

    [Fact]
    public void Parallax_WithoutAutorestartStopsAtTheFirstWrap()
    {
        // With autorestart off, the state is STOP one second in, after the first wrap.
        Parallax parallax = Layer(Parallax.ParallaxType.simple, false).GetComponent<Parallax>();
        Wait(1f);
        Assert.Equal(Parallax.STOP, parallax.getState());
    }

    [Fact]
    public void AutoDestroyParticleSystem_GoesWhenItStopsPlayingAndCanTakeItsParent()
    {
        GameObject burst = new GameObject("burst");
        // The burst plays for 0.5 s. The child's system is never played and has DestroyParent, so
        // after the first step both child and parent are gone. The burst is still present at 0.4 s
        // and gone by 0.6 s.
        burst.AddComponent<ParticleSystem>().duration = 0.5f;
        burst.GetComponent<ParticleSystem>().Play();
        burst.AddComponent<AutoDestroyParticleSystem>();
        GameObject parent = new GameObject("parent");
        GameObject child = new GameObject("child");
        child.transform.parent = parent.transform;
        child.AddComponent<ParticleSystem>();
        Add<AutoDestroyParticleSystem>(child, a => a.DestroyParent = true);
        EngineHost.Step(0.1f);
        Assert.Null(EngineHost.Find("parent"));
        Assert.Null(EngineHost.Find("child"));
        Wait(0.3f);
        Assert.NotNull(EngineHost.Find("burst"));
        Wait(0.2f);
        Assert.Null(EngineHost.Find("burst"));
    }
}
