using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// One builder a scene, registered with the engine; each makes the objects an editor scene would
    /// hold, in the order the scene's scripts rely on (Awake at creation, Start in creation order).
    /// </summary>
    public static class Scenes
    {
        static readonly string[] Layers = { "Unit", "ControlGround", "InteractionCollider", "Weapon", "HoloPhase", "HoloWall" };

        /// <summary>seed is the level seed of the generated scene; 0 picks one at random.</summary>
        public static void RegisterAll(int seed)
        {
            foreach (string layer in Layers)
            {
                LayerMask.AddLayer(layer);
            }
            // A phased holo wall lets units through, as its NavMeshObstacle, off while phased, implies.
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Unit"), LayerMask.NameToLayer("HoloPhase"));
            Register("menu", () => Menu<MainMenuController>());
            Register("settings", SettingsScene);
            Register("userTestingStartScreen", () => Menu<UserTestingStartController>());
            Register("userTestingIntermediateScreen", () => Menu<UserTestingIntermediateController>());
            Register("userTestingReplayScreen", () => Menu<UserTestingReplayController>());
            Register("conversionMap", ConversionMapScene);
            Register("generated", () => Generated(seed));
        }

        static void Register(string name, Action build)
        {
            Engine.RegisterScene(name, () =>
            {
                Console.WriteLine("Scene: " + name);
                Build.Clear();
                build();
                Build.ActivateAll();
            });
        }

        /// <summary>A canvas with one page, faded in and out by the menu's controller.</summary>
        static T Menu<T>() where T : MenuController
        {
            GameObject canvas = Build.Root("Canvas");
            canvas.AddComponent<Canvas>();
            GameObject page = Build.Child(canvas, "Page");
            T controller = canvas.AddComponent<T>();
            controller.fadeRate = 0.1f;
            controller.currentPage = page.AddComponent<CanvasGroup>();
            return controller;
        }

        static void SettingsScene()
        {
            SettingsController settings = Menu<SettingsController>();
            GameObject page = settings.currentPage.gameObject;
            settings.settingsAA = Build.Child<Dropdown>(page, "AntiAliasing");
            settings.settingsHDR = Build.Child<Toggle>(page, "HDR");
            settings.settingsQuickCast = Build.Child<Toggle>(page, "QuickCast");
            // Each control's onValueChanged calls its handler, as the editor scene wires them.
            settings.settingsAA.onValueChanged.AddListener(index => settings.AAModeChanged());
            settings.settingsHDR.onValueChanged.AddListener(on => settings.HDRChanged());
            settings.settingsQuickCast.onValueChanged.AddListener(on => settings.QuickCastChanged());
        }

        /// <summary>The 11x11x11 cubes of the conversion map, seen by their own camera.</summary>
        static void ConversionMapScene()
        {
            Build.Root("ConversionMap").AddComponent<ConversionMap>();

            GameObject cameraObject = Build.Root("CubeCamera");
            cameraObject.tag = "MainCamera";
            cameraObject.transform.position = new Vector3(0.85f, 0.85f, -2.5f);
            Camera camera = cameraObject.AddComponent<Camera>();

            GameObject cube = Build.Prefab("CubeBlock");
            Build.Renderer(cube, "CubeMaterial");
            Build.Box(cube, Vector3.zero, new Vector3(0.1f, 0.1f, 0.1f));
            cube.AddComponent<CubeBlock>();

            CubeVisuals visuals = Build.Root("CubeVisuals").AddComponent<CubeVisuals>();
            visuals.cubeBlockPrefab = cube;
            visuals.cubeCamera = camera;
        }

        /// <summary>
        /// The game: trackers, rules, learner, abilities, spawning, HUD and camera, then the map,
        /// whose Start generates the level, places cores and clutter and spawns the units.
        /// </summary>
        static void Generated(int seed)
        {
            Build.Root("EventTracker").AddComponent<EventTracker>();
            Build.Root("MetricTracker").AddComponent<MetricTracker>();

            GameObject game = Build.Root("GameController");
            GameController controller = game.AddComponent<GameController>();
            CoreCaptureLogic logic = game.AddComponent<CoreCaptureLogic>();
            logic.enemyCount = 3;
            logic.gameLength = 300;
            logic.coreCount = 3;
            logic.corePrefab = Prefabs.Core();
            controller.logic = logic;
            controller.endDelay = 3;
            GameObject pause = Build.Child(game, "PauseDisplay");
            pause.AddComponent<Canvas>();
            pause.AddComponent<CanvasGroup>();
            pause.AddComponent<PauseDisplayController>();
            pause.SetActive(false);
            controller.pauseDisplay = pause;

            Build.Root("BehaviorController").AddComponent<BehaviorController>();
            Build.Root("ConversionMap").AddComponent<ConversionMap>();
            Abilities();

            SpawnController spawn = Build.Root("SpawnController").AddComponent<SpawnController>();
            spawn.playerPrefab = Prefabs.Player();
            spawn.enemyPrefab = Prefabs.Enemy();
            spawn.respawnTime = 5;

            Minimap minimap = Hud.Create(logic.coreCount);

            GameObject cameraObject = Build.Root("Main Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<Camera>();
            CameraFollow follow = cameraObject.AddComponent<CameraFollow>();
            follow.offset = new Vector3(0, 20, -8);
            cameraObject.transform.position = follow.offset;
            cameraObject.transform.rotation = Quaternion.LookRotation(-follow.offset);

            minimap.map = Level(seed);
        }

        static void Abilities()
        {
            Build.Root("AbilityPool").AddComponent<AbilityPool>();

            AbilityDecoy decoy = Build.Root("Decoy").AddComponent<AbilityDecoy>();
            decoy.ability = AbilityList.Decoy;
            decoy.cooldown = 8;
            decoy.image = Build.Texture(8);
            decoy.decoyPrefab = Prefabs.Decoy();
            decoy.dropHeight = 4;
            decoy.dropVelocity = 10;

            AbilityEMP emp = Build.Root("EMP").AddComponent<AbilityEMP>();
            emp.ability = AbilityList.EMP;
            emp.cooldown = 12;
            emp.image = Build.Texture(8);
            emp.empPrefab = Prefabs.Emp();
            emp.stunDuration = 3;

            AbilityInvis invis = Build.Root("Invis").AddComponent<AbilityInvis>();
            invis.ability = AbilityList.Invis;
            invis.cooldown = 10;
            invis.image = Build.Texture(8);
        }

        /// <summary>The map and its generators on one object, the generators first so that the
        /// clutter generator's Start (its weights) runs before the map's.</summary>
        static Map Level(int seed)
        {
            GameObject g = Build.Root("Map");

            TopologyGenerator topology = g.AddComponent<TopologyGenerator>();
            topology.minRooms = 3;
            topology.maxRooms = 5;
            // At least 8: TopologyRoom.AddObjective draws a core's cell until it lies 2 cells from
            // both spawns, and a smaller room that holds a spawn may have no such cell.
            topology.minRoomSize = 8;
            topology.maxRoomSize = 10;
            topology.minHallWidth = 2;
            topology.maxHallWidth = 3;
            topology.minHallLength = 3;
            topology.maxHallLength = 6;
            topology.minHallDead = 0;
            topology.maxHallDead = 1;

            GenericRoomGenerator rooms = g.AddComponent<GenericRoomGenerator>();
            rooms.expansionPercentage = 0.15f;
            rooms.eliminationPercentage = 0.5f;

            CellGenerator cells = g.AddComponent<CellGenerator>();
            Prefabs.Cells(cells);

            ClutterGenerator clutter = g.AddComponent<ClutterGenerator>();
            clutter.coarseClutterScale = 0.25f;
            clutter.groundClutterProbability = 0.4f;
            clutter.wallClutterProbability = 0.5f;
            clutter.groundClutterPrefabs = new[] { Prefabs.Crate(), Prefabs.Turret(), Prefabs.HoloWall() };
            clutter.wallClutterPrefabs = new[] { Prefabs.WallLight() };

            Map map = g.AddComponent<Map>();
            map.cellSize = 2;
            map.seed = seed;
            map.topologyGen = topology;
            map.roomGen = rooms;
            map.cellGen = cells;
            map.clutterGen = clutter;
            map.groundObject = Prefabs.Ground();
            return map;
        }
    }
}
