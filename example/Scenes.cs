// The game's scenes, registered by the names the game loads and built from the project's own
// components as the Unity scenes would hold them. This is the host's part: it writes no game logic.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Maps scene names to builder methods; each builder adds its objects with the Build helpers and
/// sets the components' fields directly, in place of serialized scene data.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Program.Launch loads the scene of this name first.
    /// </summary>
    public const string Start = "Init";

    public static void Register()
    {
        // The start scene is the only name with a builder of its own; every other registered name
        // gets BuildPlanet.
        Player.RegisterScene(Start, BuildStart);
        foreach (Planet.Type planet in Enum.GetValues(typeof(Planet.Type)))
        {
            // Each planet type's scene name maps to the same builder, so planet scenes differ only
            // in what BuildPlanet reads from the save data while it runs.
            Player.RegisterScene(Planets.GetPlanet(planet).Scene, BuildPlanet);
        }
        // ButtonRestart's menu is the saved planet's scene.
        Player.RegisterScene("Menu", BuildPlanet);
    }

    static void BuildStart()
    {
        // The start scene holds just these two components.
        Add<TimeManager>("TimeManager");
        Add<Initializer>("Initializer");
    }

    static void BuildPlanet()
    {
        // The origin is read once, while the scene is built, and it chooses the leaderboard below.
        Planet.Type origin = SaveData.GetCurrentPlanet().Origin;

        Add<EventSystem>("EventSystem");
        Add<InputManager>("InputManager");
        Add<TimeManager>("TimeManager");
        Add<ResourceManager>("ResourceManager");
        Add<AchievementManager>("AchievementManager");
        Add<PopupManager>("PopupManager");
        Add<IAPManager>("IAPManager");
        Add<CommonShortcutKeys>("CommonShortcutKeys");

        // The loading screen is built in place and made a prefab, and the handler keeps that
        // prefab's LoadingScreen component.
        SceneHandler sceneHandler = Add<SceneHandler>("SceneHandler");
        LoadingScreen loading = Add<LoadingScreen>("LoadingScreen");
        loading.m_fadeTime = 0.5f;
        loading.m_image = loading.gameObject.AddComponent<Image>();
        sceneHandler.m_loadingScreenPrefab = (LoadingScreen)Prefab(loading.gameObject).GetComponent<LoadingScreen>();

        AudioManager audio = Add<AudioManager>("AudioManager");
        // Clips gives a named clip to every AudioClip field of the list, so none of those fields
        // is left null.
        audio.Clips = Clips();
        // The thrust and capsule fall sources get fixed clips; the sfx and perfect sources start
        // with no clip.
        audio.m_thrustSource = Source("ThrustSource", audio.transform, Clip("thrust"));
        audio.m_sfxSource = Source("SfxSource", audio.transform);
        audio.m_capsuleFallSource = Source("CapsuleFallSource", audio.transform, Clip("capsuleFall"));
        audio.m_perfectSource = Source("PerfectSource", audio.transform);

        BuildCustomization();
        GameManager gameManager = Add<GameManager>("GameManager");
        // An Earth origin uses the Earth leaderboard; any other origin uses the Mars one.
        gameManager.m_leaderboardID = origin == Planet.Type.Earth ? LeaderboardID.ID.Earth : LeaderboardID.ID.Mars;
        BuildRocket();
        BuildEffects();
        BuildTower();
        BuildWorld();
        BuildUI();
    }

    // ---------------------------------------------------------------- rocket

    static void BuildCustomization()
    {
        // Builds four looks, one child item per name; names and colors are read by the same index,
        // so both arrays need the same length, or the loop throws once colors runs out.
        RocketCustomization customization = Add<RocketCustomization>("RocketCustomization");
        string[] names = { "Classic", "Gold", "Neon", "Retro" };
        // Each row is one look's engine colors and may hold any count: Gold has one, Neon three.
        Color[][] colors =
        {
            new[] { Color.white, new Color(0.8f, 0.8f, 0.8f) },
            new[] { new Color(1f, 0.84f, 0f) },
            new[] { new Color(0f, 1f, 0.5f), new Color(1f, 0f, 1f), new Color(0f, 0.6f, 1f) },
            new[] { Color.red, Color.white },
        };
        customization.Items = new CustomizationItem[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            CustomizationItem item = Add<CustomizationItem>("Item" + names[i], customization.transform);
            item.Name = names[i];
            item.EngineColors = colors[i];
            item.AttachColor = Color.black;
            // Each look gets its own material and an icon sprite named after it, such as NeonIcon.
            item.Material = new Material { name = names[i] };
            item.Sprite = new Sprite { name = names[i] + "Icon" };
            // The top model is a prefab object with a mesh renderer, one per look.
            item.TopModel = Prefab(Obj(names[i] + "Top"));
            item.TopModel.AddComponent<MeshRenderer>();
            // Only index 1, Gold, has a launch clip of its own; the others leave it null.
            item.CustomLaunchAudio = i == 1 ? Clip("goldLaunch") : null;
            // The texts use the upper-case name, giving "RETRO RECORD!" and "RETRO KABOOM!" for
            // Retro.
            item.NewHighscoreText = names[i].ToUpper() + " RECORD!";
            item.ExplodeText = names[i].ToUpper() + " KABOOM!";
            customization.Items[i] = item;
        }
    }

    static void BuildRocket()
    {
        // This single trail prefab, and the perfect material below, are shared by all nineteen
        // engines and by the top.
        GameObject trailPrefab = Prefab(Obj("BlownOutTrail"));
        trailPrefab.AddComponent<TrailRenderer>();
        Material perfect = new Material { name = "Perfect" };

        // Nineteen engine prefabs, Engine1 to Engine19; each is built in place and then made a
        // prefab.
        Engine[] setup = new Engine[19];
        for (int i = 0; i < setup.Length; i++)
        {
            Engine engine = Add<Engine>("Engine" + (i + 1));
            engine.m_scaleable = Obj("Scaleable", engine.transform).transform;
            // The scale part is turned -90 degrees about X with its body half a unit along local
            // Z, and the attach piece sits one unit above the engine's origin.
            engine.m_scaleable.localRotation = Quaternion.Euler(-90, 0, 0);
            engine.m_scaleRenderer = Add<MeshRenderer>("Body", engine.m_scaleable);
            engine.m_scaleRenderer.transform.localPosition = new Vector3(0, 0, 0.5f);
            engine.m_attachPiece = Obj("Attach", engine.transform, new Vector3(0, 1f, 0));
            engine.m_attachPiece.AddComponent<MeshRenderer>();
            // The attach piece carries ExcludeFromMeshRenderers next to its own renderer.
            engine.m_attachPiece.AddComponent<ExcludeFromMeshRenderers>();
            // Each engine has a Lights child with a Blink clip of length 1 that does not start on
            // its own.
            Animation(Obj("Lights", engine.transform), Anim("Blink", 1f));
            engine.m_perfectMaterial = perfect;
            engine.m_blownOutTrailPrefab = trailPrefab;
            // The rocket keeps the prefabs' Engine components in index order.
            setup[i] = (Engine)Prefab(engine.gameObject).GetComponent<Engine>();
        }

        // The engine top is built like the engines: a model parent and a cone half a unit up,
        // spinning fins, and the shared trail prefab.
        EngineTop top = Add<EngineTop>("EngineTop");
        top.m_topModelParent = Obj("ModelParent", top.transform, new Vector3(0, 0.5f, 0)).transform;
        Add<MeshRenderer>("Cone", top.transform).transform.localPosition = new Vector3(0, 0.5f, 0);
        Animation(Obj("Fins", top.transform), Anim("Spin", 1f));
        top.m_blownOutTrailPrefab = trailPrefab;
        Prefab(top.gameObject);

        // The rocket is turned -90 degrees about X, has no gravity and a drag of 0.12, and has
        // UserInput on the same object.
        GameObject go = Obj("Rocket");
        go.transform.rotation = Quaternion.Euler(-90, 0, 0);
        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.useGravity = false;
        rb.drag = 0.12f;
        Rocket rocket = go.AddComponent<Rocket>();
        go.AddComponent<UserInput>();
        rocket.EngineSetup = setup;
        rocket.EngineTopPrefab = top;
        rocket.IgnitionVariables = new IgnitionVariables { ThrustCurve = Line(0, 1), ThrustMax = 500, ThrustTime = 2 };
        rocket.ScaleCurve = Line(0, 1);
        rocket.BoostCurve = Line(0, 1);
        // The slow boost curve ends at half of the normal one: at time 1 BoostCurve gives 1 and
        // BoostCurveSlow 0.5.
        rocket.BoostCurveSlow = Line(0, 0.5f);
        // Every stage burns for two seconds, the lowest as the highest.
        rocket.ScaleTimeCurve = Line(2, 2);
    }

    static void BuildEffects()
    {
        // The effects object holds the flame, trail, ice, people, construction and thruster parts
        // as children.
        RocketEffects effects = Add<RocketEffects>("RocketEffects");
        effects.FlameEffectVariables = new FlameEffectVariables
        {
            FlameParent = Obj("Flame", effects.transform).transform,
            ParticleBasicFlame = Particles("BasicFlame", effects.transform),
            ParticleCountdownSmoke = Particles("CountdownSmoke", effects.transform),
            ParticlePerfect1 = Particles("Perfect1", effects.transform),
            ParticlePerfect2 = Particles("Perfect2", effects.transform),
            ParticlePerfect3 = Particles("Perfect3", effects.transform),
        };
        GameObject trailParent = Obj("Trails", effects.transform);
        // Two trail renderers, left and right, and a glow object, all under one Trails parent.
        effects.TrailEffectVariables = new TrailEffectVariables
        {
            TrailParent = trailParent.transform,
            Trails = new[] { Add<TrailRenderer>("TrailLeft", trailParent.transform), Add<TrailRenderer>("TrailRight", trailParent.transform) },
            TrailGlow = Obj("TrailGlow", trailParent.transform),
        };
        effects.m_iceParticleParent = Obj("Ice", effects.transform).transform;
        effects.m_iceParticles = Particles("IceParticles", effects.m_iceParticleParent);
        // People and construction particles do not loop, while the flame, smoke, perfect and ice
        // particles keep the looping default.
        effects.m_peopleParticles = Particles("PeopleParticles", effects.transform, false);
        effects.m_constructParticleParent = Obj("Construct", effects.transform).transform;
        effects.m_constructParticle = Particles("ConstructParticle", effects.m_constructParticleParent, false);
        effects.m_thrusterParent = Obj("Thruster", effects.transform).transform;
        effects.m_peopleDeadClips = new[] { Clip("peopleDead01"), Clip("peopleDead02") };

        // The two explosion prefabs are built alike: an ExplosionEffect and a non-looping Fire
        // child.
        GameObject explosion = Prefab(Obj("Explosion"));
        explosion.AddComponent<ExplosionEffect>();
        Particles("Fire", explosion.transform, false);
        effects.m_explosionPrefab = explosion;
        GameObject rocketExplosion = Prefab(Obj("RocketExplosion"));
        rocketExplosion.AddComponent<ExplosionEffect>();
        Particles("Fire", rocketExplosion.transform, false);
        effects.m_rocketExplosionPrefab = rocketExplosion;

        // A blown-out piece has a rigidbody, a renderer and a trail child that BlownOutRocketPiece
        // takes as its trail parent.
        GameObject piece = Prefab(Obj("RocketPiece"));
        piece.AddComponent<Rigidbody>();
        piece.AddComponent<MeshRenderer>();
        piece.AddComponent<BlownOutRocketPiece>().m_trailParent = Add<TrailRenderer>("PieceTrail", piece.transform).transform;
        effects.m_rocketPiecePrefab = piece;

        // The parachute prefab has drag 0.5, a wind clip on its own audio source, and its engine
        // position two units below it.
        GameObject parachute = Prefab(Obj("Parachute"));
        Rigidbody rb = parachute.AddComponent<Rigidbody>();
        rb.drag = 0.5f;
        parachute.AddComponent<AudioSource>().clip = Clip("parachuteWind");
        Parachute p = parachute.AddComponent<Parachute>();
        // The rotate curve crosses 0 at time 0.5, halfway between its ends of -1 and 1.
        p.m_rotateCurve = Line(-1, 1);
        p.m_rotateMultiplier = 10;
        p.m_rotateTime = 2;
        // Land is the parachute's only clip, so it is also the default, and it does not start on
        // its own.
        p.m_animator = Animation(parachute, Anim("Land", 1f));
        p.m_enginePos = Obj("EnginePos", parachute.transform, new Vector3(0, -2, 0)).transform;
        // The shadow is an empty prefab of its own.
        p.m_shadowPrefab = Prefab(Obj("Shadow"));
        p.m_landParticle = Particles("LandDust", parachute.transform);
        effects.m_parachutePrefab = parachute;

        // The tutorial prefab is an empty object named TapHint.
        effects.m_tutorialPrefab = Prefab(Obj("TapHint"));
    }

    static void BuildTower()
    {
        // The tower stands three units left of the origin; its Open clip has length 1.5, and its
        // scale multipliers are 0.5 for Earth and 0.4 for Mars.
        RocketTower tower = Add<RocketTower>("RocketTower");
        tower.transform.position = new Vector3(-3, 0, 0);
        tower.m_animator = Animation(tower.gameObject, Anim("Open", 1.5f));
        tower.m_earthScaleMultiplier = 0.5f;
        tower.m_marsScaleMultiplier = 0.4f;

        // Walkers are tagged People, have a 0.3 unit box collider, and start their Walk clip
        // (length 2, move (3, 0, 0)) on their own, unlike the other clips built here.
        GameObject walker = Prefab(Obj("Walker"));
        walker.tag = "People";
        walker.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
        Animation(walker, Anim("Walk", 2f, new Vector3(3, 0, 0))).playAutomatically = true;

        tower.m_bridges = new Bridge[2];
        // Two bridges at x -2.5 and heights 1 and 3 (1 + i * 2); each spawns walkers at its own
        // position and measures 1.2 units to its right.
        for (int i = 0; i < 2; i++)
        {
            Bridge bridge = Add<Bridge>("Bridge" + (i + 1));
            bridge.transform.position = new Vector3(-2.5f, 1 + i * 2, 0);
            bridge.m_animation = Animation(bridge.gameObject, Anim("Raise", 1f));
            bridge.m_peoplePrefab = walker;
            bridge.m_peopleSpawnerPos = Obj("Spawn", bridge.transform, Vector3.zero).transform;
            bridge.m_measurePoint = Obj("Measure", bridge.transform, new Vector3(1.2f, 0, 0)).transform;
            tower.m_bridges[i] = bridge;
        }

        // Walkers that reach the rocket board it.
        BoxCollider door = Add<BoxCollider>("RocketDoor");
        // A trigger reports overlaps without blocking; centered at height 2 and four units tall,
        // the door spans heights 0 to 4, covering both bridges at 1 and 3.
        door.isTrigger = true;
        door.transform.position = new Vector3(0, 2, 0);
        door.size = new Vector3(1, 4, 1);
        door.gameObject.AddComponent<DeletePeople>();
    }

    static void BuildWorld()
    {
        // The camera starts at (0, 5, -20); Earth and Mars take the same ignition values and the
        // same flying values.
        CameraFollow camera = Add<CameraFollow>("MainCamera");
        camera.gameObject.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 5, -20);
        CameraFollow.PlanetAdjustments ignition = new CameraFollow.PlanetAdjustments { LookYOffset = 2, MoveYOffset = 3, MoveZOffset = -10, MoveZMultiplier = 1 };
        // In flight the camera looks higher (5 against 2) and stays further back (-15 against -10,
        // with multiplier 1.5 against 1).
        CameraFollow.PlanetAdjustments flying = new CameraFollow.PlanetAdjustments { LookYOffset = 5, MoveYOffset = 2, MoveZOffset = -15, MoveZMultiplier = 1.5f };
        camera.m_earthAdjust = camera.m_marsAdjust = ignition;
        camera.m_earthFlyingAdjust = camera.m_marsFlyingAdjust = flying;
        // Damping is 3 on every move axis and for rotation.
        camera.m_moveDampingX = camera.m_moveDampingY = camera.m_moveDampingZ = 3;
        camera.m_rotateDamping = 3;

        EnvironmentManager environment = Add<EnvironmentManager>("EnvironmentManager");
        // Two environments, Desert and Coast, plus a Sun transform for the light.
        environment.m_environments = new[] { Obj("Desert", environment.transform), Obj("Coast", environment.transform) };
        environment.m_light = Obj("Sun", environment.transform).transform;
        // Two extra planets, with height multipliers 0.5 and 0.8.
        Add<ExtraPlanet>("Moon").m_heightMultiplier = 0.5f;
        Add<ExtraPlanet>("Saturn").m_heightMultiplier = 0.8f;

        // The highscore marker moves at speed 5 and draws its trail from its own object.
        HighscoreMarker marker = Add<HighscoreMarker>("HighscoreMarker");
        marker.m_speed = 5;
        marker.m_trail = marker.gameObject.AddComponent<TrailRenderer>();

        IngamePlanet planet = Add<IngamePlanet>("IngamePlanet");
        // The planet sits far from the launch site at (1190, 4985, 0); its nodes are local,
        // landing 80 up, camera 90 up and 60 back, center 60 up.
        planet.transform.position = new Vector3(1190, 4985, 0);
        planet.LandNode = Obj("LandNode", planet.transform, new Vector3(0, 80, 0)).transform;
        planet.CameraNode = Obj("CameraNode", planet.transform, new Vector3(0, 90, -60)).transform;
        planet.m_centerNode = Obj("Center", planet.transform, new Vector3(0, 60, 0)).transform;
        planet.m_maxRadiusForSpeechBubble = 20;
        // The people area is a flat 20 by 20 box, height 0, at the center's height of 60.
        BoxCollider area = Add<BoxCollider>("PeopleArea", planet.transform);
        area.transform.localPosition = new Vector3(0, 60, 0);
        area.size = new Vector3(20, 0, 20);
        planet.m_peopleArea = area;
        // Each settler prefab carries a speech bubble label as a child.
        GameObject person = Prefab(Obj("Settler"));
        PeopleOnPlanet settler = person.AddComponent<PeopleOnPlanet>();
        settler.m_speechBubble = Label("SpeechBubble", person.transform, "HELLO FROM THE COLONY!").gameObject;
        planet.m_personPrefab = person;
        planet.m_planetAssets = new[] { Obj("Domes", planet.transform), Obj("Flags", planet.transform) };

        // The screenshot camera is a child camera of the share object, apart from the main camera.
        SharePlatform share = Add<SharePlatform>("SharePlatform");
        share.m_screenshotCamera = Add<Camera>("ScreenshotCamera", share.transform);
    }

    // ---------------------------------------------------------------- UI

    static T Page<T>(string name, Transform canvas, bool open = false) where T : UIPage
    {
        // The page object is always active; only its Content child takes the open flag, so pages
        // start hidden unless open is true, which here only the main page passes.
        T page = UI(name, canvas).AddComponent<T>();
        page.m_content = UI("Content", page.transform, open);
        return page;
    }

    static void BuildUI()
    {
        // The canvas is a root UI object; IngameUIManager and SwipeInput live on it, and every
        // panel below hangs off it.
        Transform canvas = UI("Canvas", null).transform;
        IngameUIManager ui = canvas.gameObject.AddComponent<IngameUIManager>();
        canvas.gameObject.AddComponent<SwipeInput>();

        // The countdown number sits in a container, while the tap-to-start text is a direct child
        // of the countdown.
        Countdown countdown = Add<Countdown>("Countdown", canvas);
        countdown.m_countDownContainer = UI("CountdownContainer", countdown.transform);
        countdown.m_countdownText = Label("CountdownNumber", countdown.m_countDownContainer.transform);
        countdown.m_tapToStart = Label("TapToStart", countdown.transform, "TAP START TO LAUNCH");

        SuccessIndicator indicator = Add<SuccessIndicator>("SuccessIndicator", canvas);
        indicator.m_content = UI("RatingContent", indicator.transform);
        indicator.m_text = Label("Rating", indicator.m_content.transform);

        ExplosionFlash flash = Add<ExplosionFlash>("ExplosionFlash", canvas);
        flash.m_image = UI("Flash", flash.transform).AddComponent<Image>();

        // The score label's own ScoreDisplay points back at that same label.
        Text score = Label("Score", canvas);
        score.gameObject.AddComponent<ScoreDisplay>().m_text = score;

        // top bar
        GenericContainer topButtons = UI("TopButtons", canvas).AddComponent<GenericContainer>();
        // The appear and disappear clips go both into the container's fields and into its
        // animation, with appear as the default clip.
        topButtons.m_appearAnim = Anim("TopAppear", 0.3f);
        topButtons.m_disappearClip = Anim("TopDisappear", 0.3f);
        topButtons.m_animator = Animation(topButtons.gameObject, topButtons.m_appearAnim, topButtons.m_disappearClip);
        ui.TopButtons = topButtons;
        // The listener is added once the button exists, because it is a method of the
        // ButtonStartIgnition component on the button's own object.
        Button start = Button("StartIgnition", canvas, null, "START");
        start.onClick.AddPersistentListener(start.gameObject.AddComponent<ButtonStartIgnition>().StartIgnition);

        CoinDisplay coins = UI("CoinDisplay", canvas).AddComponent<CoinDisplay>();
        coins.m_visuals = UI("CoinVisuals", coins.transform);
        coins.m_amountText = Label("Coins", coins.m_visuals.transform);
        coins.m_addAmountText = Label("CoinsAdded", coins.m_visuals.transform);
        ui.CoinDisplay = coins;

        PeopleDisplay people = UI("PeopleDisplay", canvas).AddComponent<PeopleDisplay>();
        people.m_visuals = UI("PeopleVisuals", people.transform);
        people.m_amountText = Label("Colonists", people.m_visuals.transform);
        people.m_addAmountText = Label("ColonistsAdded", people.m_visuals.transform);
        // The people display gets its own set of planet icons; the change-planet button gets
        // another in BuildMainPage.
        people.m_planets = PlanetIcons("ColonyIcon", people.m_visuals.transform);
        Player.LeaveEmpty(people.m_planets, "m_tutorial");
        ui.PeopleDisplay = people;

        ui.m_enginePieceCountTexts = new[] { Label("StageCount", canvas), Label("StageCountCustomization", canvas) };
        ui.m_planetWelcome = UI("PlanetWelcome", canvas);
        Animation(ui.m_planetWelcome, Anim("Welcome", 2f));
        ui.m_planetText = Label("PlanetWelcomeText", ui.m_planetWelcome.transform);
        ColorFadeEffect fade = ui.m_planetText.gameObject.AddComponent<ColorFadeEffect>();
        fade.m_texts = new[] { ui.m_planetText };
        // The dead marker starts hidden.
        ui.m_dead = UI("DeadMarker", canvas, false);
        Label("DeadText", ui.m_dead.transform, "PASSENGERS LOST");
        // The nine-stage hint is the only object in the non-colonization list.
        ui.m_notColonizationAssets = new[] { Label("ColonyLockedHint", canvas, "9 STAGES OPEN MARS").gameObject };

        BuildMainPage(ui, canvas);
        // This reads fields that BuildMainPage sets, so it has to come after it; before,
        // ui.MainPage would be null.
        ui.m_colonizationAssets = new[] { ui.MainPage.m_buttonAddPeople, ui.MainPage.m_buttonMarsTutorial };
        BuildCustomizationPages(ui, canvas);
        BuildGameOverPage(ui, canvas);
        BuildDialogs(ui, canvas);
        // Last, because it looks up MainPage/Content/SpinnerButtonHolder, which BuildMainPage
        // creates.
        BuildSpinner(canvas);
    }

    static ButtonPlanets PlanetIcons(string name, Transform parent)
    {
        // Three icon labels, for Earth, Mars and Europa, under one ButtonPlanets.
        ButtonPlanets icons = UI(name, parent).AddComponent<ButtonPlanets>();
        icons.m_iconEarth = Label("EarthIcon", icons.transform, "EARTH").gameObject;
        icons.m_iconMars = Label("MarsIcon", icons.transform, "MARS").gameObject;
        icons.m_iconEuropa = Label("EuropaIcon", icons.transform, "EUROPA").gameObject;
        return icons;
    }

    static void BuildMainPage(IngameUIManager ui, Transform canvas)
    {
        MainPage main = Page<MainPage>("MainPage", canvas, true);
        Transform content = main.m_content.transform;

        // The best score text sits in its own content object under the display.
        BestScoreDisplay best = UI("BestScore", content).AddComponent<BestScoreDisplay>();
        best.m_content = UI("BestScoreContent", best.transform);
        best.m_scoreText = Label("Best", best.m_content.transform);
        main.m_bestScoreDisplay = best;

        Button addPiece = Button("AddPiece", content);
        // The add-stage logic is a component on the button object, so the click listener can only
        // be added once it is there.
        ButtonAddPiece piece = addPiece.gameObject.AddComponent<ButtonAddPiece>();
        addPiece.onClick.AddPersistentListener(piece.AddPiece);
        piece.m_priceText = Label("PiecePrice", addPiece.transform);
        piece.m_coinIcon = UI("PieceCoin", addPiece.transform).AddComponent<Image>();
        // Disabled text and icon are both grey at 0.5; enabled text is white.
        piece.m_textDisabledColor = new Color(0.5f, 0.5f, 0.5f);
        piece.m_iconDisabledColor = new Color(0.5f, 0.5f, 0.5f);
        piece.m_textEnabledColor = Color.white;
        piece.m_tutorial = Label("AddPieceHint", addPiece.transform, "TAP TO ADD A STAGE").gameObject;
        // Each hint on this page is switched off right after it is made: this one, the looks hint,
        // the passengers hint and the planet hint.
        piece.m_tutorial.SetActive(false);
        main.m_addPieceButton = addPiece.gameObject;

        main.m_nextPiecePriceContainer = UI("NextPieceContainer", content);
        main.m_nextPiecePriceText = Label("NextPiecePrice", main.m_nextPiecePriceContainer.transform);

        main.m_customizationButton = Button("Customization", content, ui.OpenCustomizationPage, "LOOKS").gameObject;
        main.m_capsuleIcon = UI("CapsuleIcon", main.m_customizationButton.transform).AddComponent<Image>();
        main.m_flickerCustomization = Label("LooksHint", main.m_customizationButton.transform, "NEW LOOK AVAILABLE").gameObject;
        main.m_flickerCustomization.SetActive(false);

        // The add-people control is a plain UI object, not a Button, with separate content for
        // when it can and cannot be used.
        GameObject addPeople = UI("AddPeople", content);
        ButtonAddPeople buyPeople = addPeople.AddComponent<ButtonAddPeople>();
        buyPeople.m_contentActive = UI("AddPeopleActive", addPeople.transform);
        buyPeople.m_contentNotActive = UI("AddPeopleNotActive", addPeople.transform);
        // Price texts: index 0 in the active content, index 1 in the inactive one.
        buyPeople.m_priceTexts = new[] { Label("PeoplePrice", buyPeople.m_contentActive.transform), Label("PeoplePriceNotActive", buyPeople.m_contentNotActive.transform) };
        Label("AddPeopleState", buyPeople.m_contentNotActive.transform, "NOT ENOUGH COINS");
        buyPeople.m_tutorial = Label("AddPeopleHint", addPeople.transform, "HOLD TO BOARD PASSENGERS").gameObject;
        buyPeople.m_tutorial.SetActive(false);
        main.m_buttonAddPeople = addPeople;

        main.m_peopleInRocketContent = UI("PeopleInRocket", content);
        main.m_peopleInRocketText = Label("Passengers", main.m_peopleInRocketContent.transform);
        main.m_peopleMoveToTopClip = Anim("PeopleToTop", 0.5f);
        // The passengers content animates with one clip of length 0.5.
        main.m_peopleInRocketAnimator = Animation(main.m_peopleInRocketContent, main.m_peopleMoveToTopClip);
        main.m_buttonMarsTutorial = Button("MarsTutorial", content, ui.OpenMarsLockedTutorial, "?").gameObject;

        Button changePlanet = Button("ChangePlanet", content, ui.ChangePlanet);
        main.m_buttonPlanets = changePlanet.gameObject;
        // The change-planet button's icons become the manager's ButtonPlanets, with a hidden hint
        // of their own.
        ui.ButtonPlanets = PlanetIcons("PlanetIcon", changePlanet.transform);
        ui.ButtonPlanets.m_tutorial = Label("PlanetHint", changePlanet.transform, "FLY TO ANOTHER PLANET").gameObject;
        ui.ButtonPlanets.m_tutorial.SetActive(false);

        // An empty holder; BuildSpinner puts the spin button into it.
        main.m_spinnerButton = UI("SpinnerButtonHolder", content);
        main.m_rankContent = UI("RankContent", content);
        main.m_rankName = Label("RankName", main.m_rankContent.transform);
        main.m_rankNumber = Label("RankNumber", main.m_rankContent.transform);
        // The ranks button is inside the rank content, so it shows and hides with it.
        Button("Rank", main.m_rankContent.transform, ui.OpenRankPage, "RANKS");
        Button("Settings", content, ui.OpenSettings, "SETTINGS");
        ui.MainPage = main;
    }

    static void BuildCustomizationPages(IngameUIManager ui, Transform canvas)
    {
        CustomizationPage page = Page<CustomizationPage>("CustomizationPage", canvas);
        page.m_scrollRect = UI("Scroll", page.m_content.transform).AddComponent<ScrollRect>();
        page.m_buttonParent = UI("Buttons", page.m_scrollRect.transform).transform;
        // The look button is an unparented prefab; its Button calls AssignItem on the
        // CustomizationButton beside it, and Program.Find also matches these buttons by their
        // item's name.
        GameObject button = Prefab(UI("CustomizationButton", null));
        CustomizationButton item = button.AddComponent<CustomizationButton>();
        button.AddComponent<Button>().onClick.AddPersistentListener(item.AssignItem);
        item.m_iconImage = UI("Icon", button.transform).AddComponent<Image>();
        item.m_unlockedContent = UI("Unlocked", button.transform);
        item.m_lockedContent = Label("Locked", button.transform, "LOCKED").gameObject;
        item.m_selectedHighlighter = Label("Selected", button.transform, "IN USE").gameObject;
        page.m_buttonPrefab = button;
        // The back and get-a-look buttons sit in the customization page's content, so they show
        // only while that page is open.
        Button("CloseCustomization", page.m_content.transform, ui.CloseCustomizationPage, "BACK");
        ui.CustomizationPage = page;

        // The gacha page is built by hand rather than with Page, and its content starts hidden.
        GachaPage gacha = UI("GachaPage", canvas).AddComponent<GachaPage>();
        Button("Gacha", page.m_content.transform, ui.OpenGachaPage, "GET A LOOK");
        gacha.m_content = UI("GachaContent", gacha.transform, false);
        gacha.m_animClipAppear = Anim("GachaAppear", 0.3f);
        gacha.m_animClipDisappear = Anim("GachaDisappear", 0.3f);
        gacha.m_animator = Animation(gacha.gameObject, gacha.m_animClipAppear, gacha.m_animClipDisappear);
        gacha.m_camera = Obj("GachaCamera", gacha.transform);
        gacha.m_scrollTextContent = UI("GachaTexts", gacha.m_content.transform);
        // The looping text scrolls at 50 and holds two lines that start hidden.
        ScrollingLoopingText looping = UI("GachaLoopingText", gacha.m_scrollTextContent.transform).AddComponent<ScrollingLoopingText>();
        looping.m_scrollSpeed = 50;
        Label("GachaLine1", looping.transform, "TRY YOUR LUCK").gameObject.SetActive(false);
        Label("GachaLine2", looping.transform, "A NEW LOOK AWAITS").gameObject.SetActive(false);
        gacha.m_loopingText = looping;
        gacha.m_scrollPrizesContent = UI("GachaPrizes", gacha.m_content.transform);
        // Three scrolling items, GachaItem1 to GachaItem3, plus a separate prize item, all under
        // the prizes content, which carries the PrizeRoll clip of length 3.5.
        gacha.m_gachaItems = Enumerable.Range(1, 3).Select(i => GachaItem("GachaItem" + i, gacha.m_scrollPrizesContent.transform)).ToArray();
        gacha.m_actualGachaItem = GachaItem("GachaPrize", gacha.m_scrollPrizesContent.transform);
        gacha.m_prizeAnimator = Animation(gacha.m_scrollPrizesContent, Anim("PrizeRoll", 3.5f));
        gacha.m_scrollPrizesContent.AddComponent<GachaAudioProxy>();
        gacha.m_rewardParticle = Particles("Reward", gacha.transform, false);
        gacha.m_closeButton = Button("CloseGacha", gacha.m_content.transform, gacha.Close, "BACK").gameObject;

        // The buy control has four state labels: up, down, not enough coins and all owned.
        GameObject buy = UI("BuyGacha", gacha.m_content.transform);
        ButtonBuyGacha buyGacha = buy.AddComponent<ButtonBuyGacha>();
        buyGacha.m_upContent = Label("BuyGachaUp", buy.transform, "BUY A LOOK").gameObject;
        buyGacha.m_downContent = Label("BuyGachaDown", buy.transform, "BUYING").gameObject;
        buyGacha.m_notAvailableContent = Label("BuyGachaNotAvailable", buy.transform, "NOT ENOUGH COINS").gameObject;
        buyGacha.m_allOutContent = Label("BuyGachaAllOut", buy.transform, "ALL LOOKS OWNED").gameObject;
        buyGacha.m_priceTexts = new[] { Label("GachaPrice", buy.transform) };
        gacha.m_buyButton = buyGacha;
        ui.GachaPage = gacha;
    }

    static GachaScrollItem GachaItem(string name, Transform parent)
    {
        GachaScrollItem item = UI(name, parent).AddComponent<GachaScrollItem>();
        item.m_image = item.gameObject.AddComponent<Image>();
        return item;
    }

    static void BuildGameOverPage(IngameUIManager ui, Transform canvas)
    {
        GameOverPage page = Page<GameOverPage>("GameOverPage", canvas);
        Transform content = page.m_content.transform;
        // Every game-over control hangs off AnimParent inside the content.
        Transform anim = UI("AnimParent", content).transform;
        Label("BottomDecor", UI("BottomButtons", anim).transform, "THANKS FOR FLYING");
        page.m_topic = Label("Topic", anim);
        page.m_retryButton = Button("Restart", anim, page.Restart, "RESTART").transform;
        // The menu button's ButtonRestart component is added to AnimParent rather than to the
        // button, and its Restart is the listener.
        Button("Menu", anim, anim.gameObject.AddComponent<ButtonRestart>().Restart, "MENU");
        Button("Share", anim, ui.ShareScreenshot, "SHARE");
        Button("Facebook", anim, page.OpenFacebook, "FACEBOOK");
        page.m_rewardButton = Button("RewardedVideo", anim, page.ShowRewardedVideo, "WATCH FOR COINS").gameObject;
        page.m_rewardText = Label("RewardAmount", page.m_rewardButton.transform);
        // The cast holds because UI objects are created with a RectTransform.
        page.m_squarePos = (RectTransform)UI("SquarePos", anim).transform;
        page.m_adResultContent = UI("AdResultContent", anim, false);
        page.m_adResultText = Label("AdResult", page.m_adResultContent.transform);
        Button("CloseAdResult", page.m_adResultContent.transform, page.CloseAdResult, "OK");
        // The social list holds one label, not a button.
        page.m_socialButtons = new[] { Label("Leaderboard", anim, "LEADERBOARD").gameObject };
        ui.GameOverPage = page;
    }

    static void BuildDialogs(IngameUIManager ui, Transform canvas)
    {
        SettingsPage settings = Page<SettingsPage>("SettingsPage", canvas);
        Button sound = Button("Sound", settings.m_content.transform, settings.ToggleSound);
        settings.m_soundOn = Label("SoundOn", sound.transform, "SOUND ON").gameObject;
        settings.m_soundOff = Label("SoundOff", sound.transform, "SOUND OFF").gameObject;
        // The lambda reads IAPManager.Instance when clicked, not when the scene is built.
        Button("RestorePurchases", settings.m_content.transform, () => IAPManager.Instance.RestorePurchases(), "RESTORE");
        Button("NoAds", settings.m_content.transform, ui.PurchaseNoAds, "NO ADS");
        Button("Tutorial", settings.m_content.transform, ui.OpenTutorial, "HOW TO PLAY");
        Button("CloseSettings", settings.m_content.transform, settings.Close, "BACK");
        ui.SettingsPage = settings;

        TutorialViewer viewer = Add<TutorialViewer>("TutorialViewer", canvas);
        // The texts follow TutorialViewer.Tutorial order: page i is named after member i, such as
        // TutorialAccessMars, and the Mars-locked page is taken at the AccessMars index, so both
        // orders have to match.
        string[] texts =
        {
            "TAP WHEN THE STAGE IS ALMOST BURNT OUT",
            "WELCOME TO MARS",
            "MARS IS OPEN: BOARD PASSENGERS FOR THE COLONY",
            "BRING 50 PEOPLE TO MARS TO FLY THERE",
        };
        viewer.m_pages = new TutorialPage[texts.Length];
        for (int i = 0; i < texts.Length; i++)
        {
            TutorialPage page = Page<TutorialPage>("Tutorial" + (TutorialViewer.Tutorial)i, canvas);
            Label("TutorialText", page.m_content.transform, texts[i]);
            Button("CloseTutorial", page.m_content.transform, page.Close, "OK");
            viewer.m_pages[i] = page;
        }
        ui.TutorialViewer = viewer;
        ui.MarsLockedTutorial = viewer.m_pages[(int)TutorialViewer.Tutorial.AccessMars];

        QuitDialog quit = Page<QuitDialog>("QuitDialog", canvas);
        Label("QuitText", quit.m_content.transform, "QUIT THE GAME?");
        Button("Exit", quit.m_content.transform, quit.Exit, "QUIT");
        // Staying closes the dialog and also resets the manager's back button action.
        Button("CloseQuit", quit.m_content.transform, () => { quit.Close(); ui.SetDefaultBackButtonAction(); }, "STAY");
        ui.QuitDialog = quit;

        RankPage rank = Page<RankPage>("RankPage", canvas);
        rank.m_listContent = UI("RankList", rank.m_content.transform).transform;
        // The rank row prefab has current and other content; titles and ranks each list the
        // current content's label first and the other's second.
        GameObject rankItem = Prefab(UI("RankItem", null));
        RankUIItem item = rankItem.AddComponent<RankUIItem>();
        item.m_contentActive = UI("Current", rankItem.transform);
        item.m_contentNotActive = UI("Other", rankItem.transform);
        item.m_titles = new[] { Label("RankTitle", item.m_contentActive.transform), Label("RankTitle", item.m_contentNotActive.transform) };
        item.m_ranks = new[] { Label("RankIndex", item.m_contentActive.transform), Label("RankIndex", item.m_contentNotActive.transform) };
        item.m_requirement = Label("RankRequirement", rankItem.transform);
        Label("CurrentMark", item.m_contentActive.transform, "YOU");
        rank.m_rankItemUIPrefab = rankItem;
        Button("CloseRank", rank.m_content.transform, rank.Close, "BACK");
        ui.RankPage = rank;

        WelcomePage welcome = Page<WelcomePage>("WelcomePage", canvas);
        Label("WelcomeText", welcome.m_content.transform, "WELCOME BACK! YOUR COLONY EARNED");
        welcome.m_coinsText = Label("WelcomeCoins", welcome.m_content.transform);
        Button("CloseWelcome", welcome.m_content.transform, welcome.Close, "COLLECT");
        ui.WelcomePage = welcome;

        RankUpPage rankUp = Page<RankUpPage>("RankUpPage", canvas);
        rankUp.m_rankText = Label("RankUpNumber", rankUp.m_content.transform);
        rankUp.m_rankName = Label("RankUpName", rankUp.m_content.transform);
        rankUp.m_description = Label("RankUpDescription", rankUp.m_content.transform);
        rankUp.m_coinsText = Label("RankUpCoinsPerHour", rankUp.m_content.transform);
        rankUp.m_rankUpAudio = Clip("rankUp");
        Button("CloseRankUp", rankUp.m_content.transform, rankUp.Close, "OK");
        ui.RankUpPage = rankUp;

        // The pause button lies outside the hidden content, so it stays visible while the pause
        // content is closed.
        PauseDialog pause = UI("PauseDialog", canvas).AddComponent<PauseDialog>();
        pause.m_content = UI("PauseContent", pause.transform, false);
        Label("PausedText", pause.m_content.transform, "PAUSED");
        Button("Unpause", pause.m_content.transform, pause.Unpause, "RESUME");
        pause.m_pauseButton = Button("Pause", pause.transform, pause.Pause, "II").gameObject;
        ui.PauseDialog = pause;
    }

    static void BuildSpinner(Transform canvas)
    {
        Spinner spinner = UI("SpinnerWheel", canvas).AddComponent<Spinner>();
        spinner.m_content = UI("SpinnerContent", spinner.transform, false);
        // Found by path, so BuildMainPage has to have run; the button opens the wheel through
        // spinner.Open.
        Button("Spinner", canvas.Find("MainPage/Content/SpinnerButtonHolder"), spinner.Open, "FREE SPIN");
        // Eight prizes from 10 to 2000 coins and eight multipliers, one for each of the eight
        // slots on a ring.
        spinner.m_prizes = new[] { 10, 20, 50, 100, 200, 500, 1000, 2000 }.Select(c => new Spinner.Prize { CoinPrize = c }).ToArray();
        spinner.m_multipliers = new[] { 1, 2, 1, 3, 1, 2, 1, 5 };
        // The top ring's after-state is SpinningBottom and the bottom ring's is Idle.
        spinner.m_topRing = Ring("TopRing", spinner.m_content.transform, SpinnerRing.Type.Top, Spinner.State.SpinningBottom);
        spinner.m_bottomRing = Ring("BottomRing", spinner.m_content.transform, SpinnerRing.Type.Bottom, Spinner.State.Idle);

        // The timer shows hours, minutes and seconds in separate labels inside its own content.
        SpinnerTimer timer = spinner.gameObject.AddComponent<SpinnerTimer>();
        timer.m_content = UI("SpinnerTimerContent", spinner.m_content.transform);
        Label("NextSpinIn", timer.m_content.transform, "NEXT FREE SPIN IN");
        timer.m_hours = Label("Hours", timer.m_content.transform);
        timer.m_minutes = Label("Minutes", timer.m_content.transform);
        timer.m_seconds = Label("Seconds", timer.m_content.transform);
        spinner.m_timer = timer;
        spinner.m_spinButton = Button("Spin", spinner.m_content.transform, spinner.Spin, "SPIN").gameObject;
        spinner.m_resultText = Label("SpinResult", spinner.m_content.transform);
        Button("CloseSpinner", spinner.m_content.transform, spinner.Close, "BACK");
    }

    static SpinnerRing Ring(string name, Transform parent, SpinnerRing.Type type, Spinner.State after)
    {
        // Rings are plain 3D objects, not UI, with a gravity-free rigidbody and angular drag 0.8;
        // their force ranges from 15 to 25, with an idle force of 2.
        GameObject go = Obj(name, parent);
        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.useGravity = false;
        rb.angularDrag = 0.8f;
        SpinnerRing ring = go.AddComponent<SpinnerRing>();
        ring.m_type = type;
        ring.m_afterState = after;
        ring.m_forceMinMax = new Vector2(15, 25);
        ring.m_idleForce = 2;
        // Eight slots, Slot1 to Slot8, each a TextMesh with a SpinnerSlot on the same object.
        ring.m_slots = Enumerable.Range(1, 8).Select(i => Obj("Slot" + i, go.transform).AddComponent<TextMesh>().gameObject.AddComponent<SpinnerSlot>()).ToArray();
        // The false picks the overload that takes the active flag, so both dim objects start
        // hidden.
        ring.m_dimFull = Obj("DimFull", go.transform, false);
        ring.m_dimHole = Obj("DimHole", go.transform, false);
        return ring;
    }
}
