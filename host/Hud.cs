/*
 * Builds the HUD canvas as one inactive scene root, with a child object for each display. It fills
 * in each display's inspector fields and the arrays of images and texts it drives. It returns the
 * Minimap so the caller can hand it a map later. Every child is parented through Build.Child
 * before its components are added, so the whole tree wakes together when the scene roots are
 * activated. Positions are computed from Screen.width and Screen.height as they are when Create
 * runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The game's HUD canvas: MainUI over its displays (abilities, damage, health, messages, weapons,
    /// minimap, controls overlay, tooltip), the cores' states, the timer, the frame rate and the
    /// animated cursor.
    /// </summary>
    static class Hud
    {
        /// <summary>
        /// coreCount sets how many core images CoreUI gets: 0 gives an empty array and no core
        /// children, and a negative count throws when the array is made.
        /// </summary>
        public static Minimap Create(int coreCount)
        {
            // Built inactive and listed among the scene roots, so no MainUI or display Awake runs
            // until the scene is activated.
            GameObject hud = Build.Root("HUD");
            hud.AddComponent<Canvas>();
            MainUI ui = hud.AddComponent<MainUI>();
            ui.controlsOverlay = Build.Child<Image>(hud, "ControlsOverlay");
            ui.controlsOverlayFadeTime = 0.5f;
            // MainUI holds the overlay and the tooltip directly; the displays built next are only
            // children of the canvas.
            ui.tooltip = TooltipDisplay(hud);

            Abilities(hud);
            Damage(hud);
            Health(hud);
            Messages(hud);
            Weapons(hud);
            Minimap minimap = MinimapDisplay(hud);
            Cores(hud, coreCount);

            // Screen.width / 2 is integer division, so an odd width rounds down (1921 gives 960);
            // the timer sits 30 pixels below the top edge.
            GameObject timer = Build.Child(hud, "Timer", new Vector3(Screen.width / 2, Screen.height - 30, 0));
            timer.AddComponent<Text>();
            TimerDisplay timerDisplay = timer.AddComponent<TimerDisplay>();
            timerDisplay.flashTime = 30;
            timerDisplay.flashRate = 0.5f;

            // 60 pixels in from the left edge and 20 down from the top.
            GameObject fps = Build.Child(hud, "FPS", new Vector3(60, Screen.height - 20, 0));
            fps.AddComponent<Text>();
            fps.AddComponent<FPSDisplay>();

            AnimatedCursor cursor = Build.Child<AnimatedCursor>(hud, "Cursor");
            // Four blank 32-pixel textures stand in for the cursor's frames.
            cursor.cursorImages = Build.Textures(4, 32);
            return minimap;
        }

        static Tooltip TooltipDisplay(GameObject hud)
        {
            GameObject g = Build.Child(hud, "Tooltip");
            // Adding the RectTransform first turns the child's Transform into one before the Image
            // and Tooltip are added.
            g.AddComponent<RectTransform>();
            g.AddComponent<Image>();
            Tooltip tooltip = g.AddComponent<Tooltip>();
            tooltip.tooltipOffset = 20;
            tooltip.tooltipFadeTime = 0.2f;
            return tooltip;
        }

        static void Abilities(GameObject hud)
        {
            // Centred horizontally, 60 pixels up from the bottom edge.
            GameObject g = Build.Child(hud, "AbilityDisplay", new Vector3(Screen.width / 2, 60, 0));
            AbilityDisplay display = g.AddComponent<AbilityDisplay>();
            // Every array has three entries named with the same index (Ability0, Cooldown0,
            // CooldownText0), so index i of each belongs to one ability; the Player prefab also
            // gives its unit three abilities.
            display.abilityImages = Build.Children<RawImage>(g, "Ability", 3);
            display.cooldownImages = Build.Children<Image>(g, "Cooldown", 3);
            display.cooldownTexts = Build.Children<Text>(g, "CooldownText", 3);
            display.availableColor = Color.white;
            display.unavailableColor = new Color(0.4f, 0.4f, 0.4f);
            display.displayCooldowns = true;
        }

        static void Damage(GameObject hud)
        {
            GameObject g = Build.Child(hud, "DamageDisplay");
            // A red overlay at 30 percent opacity.
            g.AddComponent<Image>().color = new Color(1f, 0f, 0f, 0.3f);
            DamageDisplay display = g.AddComponent<DamageDisplay>();
            display.fadeTime = 0.2f;
            display.lingerTime = 0.5f;
        }

        static void Health(GameObject hud)
        {
            GameObject g = Build.Child(hud, "HealthDisplay", new Vector3(160, 60, 0));
            HealthDisplay display = g.AddComponent<HealthDisplay>();
            // Both bar arrays take their length from HealthDisplay.numOfBars, so they always match
            // the count the display itself declares.
            display.shieldBars = Build.Children<Image>(g, "Shield", HealthDisplay.numOfBars);
            display.healthBars = Build.Children<Image>(g, "Health", HealthDisplay.numOfBars);
        }

        static void Messages(GameObject hud)
        {
            GameObject g = Build.Child(hud, "MessageDisplay", new Vector3(Screen.width / 2, Screen.height - 120, 0));
            MessageDisplay display = g.AddComponent<MessageDisplay>();
            display.textBox = Build.Child<Text>(g, "Message");
            display.messageTime = 3;
            display.messageFadeTime = 0.5f;
        }

        static void Weapons(GameObject hud)
        {
            // 360 pixels in from the right edge and 60 up.
            GameObject g = Build.Child(hud, "WeaponDisplay", new Vector3(Screen.width - 360, 60, 0));
            WeaponDisplay display = g.AddComponent<WeaponDisplay>();
            // Three weapon slots, each with an ammo text at the same index; the Player prefab has
            // two weapons and a secondary, three in all.
            display.weaponImages = Build.Children<RawImage>(g, "Weapon", 3);
            display.weaponAmmos = Build.Children<Text>(g, "Ammo", 3);
            display.selector = Selector(g, "Selector");
            display.selectorPartial = Selector(g, "SelectorPartial");
            display.selectedColor = Color.white;
            display.unselectedColor = new Color(0.5f, 0.5f, 0.5f);
        }

        static RawImage Selector(GameObject parent, string name)
        {
            GameObject g = Build.Child(parent, name);
            g.AddComponent<RectTransform>();
            return g.AddComponent<RawImage>();
        }

        /// <summary>In the top right corner; its map is set once the map exists.</summary>
        static Minimap MinimapDisplay(GameObject hud)
        {
            // At the top right corner: 10 pixels in from the right edge, level with the top edge.
            GameObject g = Build.Child(hud, "Minimap", new Vector3(Screen.width - 10, Screen.height, 0));
            g.AddComponent<Image>();
            Minimap minimap = g.AddComponent<Minimap>();
            minimap.blip = Build.Texture(8);
            minimap.clutter = Build.Texture(10);
            minimap.spawnTexture = Build.Texture(30);
            minimap.fullscreenTint = new Color(0f, 0f, 0f, 0.7f);
            minimap.undiscoveredTint = new Color(0.1f, 0.1f, 0.1f, 1f);
            minimap.discoveredTint = new Color(0.6f, 0.6f, 0.6f, 1f);
            minimap.clutterTint = new Color(0.8f, 0.6f, 0.3f, 1f);
            minimap.floorTint = new Color(0.25f, 0.25f, 0.25f, 1f);
            minimap.enemyUnseenTint = new Color(1f, 0.25f, 0.2f, 0.8f);
            // The minimap's cells are cellSize pixels, so the art textures above are one cell
            // (the spawn three cells) wide.
            minimap.backgroundSize = 220;
            // backgroundSize 220 against mapSize 200 leaves 10 pixels on each side, one cell at
            // cellSize 10; 200 is 20 cells of 10.
            minimap.mapSize = 200;
            minimap.cellSize = 10;
            minimap.fullscreenOffset = 40;
            minimap.mapDiscoveryDist = 3;
            minimap.enemyDiscoveryDist = 15;
            return minimap;
        }

        static void Cores(GameObject hud, int coreCount)
        {
            // Centred, 70 pixels below the top, under the timer at 30.
            GameObject g = Build.Child(hud, "CoreUI", new Vector3(Screen.width / 2, Screen.height - 70, 0));
            CoreUI coreUI = g.AddComponent<CoreUI>();
            // Index i is core i's state image, filled by the loop below.
            coreUI.coreStates = new Image[coreCount];
            for (int i = 0; i < coreCount; i++)
            {
                // Spaced 40 pixels apart and centred on CoreUI: with 3 cores x is -40, 0 and 40;
                // with 4 it is -60, -20, 20 and 60.
                GameObject core = Build.Child(g, "Core" + i, new Vector3((i - (coreCount - 1) / 2f) * 40, 0, 0));
                coreUI.coreStates[i] = core.AddComponent<Image>();
                core.AddComponent<AudioSource>();
                // Each core gets its own AudioSource and its own silent half-second clip (22050
                // samples at 44100 Hz) for the flasher.
                core.AddComponent<CoreStateFlasher>().flashSound = Build.Clip("CoreFlash");
            }
            coreUI.pointScores = Build.Child<Text>(g, "PointScores");
        }
    }
}
