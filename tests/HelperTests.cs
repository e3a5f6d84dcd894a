// Job 14: the scene helpers, each in a small scene built as the inspector would wire it (the example's scene where it
// holds them: the camera's fog, the buttons' click sound, the garage background).
using System;
using System.Collections.Generic;
using System.Linq;
using BulletUnity;
using I2.Loc;
using PathologicalGames;
using TapticPlugin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts from a reset engine, bare through EngineLoop.Reset or with the game's scene
/// through GameHost.Start, and builds its objects with Go and With; the test that changes the
/// screen resolution puts it back itself.
/// </summary>
public class HelperTests
{
    // Made inactive so that the fields are set before Awake, as in a scene file; Wake activates.
    static GameObject Go(string name, GameObject parent = null, Vector3 pos = default(Vector3))
    {
        var go = new GameObject(name);
        // Only a root is made inactive; a child stays active itself and wakes together with its
        // root once With activates that root.
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        else
            go.SetActive(false);
        // Set after parenting with worldPositionStays false, so pos is relative to the parent; for
        // a root it is also the world position.
        go.transform.localPosition = pos;
        return go;
    }

    static T With<T>(T component, params (string field, object value)[] fields) where T : Component
    {
        // Fields are written while the object is still inactive, the way a scene file has them
        // filled before any start-up code runs.
        foreach (var (field, value) in fields)
            Scene.Set(component, field, value);
        // Activation comes last so that Awake, on the object and its children, sees the fields set
        // above; every call in this class passes a component on a root object.
        component.gameObject.SetActive(true);
        return component;
    }

