/*
 * Builds the whole game scene in code and then describes it as text. Build creates the progress
 * object, the camera rig, the ball, the managers and the HUD, and makes blank template objects for
 * tiles, ground pieces, obstacles and items. It links all of these through the fields of
 * GameStats, GameEvents, TileGenerator and the level loader, and keeps a few of them in static
 * fields. Show reads those static fields together with GlobalValues.MainValues and writes the
 * ball, the result, the theme, the screen effects, the music and a grid of the road ahead into a
 * StringBuilder. Build must run before Show; until then Show writes nothing.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Welcome;

namespace Host
{
    /// <summary>
    /// Scene 1, the game: the rolling progress with the camera and the ball, the level's tiles and
    /// objects (blank placeholders carrying the components the code looks up), themes, filters,
    /// the HUD and the win and lose screen.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// Only Show and Road read these fields. Build assigns all six together, so a non-null
        /// level means the other five are set too, and Show checks only level.
        /// </summary>
        static TileGenerator level;
        static ThemeManager look;
        static FilterManager screenEffects;
        static UIController result;
        static AudioSource song;
        static GameEvents ballEvents;

        public static void Build()
        {
            // Content parents every template object under this transform.
            Transform prefabs = Prefabs.Holder();
            // Content reads themed[0] to themed[3], so the array needs at least four materials.
            Material[] themed = Themes.NewMaterials();

            // The progress rolls forward; the camera rig and the ball ride on it.
            GameObject progress = new GameObject("Progress");
            ProgressTracking tracking = progress.AddComponent<ProgressTracking>();
            // The rig sits 4 units above the progress object, and the camera sits at the rig's
            // origin, so the camera also rides 4 units up.
            GameObject rig = Child("CameraRig", progress.transform, new Vector3(0, 4, 0));
            Shake shake = rig.AddComponent<Shake>();
            // The shake's fall-off is 1 at time 0 and 0 at time 1.
            shake.fallOffSetting = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
            GameObject cameraObject = Child("Main Camera", rig.transform, Vector3.zero);
            cameraObject.tag = "MainCamera";
            Camera camera = cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<EnableCameraDepthInForward>();
            cameraObject.AddComponent<ScreenPostEffectBase>().shader = Shader.Find("Screen effect");

            // The ball sits half a unit up and two units ahead of the progress object, so it moves
            // forward with it.
            GameObject ball = Child("Ball", progress.transform, new Vector3(0, 0.5f, 2));
            tracking.ball = ball.transform;
            GameObject ballView = Child("BallRenderer", ball.transform, Vector3.zero);
            MeshRenderer ballRenderer = ballView.AddComponent<MeshRenderer>();
            // The shake components on the ball's renderer and its particles start disabled.
            ballView.AddComponent<ShakeObject>().enabled = false;
            GameObject particles = Child("BallParticles", ball.transform, Vector3.zero);
            particles.AddComponent<ShakeObject>().enabled = false;
            // At -0.49 the shadow is 0.01 above the bottom of the ball: with the ball's centre at
            // y 0.5, the shadow lands at y 0.01.
            GameObject shadow = Child("Shadow", ball.transform, new Vector3(0, -0.49f, 0));

            GameStats stats = new GameObject("GameManager").AddComponent<GameStats>();
            // Creation order is Start order: the loader builds the first tiles and the collision
            // grid before GameEvents.Start hands the grid on (MainValues.gameEvents).
            LevelDecompiler decompiler = new GameObject("LevelDecompiler").AddComponent<LevelDecompiler>();
            // GameEvents goes on the ball object itself, not on a manager object.
            GameEvents events = ball.AddComponent<GameEvents>();
            FilterManager filters = Filters(cameraObject);
            ThemeManager theme = Themes.Add(new GameObject("Theme"), camera, themed);
            TriggerEvents triggers = new GameObject("Triggers").AddComponent<TriggerEvents>();
            triggers.gameObject.AddComponent<EventTrigger>();
            triggers.themeManager = theme;
            UIController ui = Results();
            TileGenerator tiles = new GameObject("Level").AddComponent<TileGenerator>();
            AudioSource music = new GameObject("Music").AddComponent<AudioSource>();
            // Show later needs these objects without being handed them, so Build keeps them here.
            level = tiles;
            look = theme;
            screenEffects = filters;
            result = ui;
            song = music;
            ballEvents = events;

            RectTransform hud = Ui.Rect("HUD", null);
            Text percent = Ui.Label("Percent", hud, "0%");
            Text fps = Ui.Label("FPS", hud);
            Text warnings = Ui.Label("Warnings", hud);
            // The Restart and Quit buttons call the GameStats methods directly.
            Ui.Button("Restart", hud, stats.Restart);
            Ui.Button("Quit", hud, stats.Quit);
            GameObject flyWindow = Ui.Panel("FlyWindow", hud, false).gameObject;

            // The camera entry is the rig, not the camera object, so anything that moves it also
            // moves the camera child.
            stats.transforms = new Transforms { progress = progress.transform, camera = rig.transform, ball = ball.transform };
            stats.floats = new Floats();
            stats.curves = Curves();
            stats.fps = fps;
            stats.warnings = warnings;
            stats.warningFade = Ui.Fade(Color.red, Color.clear);
            stats.music = music;
            stats.shakeMain = shake;
            stats.progressTracking = tracking;
            stats.triggerEvent = triggers;
            stats.tileGen = tiles;
            stats.filterManager = filters;
            stats.gameEvents = events;
            stats.ct = ui;
            stats.ballRenderer = ballRenderer;
            stats.particleEffect = particles;
            stats.canvasUI = hud.gameObject;
            stats.portalStart = new GameObject("PortalStart").AddComponent<ParticleSystem>();
            stats.Ball = ball;
            // Game speed starts at 1.
            stats.gameSpeed = 1;

            events.ground = new GameEvents.GroundFunctionSettings { size = new Vector2(0.3f, 0.3f) };
            events.ball = BallCurves(new GameEvents.BallSettings());
            events.gameManager = stats;
            // Eight separate sources, Sound0 to Sound7, each on its own child of the ball, so
            // several sounds can play at once.
            events.sounds = new AudioSource[8];
            for (int i = 0; i < events.sounds.Length; i++)
                events.sounds[i] = Child("Sound" + i, ball.transform, Vector3.zero).AddComponent<AudioSource>();
            // The super-jump, fly and win-pop effects all start inactive.
            events.superjumpEffect = Child("SuperJumpEffect", ball.transform, Vector3.zero, false);
            events.flyEffect = Child("FlyEffect", ball.transform, Vector3.zero, false);
            events.themeManager = theme;
            events.tg = tiles;
            events.ct = ui;
            events.pt = tracking;
            events.percent = percent;
            events.mainCamera = cameraObject.transform;
            events.pop = Child("WinPop", ball.transform, Vector3.zero, false);
            events.shadow = shadow;
            events.fly_window = flyWindow;
            events.rend = ballRenderer;

            // The portal is made inactive before its components are added, so their Awake does not
            // run until something activates it. The level loader gets the reference below.
            GameObject portal = new GameObject("Portal");
            portal.SetActive(false);
            Portal(portal);
            portal.AddComponent<LockView>().view = cameraObject.transform;

            // Content must fill tiles.objs before Collisions runs, because Collisions writes into
            // those enemy sets.
            Content(tiles, prefabs, themed, stats, events);

            // With editor set to false, the loader runs in play mode.
            decompiler.editor = false;
            decompiler.tg = tiles;
            decompiler.te = triggers;
            decompiler.levelTracker = tracking;
            decompiler.gs = stats;
            decompiler.ge = events;
            decompiler.musicPlayer = music;
            decompiler.ui = ui;
            decompiler.portal = portal;
            decompiler.shadow = shadow;
            // Collisions reads the enemy sets through the loader's tg field, so tg must be
            // assigned first, as it is a few lines above.
            Collisions(decompiler);
            tiles.ld = decompiler;
        }

        /// <summary>
        /// Passing false to SetParent keeps the given local values rather than world ones. The
        /// position is then set locally, and the active flag is applied last.
        /// </summary>
        static GameObject Child(string name, Transform parent, Vector3 localPosition, bool active = true)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = localPosition;
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// Takes flat time and value pairs; a trailing odd value is dropped by the integer
        /// division. For example, Curve(0, 0, 0.5f, 1, 1, 0) gives the keys (0,0), (0.5,1) and
        /// (1,0): a rise to 1 at half time and back to 0.
        /// </summary>
        static AnimationCurve Curve(params float[] timeValue)
        {
            Keyframe[] keys = new Keyframe[timeValue.Length / 2];
            for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(timeValue[2 * i], timeValue[2 * i + 1]);
            return new AnimationCurve(keys);
        }

        // The shared curves (MainValues.curves): 4 leaning, 5 easing in, 6 road down, 8 moving
        // tiles, 9 a dropping tile.
        static AnimationCurve[] Curves()
        {
            // Each slot gets its own linear curve from (0,0) to (1,1), so changing one slot leaves
            // the others alone.
            AnimationCurve[] curves = new AnimationCurve[10];
            for (int i = 0; i < curves.Length; i++) curves[i] = Curve(0, 0, 1, 1);
            // Slot 9 rises to 0.1 at time 0.2, then falls to -12 at time 1.25, so the drop
            // outlasts one unit of time.
            curves[9] = Curve(0, 0, 0.2f, 0.1f, 1.25f, -12);
            return curves;
        }

        /// <summary>
        /// Fills the given settings object in place and returns that same object.
        /// </summary>
        static GameEvents.BallSettings BallCurves(GameEvents.BallSettings ball)
        {
            // Both jumps peak at 1 halfway through and end back at 0.
            ball.jumpMotion = Curve(0, 0, 0.5f, 1, 1, 0);
            ball.smalljumpMotion = Curve(0, 0, 0.5f, 1, 1, 0);
            // flyMotion climbs to 1.5 by time 0.1, holds there until 0.9, then comes down to 0;
            // flyMotion2 does the same with a height of 1.
            ball.flyMotion = Curve(0, 0, 0.1f, 1.5f, 0.9f, 1.5f, 1, 0);
            ball.flyMotion2 = Curve(0, 0, 0.1f, 1, 0.9f, 1, 1, 0);
            // This curve is the reverse shape: it starts at 1, drops to 0 from 0.1 to 0.9, and
            // returns to 1. The next curve dips from 1 to 0 at half time and back to 1.
            ball.yinxingMotion = Curve(0, 1, 0.1f, 0, 0.9f, 0, 1, 1);
            ball.qingxieMotion = Curve(0, 1, 0.5f, 0, 1, 1);
            return ball;
        }

        // The camera's screen effects, one ScreenMaterial each for the filter types 0 to 6, named as
        // the editor's filter windows name them.
        static FilterManager Filters(GameObject camera)
        {
            // There is one effect per name, and Show looks up Strengths by the same index, so
            // there can be no more names than Strengths has rows.
            string[] names = EditorScene.Effects;
            FilterManager filters = new GameObject("Filters").AddComponent<FilterManager>();
            filters.effects = new ScreenMaterial[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                ScreenMaterial effect = camera.AddComponent<ScreenMaterial>();
                // The material carries only a name. Show prints this name for each enabled effect
                // and reads its float values.
                effect.screenMat = new Material((Shader)null) { name = names[i] };
                // Every effect starts disabled; Show lists only the enabled ones.
                effect.enabled = false;
                filters.effects[i] = effect;
            }
            return filters;
        }

        static UIController Results()
        {
            RectTransform panel = Ui.Panel("Result", null);
            UIController ui = panel.gameObject.AddComponent<UIController>();
            ui.anim = panel.gameObject.AddComponent<Animator>();
            // Three boxes is the maximum.
            ui.boxMax = 3;
            ui.levelName = Ui.Label("LevelName", panel, "Level");
            ui.levelAuthor = Ui.Label("LevelAuthor", panel);
            ui.finalPercentage = Ui.Label("FinalPercent", panel, "0%");
            ui.finalProgress = Ui.Slider("FinalProgress", panel, 0, 1, null);
            ui.gemsAmount = Ui.Label("GemsTaken", panel, "0");
            ui.maxGems = Ui.Label("GemsMax", panel, "0");
            ui.boxesAmount = Ui.Label("BoxesTaken", panel, "0");
            ui.maxBoxes = Ui.Label("BoxesMax", panel, "0");
            ui.gemsIndicators = Ui.Icon("GemsIcon", panel, false).gameObject;
            ui.boxesIndicators = Ui.Icon("BoxesIcon", panel, false).gameObject;
            ui.crownIndicators = new GameObject[3];
            // The three crown slot icons are named CrownSlots1 to CrownSlots3.
            for (int i = 0; i < 3; i++) ui.crownIndicators[i] = Ui.Icon("CrownSlots" + (i + 1), panel, false).gameObject;
            // crown1 and crown2 are one-element arrays, while crown3 is a single object, to match
            // the field types.
            ui.crown1 = new[] { Ui.Icon("CrownTaken1", panel, false).gameObject };
            ui.crown2 = new[] { Ui.Icon("CrownTaken2", panel, false).gameObject };
            ui.crown3 = Ui.Icon("CrownTaken3", panel, false).gameObject;
            return ui;
        }

        static void Portal(GameObject portal)
        {
            PortalAnimation animation = portal.AddComponent<PortalAnimation>();
            // These are the portal's motion values; both of its curves are linear from 0 to 1.
            animation.magntude = 0.2f;
            animation.speed = 2;
            animation.ringDistance = 0.3f;
            animation.distanceLevel = 1;
            animation.animationSpeedCurve = Curve(0, 0, 1, 1);
            animation.distanceCurve = Curve(0, 0, 1, 1);
            // Three rings, Ring0 to Ring2, each holding a single Unit child.
            animation.Rings = new PortalAnimation.TransformArray[3];
            for (int j = 0; j < animation.Rings.Length; j++)
            {
                Transform ring = Child("Ring" + j, portal.transform, Vector3.zero).transform;
                animation.Rings[j] = new PortalAnimation.TransformArray { Units = new[] { Child("Unit", ring, Vector3.zero).transform } };
            }
        }

        // A blank placeholder: an object with a renderer of the given material.
        static GameObject Model(string name, Transform parent, Material material, bool active = true)
        {
            GameObject go = Child(name, parent, Vector3.zero, active);
            // Setting sharedMaterial, rather than material, keeps the material's own name, which
            // Road compares against the theme's names.
            go.AddComponent<MeshRenderer>().sharedMaterial = material;
            return go;
        }

        /// <summary>
        /// All 17 slots hold the same object, so every variant of a tile set looks the same.
        /// </summary>
        static GameObject[] Variants(GameObject tile)
        {
            GameObject[] variants = new GameObject[17];
            for (int i = 0; i < variants.Length; i++) variants[i] = tile;
            return variants;
        }

        static ObjDefinitions Definitions(GameObject go)
        {
            ObjDefinitions definitions = go.AddComponent<ObjDefinitions>();
            // Enemy definitions start with no shadow renderers and a delete position of -10.
            definitions.enemySe = new EnemyObjDefinitions { shadow = new MeshRenderer[0], deletePos = -10 };
            definitions.tileSe = new TileObjDefinitions();
            return definitions;
        }

        static void Content(TileGenerator tiles, Transform prefabs, Material[] themed, GameStats stats, GameEvents events)
        {
            Material ground = themed[0], obstacle = themed[2], pickup = themed[3];
            tiles.Ge = events;
            tiles.gameStats = stats;
            // Rows keep spawning as far ahead as the first 40 that SetValues spawns reach.
            tiles.spawnOffset = 39;
            // Slot 0 is the theme's ground material; the other three are named, shader-less
            // materials.
            tiles.materials = new[] { ground, new Material((Shader)null) { name = "Fragile" }, new Material((Shader)null) { name = "Mover" }, new Material((Shader)null) { name = "AutoMover" } };
            // FragileTile gets this same material object, so the tile and the generator share one
            // instance.
            tiles.activeMaterial = new Material((Shader)null) { name = "FragileActive" };
            tiles.reference = Child("Pivot", prefabs, Vector3.zero);
            GameObject end = Model("End", prefabs, ground);
            PlaySound endSound = end.AddComponent<PlaySound>();
            endSound.sound = end.AddComponent<AudioSource>();
            // The end object's sound has a play distance of 6.
            endSound.playDistance = 6;
            tiles.ends = new[] { end };

            GameObject plain = Model("Tile", prefabs, ground);
            GameObject pad = Model("JumpPadTile", prefabs, ground);
            JumpPad jumpPad = pad.AddComponent<JumpPad>();
            // Part1 starts active and Part2 inactive; the pad itself stays disabled until used.
            Parts(jumpPad.gameObject, out jumpPad.part1, out jumpPad.part2);
            jumpPad.jumpAnimation = Curve(0, 0, 0.2f, 0.3f, 1, 0);
            jumpPad.enabled = false;
            GameObject fragile = Model("FragileTile", prefabs, ground);
            FragileTile fragileTile = fragile.AddComponent<FragileTile>();
            fragileTile.activeMaterial = tiles.activeMaterial;
            fragileTile.sound = fragile.AddComponent<AudioSource>();
            fragileTile.render = fragile.GetComponent<MeshRenderer>();
            fragileTile.Gs = stats;
            GameObject stone = Model("StoneTile", prefabs, themed[1]);
            stone.AddComponent<AnimationGround>().controller = stone.AddComponent<Animator>();
            // The four tile sets have IDs 1 to 4: plain, jump pad, fragile and stone.
            tiles.tiles = new[]
            {
                new TileSet { ID = 1, tile = Variants(plain) },
                new TileSet { ID = 2, tile = Variants(pad) },
                new TileSet { ID = 3, tile = Variants(fragile) },
                new TileSet { ID = 4, tile = Variants(stone) },
            };

            GameObject[] groundObjs = new GameObject[33];
            GameObject roadUp = Model("RoadUp", prefabs, ground);
            roadUp.AddComponent<RoadUp>().anim = Child("Road", roadUp.transform, Vector3.zero).transform;
            GameObject roadDown = Model("RoadDown", prefabs, ground);
            roadDown.AddComponent<RoadDown>().anim = Child("Road", roadDown.transform, Vector3.zero).transform;
            // Slots 0 to 2 are road up, extend tile and road down. Slots 15 and 20 are filled
            // further down, and any slot left over stays null.
            groundObjs[0] = roadUp;
            groundObjs[1] = Extend(prefabs, ground);
            groundObjs[2] = roadDown;
            GameObject animated = Model("AnimatedGround", prefabs, ground);
            AnimationGround animation = animated.AddComponent<AnimationGround>();
            animation.controller = animated.AddComponent<Animator>();
            animation.animationName = "Take 001";
            animation.anim = Child("Top", animated.transform, Vector3.zero).transform;
            int index = 3;
            foreach (int id in Catalog.AnimatedGrounds())
            {
                // Animated ground fills slots from 3 upward, skipping 15 and 20. For example, 13
                // ids fill slots 3 to 14 and then 16. With 33 slots, at most 28 ids fit.
                if (index == 15 || index == 20) index++;
                groundObjs[index++] = animated;
            }
            GameObject small = Model("SmallJump", prefabs, ground);
            SmallJump smallJump = small.AddComponent<SmallJump>();
            Parts(small, out smallJump.part1, out smallJump.part2);
            smallJump.jumpAnimation = Curve(0, 0, 0.5f, 1, 1, 0);
            smallJump.enabled = false;
            // Slots 15 and 20, which the loop above skips, get the small jump and the random
            // ground.
            groundObjs[15] = small;
            groundObjs[20] = RandomGround(prefabs, ground);
            tiles.groundObjs = groundObjs;

            tiles.main = Objects(prefabs, obstacle);
            tiles.objs = Enemies(prefabs, obstacle, pickup);
        }

        static void Parts(GameObject go, out GameObject part1, out GameObject part2)
        {
            part1 = Child("Part1", go.transform, Vector3.zero);
            // Part1 starts active and Part2 inactive.
            part2 = Child("Part2", go.transform, Vector3.zero, false);
        }

        static GameObject Extend(Transform prefabs, Material ground)
        {
            GameObject extend = Model("ExtendTile", prefabs, ground);
            ExtendTile extendTile = extend.AddComponent<ExtendTile>();
            // The reference piece and the empty object sit under the template holder, not under
            // the extend tile.
            extendTile.reference = ExtendPiece("ExtendPiece", prefabs, ground);
            extendTile.emptyReference = Child("Empty", prefabs, Vector3.zero);
            extendTile.initialTiles = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                ExtendTileObject baseTile = ExtendPiece("Base" + i, extend.transform, ground);
                // The three base pieces sit at local x -1, 0 and 1, which is i minus 1.
                baseTile.transform.localPosition = new Vector3(i - 1, 0, 0);
                extendTile.initialTiles[i] = baseTile.gameObject;
            }
            return extend;
        }

        // A flickering piece of an extend tile, still until ExtendTile activates it.
        static ExtendTileObject ExtendPiece(string name, Transform parent, Material ground)
        {
            GameObject piece = Model(name, parent, ground);
            ExtendTileObject o = piece.AddComponent<ExtendTileObject>();
            o.txI = Child("In", piece.transform, Vector3.zero);
            o.txO = Child("Out", piece.transform, Vector3.zero);
            o.tile = piece;
            // The piece also carries In and Out children.
            o.enabled = false;
            return o;
        }

        // The five paths of the random ground, each a blank piece on every cell it covers
        // ("lane offset,row offset"), the cells its collision (MainValues.randers) makes safe.
        static readonly string[] PathCells =
        {
            "0,0 -2,0 2,0 1,1 -1,1 1,2 -1,2 1,3 -1,3 0,4 2,4 -2,4",
            "-1,0 1,0 -1,1 1,1 0,2 -1,2 -2,2 1,2 2,2 0,3 -2,3 2,3 0,4",
            "-2,0 2,0 -1,1 1,1 -2,2 2,2 -1,3 1,3 0,4",
            "0,0 0,1 -1,1 1,1 0,2 -1,2 1,2 -2,2 2,2 -2,3 0,3 2,3 2,4 -2,4",
            "-2,0 2,0 -1,1 1,1 -2,1 2,1 0,2 -1,2 1,2 0,3 0,4",
        };

        /// <summary>
        /// Each path is an inactive child with its own Animator and one placeholder piece per cell
        /// in PathCells. A cell "lane,row" is placed at local x = lane and z = row, so "-2,0" lands
        /// at (-2, 0, 0).
        /// </summary>
        static GameObject RandomGround(Transform prefabs, Material ground)
        {
            GameObject random = Child("RandomGround", prefabs, Vector3.zero);
            random.AddComponent<Animation>();
            RandomDikuai dikuai = random.AddComponent<RandomDikuai>();
            GameObject[] paths = new GameObject[5];
            Animator[] controllers = new Animator[5];
            for (int i = 0; i < 5; i++)
            {
                paths[i] = Child("Path" + (i + 1), random.transform, Vector3.zero, false);
                controllers[i] = paths[i].AddComponent<Animator>();
                // int.Parse throws on a cell that is not two integers, so each entry must keep the
                // exact "x,z" form separated by single spaces.
                foreach (string cell in PathCells[i].Split(' '))
                {
                    string[] at = cell.Split(',');
                    Model("Piece", paths[i].transform, ground).transform.localPosition = new Vector3(int.Parse(at[0]), 0, int.Parse(at[1]));
                }
            }
            // The five paths and their animators go to the numbered fields in the same order as
            // PathCells.
            dikuai.dikuai1 = paths[0];
            dikuai.dikuai2 = paths[1];
            dikuai.dikuai3 = paths[2];
            dikuai.dikuai4 = paths[3];
            dikuai.dikuai5 = paths[4];
            dikuai.controller1 = controllers[0];
            dikuai.controller2 = controllers[1];
            dikuai.controller3 = controllers[2];
            dikuai.controller4 = controllers[3];
            dikuai.controller5 = controllers[4];
            return random;
        }

        // TileGenerator.main: 0 mover arrow, 1 turret, 2 button, 3 laser block, 4 door, 5 TV gate,
        // 6 button of the other look.
        static GameObject[] Objects(Transform prefabs, Material material)
        {
            GameObject arrow = Model("MoverArrow", prefabs, material);
            MoverVisual visual = arrow.AddComponent<MoverVisual>();
            visual.part1 = Model("Off", arrow.transform, material);
            visual.part2 = Model("On", arrow.transform, material, false);
            visual.sound = arrow.AddComponent<AudioSource>();

            GameObject turret = Model("Turret", prefabs, material);
            Turret t = turret.AddComponent<Turret>();
            t.laser = Child("Laser", turret.transform, Vector3.zero, false).transform;
            t.turretHead = Child("Head", turret.transform, Vector3.zero).transform;
            // The Turn component animates the turret head, not the whole turret.
            turret.AddComponent<Turn>().anim = t.turretHead;
            t.sound = turret.AddComponent<AudioSource>();
            DynamicMove turretMove = turret.AddComponent<DynamicMove>();
            turretMove.turret = t;
            // DynamicMove stores the DynamicType value cast to a byte.
            turretMove.type = (byte)DynamicType.Turret;

            GameObject laser = Model("LaserBlock", prefabs, material);
            LaserBlock block = laser.AddComponent<LaserBlock>();
            // LaserA to LaserC start active; LaserD to LaserF and the left, right and front lasers
            // start inactive.
            block.laserA = Child("LaserA", laser.transform, Vector3.zero);
            block.laserB = Child("LaserB", laser.transform, Vector3.zero);
            block.laserC = Child("LaserC", laser.transform, Vector3.zero);
            block.laserD = Child("LaserD", laser.transform, Vector3.zero, false);
            block.laserE = Child("LaserE", laser.transform, Vector3.zero, false);
            block.laserF = Child("LaserF", laser.transform, Vector3.zero, false);
            block.laserLeft = Child("LaserLeft", laser.transform, Vector3.zero, false);
            block.laserRight = Child("LaserRight", laser.transform, Vector3.zero, false);
            block.laserFront = Child("LaserFront", laser.transform, Vector3.zero, false);
            DynamicMove laserMove = laser.AddComponent<DynamicMove>();
            laserMove.laser = block;
            laserMove.type = (byte)DynamicType.LaserBlock;

            GameObject door = Model("Door", prefabs, material);
            // The door's laser indicator and the TV model both start inactive.
            door.AddComponent<DoorGate>().LaserIndicator = Child("DoorLaser", door.transform, Vector3.zero, false);
            GameObject tv = Model("TvGate", prefabs, material);
            tv.AddComponent<TvGate>().TvModel = Model("Tv", tv.transform, material, false);

            // Button is called twice, so slots 2 and 6 are two separate objects.
            return new[] { arrow, turret, Button(prefabs, material), laser, door, tv, Button(prefabs, material) };
        }

        static GameObject Button(Transform prefabs, Material material)
        {
            GameObject button = Model("ButtonPlate", prefabs, material);
            ButtonPlate plate = button.AddComponent<ButtonPlate>();
            plate.triggerA = Child("A", button.transform, Vector3.zero);
            plate.triggerB = Child("B", button.transform, Vector3.zero);
            plate.triggeredA = Child("PressedA", button.transform, Vector3.zero, false);
            plate.triggeredB = Child("PressedB", button.transform, Vector3.zero, false);
            plate.sound = button.AddComponent<AudioSource>();
            return button;
        }

        // TileGenerator.objs, indexed by id - 1: each catalog enemy and item with its collision and
        // placeholder; the Block obstacle shows the style the design option picks.
        static EnemySet[] Enemies(Transform prefabs, Material obstacle, Material pickup)
        {
            // All 263 sets exist and carry their IDs 1 to 263. A set keeps a null instance if no
            // catalog entry fills it, as with ground entries or ids that are not listed.
            EnemySet[] objs = new EnemySet[263];
            for (int i = 0; i < objs.Length; i++) objs[i] = new EnemySet { ID = i + 1, mod = new Modifiers() };
            foreach (Catalog.Entry e in Catalog.Entries)
            {
                // Ground entries and ids above 263 are skipped.
                if (e.Block == Catalog.Block.Ground || e.Id > objs.Length) continue;
                // An item is drawn by its visual alone, which PickUpActivator hides when taken.
                GameObject instance = e.Block == Catalog.Block.Item ? Child(e.Name, prefabs, Vector3.zero) : Model(e.Name, prefabs, obstacle);
                Definitions(instance);
                // Besides every item, id 263 also gets the pick-up parts, even though it is drawn
                // with the obstacle model.
                if (e.Block == Catalog.Block.Item || e.Id == 263)
                {
                    PickUpActivator activator = instance.AddComponent<PickUpActivator>();
                    activator.rend = Model("Visual", instance.transform, pickup);
                    activator.part = Child("Burst", instance.transform, Vector3.zero).AddComponent<ParticleSystem>();
                    Daoju daoju = instance.AddComponent<Daoju>();
                    daoju.rend = activator.rend.GetComponent<MeshRenderer>();
                    daoju.partenabled = Child("Glow", instance.transform, Vector3.zero);
                    // The visual is given a Rotate component with a rotation speed of 1.
                    activator.rend.AddComponent<Rotate>().rotationSpeed = 1;
                }
                if (e.Code == 21)
                {
                    instance.AddComponent<yinxing>();
                }
                if (e.Code == 22)
                {
                    JumpPad pad = instance.AddComponent<JumpPad>();
                    Parts(instance, out pad.part1, out pad.part2);
                    pad.jumpAnimation = Curve(0, 0, 0.2f, 0.3f, 1, 0);
                    pad.enabled = false;
                }
                // Ids 246 and 247 both get an Animation with its own Animator.
                if (e.Id == 246 || e.Id == 247)
                {
                    Animation animation = instance.AddComponent<Animation>();
                    animation.controller = instance.AddComponent<Animator>();
                }
                if (e.Id == 246)
                {
                    // The gemstone's three looks.
                    RandomPickUpActivator looks = instance.AddComponent<RandomPickUpActivator>();
                    looks.rend1 = Model("Look1", instance.transform, pickup).GetComponent<MeshRenderer>();
                    looks.rend2 = Model("Look2", instance.transform, pickup).GetComponent<MeshRenderer>();
                    looks.rend3 = Model("Look3", instance.transform, pickup).GetComponent<MeshRenderer>();
                    looks.part1 = looks.rend1.gameObject.AddComponent<ParticleSystem>();
                    looks.part2 = looks.rend2.gameObject.AddComponent<ParticleSystem>();
                    looks.part3 = looks.rend3.gameObject.AddComponent<ParticleSystem>();
                }
                if (e.Id == 1)
                {
                    // Id 1 shows Plain by default; the Spiky style (type 1) and Round style (type
                    // 2) start inactive.
                    EnemyDesign design = instance.AddComponent<EnemyDesign>();
                    design.type = 1;
                    design.defaultStyle = new[] { Child("Plain", instance.transform, Vector3.zero) };
                    design.styles = new[]
                    {
                        new EnemyDesign.EnemyStyleSetting { type = 1, style = new[] { Child("Spiky", instance.transform, Vector3.zero, false) } },
                        new EnemyDesign.EnemyStyleSetting { type = 2, style = new[] { Child("Round", instance.transform, Vector3.zero, false) } },
                    };
                }
                // If two catalog entries share an id, the later one's instance replaces the
                // earlier one's.
                objs[e.Id - 1].instance = instance;
            }
            return objs;
        }

        /// <summary>
        /// Splits the catalog's collision entries into ground entries and other entries. Each
        /// non-ground entry is tied to its enemy set.
        /// </summary>
        static void Collisions(LevelDecompiler decompiler)
        {
            List<LevelDecompiler.CollisionSetup> blocks = new List<LevelDecompiler.CollisionSetup>();
            List<LevelDecompiler.CollisionSetup> grounded = new List<LevelDecompiler.CollisionSetup>();
            foreach (Catalog.Entry e in Catalog.Entries)
            {
                // Entries with code 0 get no collision at all.
                if (e.Code == 0) continue;
                LevelDecompiler.CollisionSetup setup = new LevelDecompiler.CollisionSetup { ID = e.Id, ground = e.Block == Catalog.Block.Ground };
                setup.block = new LevelDecompiler.CollisionBlock[e.Cells.Length];
                for (int i = 0; i < e.Cells.Length; i++)
                    setup.block[i] = new LevelDecompiler.CollisionBlock { x = e.Cells[i][0], z = e.Cells[i][1], yLayer = e.Cells[i][2], collisionType = (byte)e.Code };
                if (setup.ground)
                {
                    grounded.Add(setup);
                }
                else
                {
                    blocks.Add(setup);
                    // The collision ID is the 1-based position in collisionBlock: the first
                    // non-ground entry gets 1 and sits at index 0. This assumes every such id fits
                    // within the 263 enemy sets.
                    decompiler.tg.objs[e.Id - 1].collisionID = blocks.Count;
                }
            }
            decompiler.ids = Catalog.Grounds();
            decompiler.collisionBlock = blocks.ToArray();
            decompiler.groundedCollisionBlock = grounded.ToArray();
        }

        // The material values each screen effect type shows as its strength (twist has none).
        static readonly string[][] Strengths =
        {
            new[] { "_Intensity" }, new[] { "_OffsetX", "_OffsetY" }, new[] { "_Intensity" }, new[] { "_Intensity" },
            new[] { "_Intensity" }, new[] { "_Shift" }, new string[0],
        };

        /// <summary>
        /// The game as the player sees it: the ball and the camera, the result once its clip plays,
        /// the theme and styles, the screen effects, the music and the road ahead.
        /// </summary>
        public static void Show(StringBuilder screen)
        {
            // Nothing is written until both the ball exists and Build has run.
            Transform ball = GlobalValues.MainValues.ball;
            if (ball == null || level == null) return;
            Vector3 p = ball.position;
            MeshRenderer body = ballEvents.rend;
            // The size shown is the renderer's local scale, not the ball's.
            Vector3 size = body.transform.localScale;
            // eulerAngles.z runs from 0 to 360; values above 180 are shown as negative, so 350
            // prints as -10.
            float tilt = Camera.main.transform.rotation.eulerAngles.z;
            screen.AppendLine(EditorScene.Format("ball: ({0:0.00}, {1:0.00}, {2:0.00}), size ({3:0.##}, {4:0.##}, {5:0.##}), {6}, shadow {7}; camera tilt {8:0.#}",
                p.x, p.y, p.z, size.x, size.y, size.z, body.enabled && body.gameObject.activeInHierarchy ? "drawn" : "not drawn",
                ballEvents.shadow.activeInHierarchy ? "on" : "off", tilt > 180 ? tilt - 360 : tilt));
            // A result line appears only while the win or lose state is playing.
            if (result.anim.stateName == "UI_Win" || result.anim.stateName == "UI_Lose")
                screen.AppendLine("result: " + (result.anim.stateName == "UI_Win" ? "win" : "lose"));
            List<string> styles = new List<string>();
            // Each level style is printed as index:value, for example "0:2".
            for (int i = 0; i < GlobalValues.MainValues.levelStyle.Length; i++) styles.Add(i + ":" + GlobalValues.MainValues.levelStyle[i]);
            screen.AppendLine("theme: " + Themes.Current(look) + " [" + string.Join(" ", styles) + "]");
            List<string> effects = new List<string>();
            for (int type = 0; type < screenEffects.effects.Length; type++)
            {
                ScreenMaterial effect = screenEffects.effects[type];
                // Disabled effects are left out; an enabled one shows its material name and its
                // strengths, each to three decimals.
                if (!effect.enabled) continue;
                List<string> values = new List<string> { effect.screenMat.name };
                foreach (string value in Strengths[type]) values.Add(EditorScene.Format("{0:0.###}", effect.screenMat.GetFloat(value)));
                effects.Add(string.Join(" ", values));
            }
            screen.AppendLine("screen effects: " + (effects.Count > 0 ? string.Join(", ", effects) : "none"));
            screen.AppendLine(song.clip == null ? "music: none" : EditorScene.Format("music: {0}, time {1:0.00} s", song.isPlaying ? "playing" : "stopped", song.time));
            // The road starts at the ball's rounded z: a ball at z 12.6 starts at row 13.
            Road(screen, Mathf.RoundToInt(p.z));
        }

        // The rows from the ball's to ten ahead, far to near, as drawn now: each lane's drawn
        // pieces under their object's name (a piece of a material other than the theme's adds it).
        static void Road(StringBuilder screen, int from)
        {
            // A 5-lane by 11-row grid. A cell stays null where no drawn piece lands, and that
            // prints as "-".
            List<string>[,] cells = new List<string>[5, 11];
            foreach (MeshRenderer r in level.GetComponentsInChildren<MeshRenderer>())
            {
                Vector3 at = r.transform.position;
                // Lane is the rounded x plus 2, so x -2 to 2 becomes lanes 0 to 4. Row is the
                // distance ahead of from.
                int lane = Mathf.RoundToInt(at.x) + 2, row = Mathf.RoundToInt(at.z) - from;
                // Disabled renderers, cells outside the grid, and pieces below y -1 are skipped.
                if (!r.enabled || lane < 0 || lane > 4 || row < 0 || row > 10 || at.y < -1) continue;
                Transform owner = r.transform;
                while (!owner.name.EndsWith("(Clone)") && owner.parent != level.transform) owner = owner.parent;
                string name = owner.name.Replace("(Clone)", "");
                string material = r.sharedMaterial != null ? r.sharedMaterial.name : "";
                // A material name is added only when it is not one of the theme's material names.
                if (material.Length > 0 && System.Array.IndexOf(Themes.MaterialNames, material) < 0) name += "(" + material + ")";
                if (cells[lane, row] == null) cells[lane, row] = new List<string>();
                // Several pieces of one object in the same cell are listed once; different objects
                // are joined with "+".
                if (!cells[lane, row].Contains(name)) cells[lane, row].Add(name);
            }
            screen.AppendLine("road: lanes 0 to 4, - for no ground");
            // Prints the farthest row first, so row from+10 is at the top and the ball's row is at
            // the bottom.
            for (int row = 10; row >= 0; row--)
            {
                string[] lanes = new string[5];
                for (int lane = 0; lane < 5; lane++) lanes[lane] = cells[lane, row] == null ? "-" : string.Join("+", cells[lane, row]);
                screen.AppendLine("row " + (from + row) + ": " + string.Join(" ", lanes));
            }
        }
    }
}