    /// <summary>
    /// Each call makes a new sprite, so Assert.Same below can tell the interactable icon from the
    /// noninteractable one.
    /// </summary>
    static Sprite Sprite() => UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));

    [Fact]
    public void TabsSelectableCaptionsAndIconsAndFontsPerLanguage()
    {
        EngineLoop.Reset();
        var bg = Go("Tabs").AddComponent<Image>();
        // Three tabs, red, green and blue, each with a page, a tab button (a Canvas whose
        // sortingOrder the control sets) and a shadow, all children of the inactive Tabs object,
        // so they wake when With activates it.
        var tabs = new[] { Color.red, Color.green, Color.blue }.Select(c => new TabbedControlUI.TabData
        {
            tabColor = c, rootView = Go("page", bg.gameObject), button = Go("tab", bg.gameObject).AddComponent<Canvas>(), shadow = Go("shadow", bg.gameObject)
        }).ToList();
        var tabbed = With(bg.gameObject.AddComponent<TabbedControlUI>(), ("tabs", tabs), ("bgImage", bg));
        // The first frame selects page 0; the selected tab's button gets sortingOrder 0 and every
        // other tab's 2, the same rule the checks after SelectPage(2) show.
        EngineLoop.Frame();
        Assert.Equal(Color.red, bg.color);
        Assert.Equal(new[] { true, false, false }, tabs.Select(t => t.rootView.activeSelf));
        Assert.Equal(new[] { false, true, true }, tabs.Select(t => t.shadow.activeSelf));
        Assert.Equal(new[] { 0, 2, 2 }, tabs.Select(t => t.button.sortingOrder));
        // SelectPage takes effect at once, without a frame; the shadows are not checked again.
        tabbed.SelectPage(2);
        Assert.Equal(Color.blue, bg.color);
        Assert.Equal(new[] { false, false, true }, tabs.Select(t => t.rootView.activeSelf));
        Assert.Equal(new[] { 2, 2, 0 }, tabs.Select(t => t.button.sortingOrder));

        var settings = ScriptableObject.CreateInstance<SelectableSettings>();
        // Caption colors and icon sprites for both states; the caption starts black in Selectable,
        // so a caption left untouched fails the white check.
        settings.textColors.interactable = Color.white;
        settings.textColors.noninteractable = Color.gray;
        settings.iconStates.interactable = Sprite();
        settings.iconStates.noninteractable = Sprite();
        // Captured by the local function and overwritten by each call, so after make() they refer
        // to the newest button, caption and icon.
        Button button = null;
        Text caption = null;
        Image icon = null;
        T Selectable<T>(string captionField) where T : Component
        {
            var go = Go("Button");
            button = go.AddComponent<Button>();
            caption = Go("caption", go).AddComponent<Text>();
            caption.color = Color.black;
            icon = Go("icon", go).AddComponent<Image>();
            // The targetCaptions field takes an array of texts, the targetCaption field a single
            // Text.
            object captions = captionField == "targetCaptions" ? new[] { caption } : caption;
            var selectable = go.AddComponent<T>();
            if (selectable is SelectableWithIconUniRXUI || selectable is SelectableWithIconUI)
                Scene.Set(selectable, "targetIcon", icon);
            return With(selectable, ("target", button), (captionField, captions), ("selectableSettings", settings));
        }
        // The two UniRX variants share the checks: white once awake, gray after the button turns
        // noninteractable and a frame runs, and for the icon variant the noninteractable sprite.
        foreach (var make in new Func<Component>[] { () => Selectable<SelectableUniRXUI>("targetCaption"), () => Selectable<SelectableWithIconUniRXUI>("targetCaption") })
        {
            var rx = make();
            Assert.Equal(Color.white, caption.color);
            // The button's own flag is changed, not the selectable's; the frame runs before the
            // check so the selectable can pick the change up.
            button.interactable = false;
            EngineLoop.Frame();
            Assert.Equal(Color.gray, caption.color);
            if (rx is SelectableWithIconUniRXUI)
                Assert.Same(settings.iconStates.noninteractable, icon.sprite);
        }
        // The plain icon variant is driven through its Interactable property instead: caption,
        // icon and the button's own flag all change with no frame in between, and back again for
        // true.
        var withIcon = Selectable<SelectableWithIconUI>("targetCaptions");
        withIcon.Interactable = false;
        Assert.Equal(Color.gray, caption.color);
        Assert.Same(settings.iconStates.noninteractable, icon.sprite);
        Assert.False(button.interactable);
        withIcon.Interactable = true;
        Assert.Equal(Color.white, caption.color);
        Assert.Same(settings.iconStates.interactable, icon.sprite);

        // the text of each language, set before the texts start (the default stands for every other language)
        foreach (var (language, size, bestFit, fitStyle, bold) in new[] {
            ("ru", 40, true, FontStyle.Normal, FontStyle.Normal), ("ja", 27, false, FontStyle.Italic, FontStyle.Bold),
            ("zh-TW", 33, false, FontStyle.Italic, FontStyle.Bold), ("en", 40, true, FontStyle.Bold, FontStyle.Bold) })
        {
            LocalizationManager.CurrentLanguageCode = language;
            // Each text starts Italic with the best-fit flag opposite to the expected one, so a
            // switcher that changes nothing fails; where Italic is expected (ja, zh-TW) it is the
            // style set here.
            var texts = new[] { Go("fit"), Go("bold") }.Select(go =>
            {
                var text = go.AddComponent<Text>();
                text.fontStyle = FontStyle.Italic;
                text.resizeTextForBestFit = !bestFit;
                return text;
            }).ToArray();
            With(texts[0].gameObject.AddComponent<TextFitSwitcher>());
            With(texts[1].gameObject.AddComponent<BoldSwitcher>());
            EngineLoop.Frame();
            Assert.Equal((size, bestFit, fitStyle), (texts[0].fontSize, texts[0].resizeTextForBestFit, texts[0].fontStyle));
            Assert.Equal(bold, texts[1].fontStyle);
        }
    }

    [Fact]
    public void LayoutFollowsTheScreenAspectAndPlatform()
    {
        EngineLoop.Reset();
        // The resolution is engine-wide state, so it is saved here and put back in finally even
        // when an assertion fails.
        int width = Screen.width, height = Screen.height;
        try
        {
            // Portrait: aspect 1080 / 1920 = 0.5625, between the curve's keys at 0.5 and 2.
            Screen.SetResolution(1080, 1920, true);
            var curve = new AnimationCurve(new Keyframe(0.5f, 100), new Keyframe(2f, 400));
            var curved = Go("curved");
            var rect = curved.AddComponent<RectTransform>();
            // The mode is a plain field set directly before With wakes the changer; ShiftByAspect
            // gets its mode through With instead.
            var changer = curved.AddComponent<AspectCurveChanger>();
            changer.currentMode = AspectCurveChanger.Mode.AnchoredPosY;
            With(changer, ("aspectConfig", curve));
            var shifted = Go("shifted");
            shifted.AddComponent<RectTransform>();
            With(shifted.AddComponent<ShiftByAspect>(), ("shiftCurve", curve), ("currentMode", ShiftByAspect.Mode.LocalPosX));
            // Checked before any frame, so ShiftByAspect places its object as it wakes; the
            // changer's value is checked only after a frame.
            Assert.Equal(curve.Evaluate(1080f / 1920), shifted.transform.localPosition.x, 3);
            EngineLoop.Frame();
            Assert.Equal(curve.Evaluate(1080f / 1920), rect.anchoredPosition.y, 3);
            // In landscape (1920 / 1080 ≈ 1.78) the changer moves to the new curve value after a
            // frame, while the shifted object keeps its portrait x, so that shift is applied once,
            // not every frame.
            Screen.SetResolution(1920, 1080, true);
            EngineLoop.Frame();
            Assert.Equal(curve.Evaluate(1920f / 1080), rect.anchoredPosition.y, 3);
            Assert.Equal(curve.Evaluate(1080f / 1920), shifted.transform.localPosition.x, 3);

            // the garage camera's viewport: the target rect's width in reference pixels over the screen width
            Screen.SetResolution(1080, 1920, true);
            // Matching height (1) with a reference height of 1920 on a 1920-tall screen gives a
            // scale of 1, so the 540-wide target covers 540 / 1080 = 0.5 of the screen width,
            // centered at x = (1 - 0.5) / 2 = 0.25.
            var scaler = Go("Canvas").AddComponent<CanvasScaler>();
            scaler.matchWidthOrHeight = 1;
            scaler.referenceResolution = new Vector2(800, 1920);
            var target = Go("view", scaler.gameObject).AddComponent<RectTransform>();
            target.sizeDelta = new Vector2(540, 100);
            var camera = Go("GarageCamera").AddComponent<Camera>();
            With(Go("adjuster").AddComponent<CameraViewportAdjuster>(), ("targetCamera", camera), ("uiCanvasScaler", scaler), ("targetRectTransform", target));
            Assert.Equal(0.25f, camera.rect.x, 3);
            Assert.Equal(0.5f, camera.rect.width, 3);
        }
        finally
        {
            Screen.SetResolution(width, height, true);
        }

        // The Android object is switched off and the iPhone one kept, so these checks expect the
        // running platform to be Android.
        var android = With(Go("AndroidOff").AddComponent<PlatformObjectSwitch>(), ("deactivateOn", RuntimePlatform.Android));
        var iphone = With(Go("IPhoneOff").AddComponent<PlatformObjectSwitch>(), ("deactivateOn", RuntimePlatform.IPhonePlayer));
        Assert.False(android.gameObject.activeSelf);
        Assert.True(iphone.gameObject.activeSelf);
    }

    [Fact]
    public void FogRotatorGunShotsBumperPhysicsMaterialAndArrowKeys()
    {
        EngineLoop.Reset();
        // The camera is added after FogControl wakes; the expected densities are 0.75 × 0.01 +
        // 0.001 = 0.0085 at a 10° x rotation and 0.001 at 60°, compared to four decimals.
        var fog = With(Go("Main Camera").AddComponent<FogControl>());
        fog.gameObject.AddComponent<Camera>();
        foreach (var (angle, density) in new[] { (10f, 0.75f * 0.01f + 0.001f), (60f, 0.001f) })
        {
            fog.transform.localRotation = Quaternion.Euler(angle, 0, 0);
            EngineLoop.Frame();
            Assert.Equal(density, RenderSettings.fogDensity, 4);
        }

        var rotator = With(Go("Coin").AddComponent<Rotator>(), ("rotateSpeed", 90f));
        // Waking gives the coin a nonzero starting y angle; the turn after one second is measured
        // from it.
        float shift = rotator.transform.eulerAngles.y;
        Assert.NotEqual(0f, shift);
        EngineLoop.Run(1);
        // DeltaAngle handles the wrap-around, so a start at 300° and an end at 30° still count as
        // 90°; precision 0 rounds to whole degrees.
        Assert.Equal(90f, Mathf.DeltaAngle(shift, rotator.transform.eulerAngles.y), 0);

        var gunGo = Go("Gun");
        var audio = gunGo.AddComponent<AudioSource>();
        var flare = Go("flare", gunGo).AddComponent<MeshRenderer>();
        var sparks = Go("sparks", gunGo).AddComponent<ParticleSystem>();
        // Each clip lasts 4410 / 44100 = 0.1 s.
        var clips = new[] { AudioClip.Create("shot1", 4410, 1, 44100, false), AudioClip.Create("shot2", 4410, 1, 44100, false) };
        var gun = With(gunGo.AddComponent<GunShots>(), ("gunShots", clips), ("gunShotFlare", flare), ("gunShotSparks", sparks));
        Assert.Same(gun, GunShots.Instance);
        // One shot plays at once, with 30 sparks and the flare on; the flare is off again within
        // 0.2 s, and a second shot has played by 1.4 s.
        gun.PlayRandomShots();
        Assert.Equal(1, audio.playCount);
        Assert.Contains(audio.clip, clips);
        Assert.Equal(30, sparks.particleCount);
        Assert.True(flare.enabled);
        EngineLoop.Run(0.2f);
        Assert.False(flare.enabled);
        EngineLoop.Run(1.2f);
        Assert.Equal(2, audio.playCount);
        // After StopRandomShots no further shot plays during the next 2 s.
        gun.StopRandomShots();
        EngineLoop.Run(2);
        Assert.Equal(2, audio.playCount);

        var bumperGo = Go("Bumper");
        // The start sits at the bumper's origin and the finish at (0, 6, 10) from it, so the
        // expected ramp vector equals the finish's offset.
        var bumper = With(bumperGo.AddComponent<BumperCar>(), ("startPoint", Go("start", bumperGo).transform), ("finishPoint", Go("finish", bumperGo, new Vector3(0, 6, 10)).transform));
        Assert.Same(bumper, BumperCar.Instance);
        Assert.Equal(new Vector3(0, 6, 10), bumper.RampVector);
        // The frame lets the destruction complete before Instance is checked.
        UnityEngine.Object.Destroy(bumperGo);
        EngineLoop.Frame();
        Assert.Null(BumperCar.Instance);

        var bodyGo = Go("Body");
        var body = bodyGo.AddComponent<BRigidBody>();
        // Five distinct values, so a property copied into the wrong field of the body fails the
        // tuple check after the first frame.
        var material = ScriptableObject.CreateInstance<BPhysicsMaterialAsset>();
        (material.Friction, material.RollingFriction, material.Restitution, material.LinearDamping, material.AngularDamping) = (0.9f, 0.3f, 0.8f, 0.1f, 0.2f);
        bodyGo.AddComponent<BPhysicsMaterial>().material = material;
        With(bodyGo.AddComponent<TestBullet1>(), ("body", body), ("speed", 5f));
        EngineLoop.Frame();
        Assert.Equal((0.9f, 0.3f, 0.8f, 0.1f, 0.2f), (body.friction, body.rollingFriction, body.restitution, body.linearDamping, body.angularDamping));
        // Holding a key for 1 s at speed 5 should move the body 5 m along the key's direction; the
        // cross product's y is the sideways drift (−moved.x for forward, −moved.z for left), which
        // must stay within 0.2 m.
        foreach (var (key, direction) in new[] { (KeyCode.UpArrow, Vector3.forward), (KeyCode.LeftArrow, Vector3.left) })
        {
            var start = body.transform.position;
            Input.HoldKey(key, true);
            EngineLoop.Run(1);
            Input.HoldKey(key, false);
            var moved = body.transform.position - start;
            Assert.Equal(5f, Vector3.Dot(moved, direction), 0);
            Assert.InRange(Vector3.Cross(moved, direction).y, -0.2f, 0.2f);
        }
    }

    [Fact]
    public void OlderWorldMakerAndGearStateUIFollowThePlayerCar()
    {
        // Full game start with a fresh data folder and the example's scene, so the player car
        // exists; the older WorldMaker built here runs beside that scene.
        GameHost.Start();
        var car = GameHost.Car;
        // A tile runs from its start at z 0 to its end at z 100, so each tile is 100 m long.
        var tile = EngineLoop.CreatePrefab("OldTile");
        var block = tile.AddComponent<WorldTileBlock>();
        block.StartPoint = Go("start", tile).transform;
        block.EndPoint = Go("end", tile, new Vector3(0, 0, 100)).transform;
        var cloud = EngineLoop.CreatePrefab("OldCloud");
        var cloudRenderer = cloud.AddComponent<MeshRenderer>();
        var worldGo = Go("OldWorldMaker");
        var root = Go("WorldRoot", worldGo).transform;
        var clouds = Go("Clouds", worldGo).AddComponent<SpawnPool>();
        With(worldGo.AddComponent<WorldMaker>(), ("WorldBlockPrefab", tile), ("worldBlocksPool", Go("Blocks", worldGo).AddComponent<SpawnPool>()),
            ("worldRoot", root), ("CloudBlocksPrefabs", new List<GameObject> { cloud }), ("cloudBlocksPool", clouds));
        // Once awake, the WorldMaker has turned shadows off on the cloud prefab's own renderer.
        Assert.False(cloudRenderer.receiveShadows);
        Assert.Equal(UnityEngine.Rendering.ShadowCastingMode.Off, cloudRenderer.shadowCastingMode);
        var carStart = car.transform.position;
        float at = 0;
        foreach (var (z, first) in new[] { (0f, -20f), (2000f, 1780f) })
        {
            do // the car drives on, 10 m a frame
            {
                // Steps are clamped to the target; for z 0 the do-while still runs one frame with
                // the car at 0.
                at = Math.Min(z, at + 10);
                car.transform.position = new Vector3(0, 0, at);
                EngineLoop.Frame();
            } while (at < z);
            Assert.Equal(z, car.transform.position.z);
            // Tile starts sorted by z: the first must match, the last tile's end (start + 100)
            // must lie 1000 to 1100 m beyond the car, and each neighbouring pair, zipped as (next,
            // previous), must be 100 m apart.
            var tiles = root.GetComponentsInChildren<WorldTileBlock>().Select(b => b.transform.position.z).OrderBy(p => p).ToList();
            Assert.Equal(first, tiles[0], 1);
            Assert.InRange(tiles.Last() + 100, z + 1000, z + 1100);
            Assert.All(tiles.Skip(1).Zip(tiles), p => Assert.Equal(100, p.First - p.Second, 1));
            // Clouds are the active children of the world root with a MeshRenderer; rows 200 m
            // apart also mean one cloud per row, since two at the same z would give a gap of 0.
            var skies = root.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.GetComponent<MeshRenderer>() != null).Select(t => t.position).ToList();
            var rows = skies.Select(p => p.z).OrderBy(p => p).ToList();
            Assert.InRange(rows.Last(), z + 400, z + 600);
            Assert.All(rows.Skip(1).Zip(rows), p => Assert.Equal(200, p.First - p.Second, 1));
            Assert.All(skies, p => Assert.Equal(300, p.y));
        }

        // The car goes back to its start before the race that drives the gauge.
        car.transform.position = carStart;
        var gaugeGo = Go("GearState");
        var label = Go("label", gaugeGo).AddComponent<Text>();
        var arrow = Go("arrow", gaugeGo).transform;
        var tickFinish = Go("tickFinish", gaugeGo).transform;
        var zone = Go("zone", gaugeGo).AddComponent<Image>();
        // The gauge sweeps from 120° at the start of a gear to -120° at its end, 240° in all.
        With(gaugeGo.AddComponent<GearStateUI>(), ("player", car), ("gearLabel", label), ("mainArrow", arrow), ("tickStart", Go("tickStart", gaugeGo).transform),
            ("tickFinish", tickFinish), ("boostZoneImage", zone), ("startAngle", 120f), ("finishAngle", -120f));
        // Play, then OK on the tutorial that a fresh data folder shows; Click fails the test if
        // either button is missing.
        GameHost.Click("Play");
        GameHost.Click("OK");
        var gearBox = car.GearBoxCtrl;
        while (GameHost.GearTimer(gearBox) < 1)
            EngineLoop.Frame();
        Assert.Equal("GEAR: 1/" + gearBox.TotalGears, label.text);
        // Example: GearTimerNormalized 0.5 gives 120 − 0.5 × 240 = 0°.
        Assert.InRange(Mathf.DeltaAngle(120 - gearBox.GearTimerNormalized * 240, arrow.localEulerAngles.z), -2, 2); // a frame behind at most
        Assert.Equal(0, Mathf.DeltaAngle(-120, tickFinish.localEulerAngles.z), 0);
        // The switch window's share of the sweep after the TimePower curve; the zone image fills
        // that share of 240° out of a full 360° circle, so a share of 0.3 gives 0.3 × 240 / 360 =
        // 0.2.
        var window = 1 - Mathf.Pow(1 - gearBox.SwitchTimeWindowTotal / gearBox.TimeToSwitch, gearBox.TimePower);
        Assert.Equal(window * 240 / 360, zone.fillAmount, 3);
        while (GameHost.GearTimer(gearBox) < 2.3f)
            EngineLoop.Frame();
        // A tap 2.3 s into the gear, PlayRace's default time, shifts up; the nitro boost is waited
        // out and one more frame lets the label catch up.
        GameHost.Tap();
        while (gearBox.CurrentState == GearBox.State.NitroBoost)
            EngineLoop.Frame();
        EngineLoop.Frame();
        Assert.Equal("GEAR: 2/" + gearBox.TotalGears, label.text);
        Assert.Equal(0, UnityEngine.Debug.ErrorCount);
    }

    [Fact]
    public void GarageBackgroundIsTheGameCameraRenderedAndButtonsClickWithSound()
    {
        GameHost.Start();
        // Taken on the menu; its render is what fills the garage background.
        var camera = Camera.main;
        GameHost.Click("Garage");
        // The garage's RawImage shows a screen-sized texture read from the render target the main
        // camera last drew into.
        var texture = (Texture2D)GameHost.Find<RawImage>().texture;
        Assert.Equal((Screen.width, Screen.height), (texture.width, texture.height));
        Assert.True(camera.renderCount > 0);
        Assert.NotNull(texture.readPixelsSource);
        Assert.Same(camera.lastRenderTarget, texture.readPixelsSource);
        // Both are null again afterwards, so the main camera draws to the screen once more.
        Assert.True(camera.targetTexture == null && RenderTexture.active == null);

        // Single also asserts there is exactly one AudioSource named snd_click.
        var click = UnityEngine.Object.FindObjectsOfType<AudioSource>().Single(a => a.name == "snd_click");
        GameHost.Click("GarageBack");
        GameHost.Click("Settings");
        // Counted after the navigation clicks and with the haptic log cleared, so only the Share
        // click is measured: one more play of the click sound and one Selection haptic.
        int plays = click.playCount;
        TapticManager.Calls.Clear();
        GameHost.Click("Share");
        Assert.Equal(plays + 1, click.playCount);
        Assert.Equal(new[] { "Selection" }, TapticManager.Calls);
        Assert.Equal(0, UnityEngine.Debug.ErrorCount);
    }
}
