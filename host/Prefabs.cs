/*
 * Builds prefab GameObjects that live outside the running scene, ready for Instantiate. Each
 * prefab is a root from Build.Prefab with its components, child objects, inspector fields and
 * placeholder art already set. The public methods return whole prefabs or fill a CellGenerator.
 * The private helpers build shared parts: Drone for both drone units, Gun and Bolt for a weapon
 * and its projectile prefab, Rings for the ring pulses of the decoy and the EMP, and Walls and
 * Wall for the cells. Every call builds new objects, so two calls never share a prefab, mesh,
 * material, texture or clip.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The generated scene's prefabs: units, projectiles, the core, the ability objects, the wall
    /// cells, the ground and the clutter (crate, turret, holo wall, wall light). Art is blank meshes
    /// with bounds, blank textures, named materials and silent clips.
    /// </summary>
    static class Prefabs
    {
        /// <summary>A core: captured by a unit that holds Interact inside its trigger.</summary>
        public static GameObject Core()
        {
            GameObject core = Build.Prefab("Core", "InteractionCollider");
            Build.Sphere(core, 1.5f, true);
            GameObjective objective = core.AddComponent<GameObjective>();
            objective.captureTime = 3;
            objective.minimapIcon = Build.Texture(10);
            InteractionObject interaction = core.AddComponent<InteractionObject>();
            interaction.showProgress = true;
            interaction.fadeRate = 0.25f;
            // 2.25 is 1.5 squared, the radius of the core's trigger set above.
            interaction.sqrDistance = 2.25f;
            interaction.tooltip = Build.Sprite(16);
            core.AddComponent<ObjectiveProperties>().preferRoomSpread = true;

            // A child 0.05 above the core's origin, holding its own Canvas and three Image
            // children for the ring, the fill and the progress.
            GameObject ringObject = Build.Child(core, "InteractionRing", new Vector3(0, 0.05f, 0));
            ringObject.AddComponent<Canvas>();
            InteractionRing ring = ringObject.AddComponent<InteractionRing>();
            ring.ringColor = Color.white;
            // Progress is drawn in the player's unit colour from Utils.UnitColor.
            ring.progressColor = Utils.UnitColor(UnitType.Player);
            ring.ringImage = Build.Child<Image>(ringObject, "Ring");
            ring.fillImage = Build.Child<Image>(ringObject, "Fill");
            ring.progressImage = Build.Child<Image>(ringObject, "Progress");
            ring.fillFade = 0.3f;
            ring.rotationLock = true;
            // The ring is a child of the core, so Instantiate clones it with the core and remaps
            // this reference to the clone's own ring.
            interaction.ring = ring;
            return core;
        }

        public static GameObject Player()
        {
            GameObject player = Build.Prefab("Player", "Unit", "Player");
            PlayerBase unit = player.AddComponent<PlayerBase>();
            unit.type = UnitType.Player;
            // A force per second, against a drag of 5: about 6 units a second at full speed.
            Drone(player, unit, 1500, 0.3f, 100, 50);

            // 0.7 in front of the root; the drone's sphere collider has radius 0.5, so the guns
            // sit 0.2 beyond its surface.
            GameObject weapons = Build.Child(player, "Weapons", new Vector3(0, 0, 0.7f));
            Weapon blaster = Gun(weapons, "Blaster", Bolt("Bolt", 10, 25), 0.15f);
            Weapon repeater = Gun(weapons, "Repeater", Bolt("Needle", 5, 30), 0.06f);
            // At 8 heat a shot, 12 shots add 96 and a thirteenth reaches 104, past maxHeat 100.
            repeater.heatPerShot = 8;
            repeater.maxHeat = 100;
            repeater.coolRate = 40;
            repeater.ammo = 150;
            Weapon launcher = Gun(weapons, "Launcher", Bolt("Rocket", 40, 15), 0.8f);
            launcher.ammo = 10;
            // The launcher is built under Weapons like the other two but set only as the
            // secondary, so weapons holds two entries.
            UnitWeapon weapon = player.AddComponent<UnitWeapon>();
            weapon.weapons = new[] { blaster, repeater };
            weapon.secondary = launcher;

            // Three abilities, matching the three slots of the HUD's AbilityDisplay.
            player.AddComponent<UnitAbility>().abilities = new[] { AbilityList.Decoy, AbilityList.EMP, AbilityList.Invis };
            return player;
        }

        public static GameObject Enemy()
        {
            GameObject enemy = Build.Prefab("Enemy", "Unit", "Enemy");
            EnemyBase unit = enemy.AddComponent<EnemyBase>();
            unit.type = UnitType.Enemy;
            // Units a second, through the NavMeshAgent.
            Drone(enemy, unit, 4, 0.2f, 60, 30);
            // The enemy can see 4 further than it can attack.
            unit.sightRange = 12;
            unit.attackRange = 8;
            unit.infoRingPrefab = InfoRing();
            // Moved by its agent, not by forces; the agent's path keeps it out of walls, and it passes other drones.
            enemy.GetComponent<Rigidbody>().isKinematic = true;
            enemy.AddComponent<NavMeshAgent>().stoppingDistance = 0.5f;

            GameObject weapons = Build.Child(enemy, "Weapons", new Vector3(0, 0, 0.7f));
            Weapon blaster = Gun(weapons, "Blaster", Bolt("EnemyBolt", 6, 20), 0.4f);
            UnitWeapon weapon = enemy.AddComponent<UnitWeapon>();
            weapon.weapons = new[] { blaster };
            // The secondary is the same Weapon as the only primary, so the enemy fires one gun
            // either way.
            weapon.secondary = blaster;

            // An empty array, not null, for a unit with no abilities.
            enemy.AddComponent<UnitAbility>().abilities = new AbilityList[0];
            return enemy;
        }

        /// <summary>
        /// What player and enemy drones share: body, light, collider, rigidbody, health, sounds,
        /// effect points and the four effects. The body is named after the unit (Player_DroneBody).
        /// </summary>
        static void Drone(GameObject root, UnitBase unit, float speed, float turnRate, float maxHealth, float maxShield)
        {
            unit.Speed = speed;
            unit.turnRate = turnRate;
            unit.animator = root.AddComponent<Animator>();
            root.AddComponent<AudioSource>();
            // A solid sphere of radius 0.5 on the root and a Rigidbody with drag 5; the Enemy
            // prefab later makes that Rigidbody kinematic.
            Build.Sphere(root, 0.5f, false);
            root.AddComponent<Rigidbody>().drag = 5;

            UnitHealth health = root.AddComponent<UnitHealth>();
            health.maxHealth = maxHealth;
            health.maxShield = maxShield;

            UnitSounds sounds = root.AddComponent<UnitSounds>();
            // Only these two sound types get clips here, each a one-element array holding a silent
            // clip.
            sounds.clips.Set(UnitSounds.SoundType.AmmoDepleted, new[] { Build.Clip("AmmoDepleted") });
            sounds.clips.Set(UnitSounds.SoundType.InvalidAction, new[] { Build.Clip("InvalidAction") });

            // Named after the root: for the Player prefab the body is Player_DroneBody and its
            // material is PlayerBody.
            GameObject body = Build.Child(root, root.name + "_DroneBody");
            // The bounds stand on the origin, so their centre is 0.25 up and their top is 0.5 up.
            Build.Mesh(body, new Vector3(1, 0.5f, 1), root.name + "Body");
            // The light sits on the body's front face, 0.5 forward, half its depth of 1.
            Build.Child(body, "FrontLight", new Vector3(0, 0, 0.5f)).AddComponent<Light>();

            GameObject points = Build.Child(root, "Attachments");
            // Two effect points in this order: the shield point at the root's origin and the
            // thruster 0.5 behind it.
            points.AddComponent<UnitAttachment>().effectPoints = new[]
            {
                Build.Child(points, "ShieldPoint").transform,
                Build.Child(points, "ThrusterPoint", new Vector3(0, 0, -0.5f)).transform
            };

            GameObject effects = Build.Child(root, "Effects");
            GameObject movement = Build.Child(effects, "MovementEffect");
            movement.AddComponent<AudioSource>().clip = Build.Clip("Sprint");
            MovementEffect movementEffect = movement.AddComponent<MovementEffect>();
            // Each particle system is a prefab of its own, looping with a duration of 1, outside
            // the scene until it is instantiated.
            movementEffect.sprintPrefab = Build.Particles("SprintParticles", 1, true);
            movementEffect.walkPrefab = Build.Particles("WalkParticles", 1, true);

            ShieldEffect shieldEffect = Build.Child<ShieldEffect>(effects, "ShieldEffect");
            // Every drone gets a new shell prefab of its own from ShieldShell.
            shieldEffect.shieldPrefab = ShieldShell();
            shieldEffect.shieldCount = 3;

            GameObject stun = Build.Child(effects, "StunEffect");
            stun.AddComponent<AudioSource>().clip = Build.Clip("Stunned");
            StunEffect stunEffect = stun.AddComponent<StunEffect>();
            // Two one-shot spark prefabs, 0.3 and 0.5 seconds long.
            stunEffect.sparkPrefabs = new[] { Build.Particles("Sparks0", 0.3f, false), Build.Particles("Sparks1", 0.5f, false) };
            stunEffect.sparkChance = 0.2f;

            GameObject lighting = Build.Child(effects, "LightingEffect");
            LightingEffect lightingEffect = lighting.AddComponent<LightingEffect>();
            // The effect holds the two child GameObjects, not their Light components; the loop
            // below gives each child its Light.
            lightingEffect.lightObjects = new[] { Build.Child(lighting, "Light0"), Build.Child(lighting, "Light1") };
            foreach (GameObject light in lightingEffect.lightObjects)
            {
                light.AddComponent<Light>();
            }
            // Off times range from 0.05 to 0.2 and on times from 0.05 to 0.3, each min below its
            // max.
            lightingEffect.minOff = 0.05f;
            lightingEffect.maxOff = 0.2f;
            lightingEffect.minOn = 0.05f;
            lightingEffect.maxOn = 0.3f;
        }

        static GameObject ShieldShell()
        {
            GameObject shell = Build.Prefab("ShieldShell");
            // The bounds stand on the origin with their centre 0.7 up, larger than the drone body;
            // the tint goes on the shell's own new material, with alpha 0.
            Build.Mesh(shell, new Vector3(1.4f, 1.4f, 1.4f), "ShieldShell").sharedMaterial.SetColor("_TintColor", new Color(0.3f, 0.7f, 1f, 0f));
            // The ParticleSystem sits on the shell itself, and the ShieldShell holds it.
            shell.AddComponent<ShieldShell>().shieldParticles = shell.AddComponent<ParticleSystem>();
            return shell;
        }

        /// <summary>The enemy's label (behaviour set and behaviour), on screen over the enemy.</summary>
        static InfoRingFollow InfoRing()
        {
            GameObject ring = Build.Prefab("InfoRing");
            ring.AddComponent<Image>();
            Build.Child<Text>(ring, "Label");
            // Returned as the component; instantiating a component clones its whole GameObject,
            // including the Image and the Label child.
            return ring.AddComponent<InfoRingFollow>();
        }

        static Weapon Gun(GameObject parent, string name, GameObject projectile, float fireDelay)
        {
            // Each Weapon sits on a child of its own under the given parent.
            Weapon weapon = Build.Child<Weapon>(parent, name);
            weapon.projectilePrefab = projectile;
            weapon.fireDelay = fireDelay;
            return weapon;
        }

        static GameObject Bolt(string name, float damage, float speed)
        {
            GameObject bolt = Build.Prefab(name, "Weapon");
            Build.Sphere(bolt, 0.15f, true);
            // Unity sends trigger messages only when one of the two colliders has a Rigidbody;
            // making it kinematic keeps physics from moving the bolt.
            bolt.AddComponent<Rigidbody>().isKinematic = true;
            Projectile projectile = bolt.AddComponent<Projectile>();
            // Every bolt gets its own 8-pixel texture, since each Bolt call builds a new prefab.
            projectile.image = Build.Texture(8);
            projectile.speed = speed;
            projectile.damage = damage;
            projectile.lifetime = 2;
            projectile.weaponType = WeaponType.Ranged;
            return bolt;
        }

        /// <summary>Dropped from above the aim point; once it lands, enemy drones in its trigger take
        /// it for the player.</summary>
        public static GameObject Decoy()
        {
            GameObject decoy = Build.Prefab("Decoy", "Ignore Raycast");
            // A non-kinematic Rigidbody, so gravity brings it down.
            decoy.AddComponent<Rigidbody>();
            AbilityDecoyObject behavior = decoy.AddComponent<AbilityDecoyObject>();
            behavior.lifetime = 8;
            behavior.minDist = 1;
            // The first of the decoy's two SphereColliders is stored as physicsCollider: radius
            // 0.25 and solid. The second is the trigger of radius 8 that enemies enter.
            behavior.physicsCollider = Build.Sphere(decoy, 0.25f, false);
            Build.Sphere(decoy, 8, true);
            // Three repeating rings growing from 0.5 to 4, inside the trigger of radius 8.
            behavior.ring = Rings(decoy, 3, 0.5f, 4, true);
            return decoy;
        }

        /// <summary>A pulse around its user whose trigger grows with the spheres and stuns the other
        /// side.</summary>
        public static GameObject Emp()
        {
            GameObject emp = Build.Prefab("EMP", "Ignore Raycast");
            AbilityEMPObject behavior = emp.AddComponent<AbilityEMPObject>();
            // Outlives the second ring, which ends about 2.1 s in (the spheres end at about 1.4 s).
            behavior.lifetime = 2.2f;
            // A trigger that starts at radius 0, so it touches nothing until it is grown.
            behavior.physicsCollider = Build.Sphere(emp, 0, true);

            ExpandingSphere sphere = emp.AddComponent<ExpandingSphere>();
            sphere.minScale = 0.5f;
            sphere.maxScale = 12;
            sphere.rate = 12;
            sphere.scaleIncrement = -1;
            sphere.minColor = new Color(0.5f, 0.8f, 1f, 0.6f);
            sphere.maxColor = new Color(0.5f, 0.8f, 1f, 0f);
            sphere.spheres = new GameObject[2];
            for (int i = 0; i < sphere.spheres.Length; i++)
            {
                sphere.spheres[i] = Build.Child(emp, "Sphere" + i);
                Build.Mesh(sphere.spheres[i], Vector3.one, "EMPSphere");
                // Each sphere child is left inactive in the prefab. Each has its own unit-size
                // mesh and its own material named EMPSphere.
                sphere.spheres[i].SetActive(false);
            }
            behavior.sphere = sphere;
            // Two non-repeating rings from 0.5 to 6, against the decoy's three repeating rings
            // that grow to 4.
            behavior.ring = Rings(emp, 2, 0.5f, 6, false);
            return emp;
        }

        static ExpandingRing Rings(GameObject parent, int count, float minRadius, float maxRadius, bool repeating)
        {
            // The ExpandingRing goes on the parent itself, and its LineRenderers go on the
            // children Ring0, Ring1 and so on.
            ExpandingRing ring = parent.AddComponent<ExpandingRing>();
            // 36 segments are 10 degrees each.
            ring.segments = 36;
            ring.minRadius = minRadius;
            ring.maxRadius = maxRadius;
            ring.rate = 4;
            ring.rings = Build.Children<LineRenderer>(parent, "Ring", count);
            // The colour runs from opaque to fully transparent, and the width narrows from 0.1 to
            // 0.02.
            ring.minColor = new Color(0.5f, 0.8f, 1f, 1f);
            ring.maxColor = new Color(0.5f, 0.8f, 1f, 0f);
            ring.minWidth = 0.1f;
            ring.maxWidth = 0.02f;
            ring.repeating = repeating;
            ring.pulseClip = Build.Clip("Pulse");
            return ring;
        }

        /// <summary>Two variations of each of the fifteen wall cells (the second takes no clutter),
        /// drawn three times in four to one, and their minimap images.</summary>
        public static void Cells(CellGenerator cells)
        {
            // Two weights, one for each variation that Walls returns and in the same order: 0.75
            // for the cell that allows clutter, 0.25 for the plain one.
            cells.cellProbabilities = new[] { 0.75f, 0.25f };
            cells.cellNone_None = Walls("None_None");
            cells.cellNone_One = Walls("None_One");
            cells.cellNone_TwoD = Walls("None_TwoD");
            cells.cellNone_TwoA = Walls("None_TwoA");
            cells.cellNone_Three = Walls("None_Three");
            cells.cellNone_All = Walls("None_All");
            cells.cellOne_None = Walls("One_None");
            cells.cellOne_Right = Walls("One_Right");
            cells.cellOne_Bottom = Walls("One_Bottom");
            cells.cellOne_All = Walls("One_All");
            cells.cellTwoD = Walls("TwoD");
            cells.cellTwoA_All = Walls("TwoA_All");
            cells.cellTwoA_None = Walls("TwoA_None");
            cells.cellThree = Walls("Three");
            cells.cellFour = Walls("Four");
            // One minimap cell (Minimap.cellSize pixels) each.
            cells.cellImages = Build.Textures(15, 10);
        }

        static GameObject[] Walls(string type)
        {
            // Index 0 allows clutter and index 1 (_Plain) does not, the order that
            // cellProbabilities weighs.
            return new[] { Wall("Wall_" + type, true), Wall("Wall_" + type + "_Plain", false) };
        }

        /// <summary>A 2 by 2 cell, 2 high.</summary>
        static GameObject Wall(string name, bool allowClutter)
        {
            GameObject wall = Build.Prefab(name);
            Build.Mesh(wall, new Vector3(2, 2, 2), "Wall");
            // With its centre at 1 and a height of 2, the box spans 0 to 2, the same as the mesh
            // bounds standing on the origin.
            Build.Box(wall, new Vector3(0, 1, 0), new Vector3(2, 2, 2));
            wall.AddComponent<CellProperties>().allowClutter = allowClutter;
            return wall;
        }

        /// <summary>One cell of floor, scaled by the map to a room or hall; its top lies below the
        /// units so that their level rays pass over it.</summary>
        public static GameObject Ground()
        {
            GameObject ground = Build.Prefab("Ground", "ControlGround");
            // With its centre at -1 and a height of 1, the box spans -1.5 to -0.5, so its top is
            // half a unit below the origin.
            Build.Box(ground, new Vector3(0, -1, 0), new Vector3(2, 1, 2));
            return ground;
        }

        public static GameObject Crate()
        {
            GameObject crate = Build.Prefab("Crate");
            Build.Mesh(crate, Vector3.one, "Crate");
            // The box spans 0 to 1, matching the mesh, and stackOffset 1 below equals the crate's
            // height.
            Build.Box(crate, new Vector3(0, 0.5f, 0), Vector3.one);
            GroundClutterProperties properties = crate.AddComponent<GroundClutterProperties>();
            properties.weight = 3;
            properties.spawnDistance = 2;
            properties.stackable = true;
            properties.stackOffset = 1;
            return crate;
        }

        /// <summary>
        /// A neutral turret that wakes when a unit enters its range and fires at what it sees. The
        /// range trigger is on a child in Ignore Raycast, so that it blocks no line of sight; its
        /// messages reach the turret through the turret's rigidbody.
        /// </summary>
        public static GameObject Turret()
        {
            // Layer Unit, tag Neutral and unit type Environment, unlike the two drones.
            GameObject turret = Build.Prefab("Turret", "Unit", "Neutral");
            TurretBase unit = turret.AddComponent<TurretBase>();
            unit.type = UnitType.Environment;
            unit.turnRate = 1.5f;
            unit.animator = turret.AddComponent<Animator>();
            unit.activationTime = 0.5f;
            unit.seekTime = 4;
            unit.lockTime = 1.5f;
            unit.unseekTime = 1;
            unit.deactivationTime = 0.5f;
            unit.deactivatedTime = 2;
            unit.seekMax = 60;
            unit.seekRate = 40;
            unit.seekUpdate = 0.25f;
            unit.lockAngle = 30;
            unit.activationSound = Build.Clip("TurretActivate");
            unit.deactivationSound = Build.Clip("TurretDeactivate");
            unit.seekSound = Build.Clip("TurretSeek");
            unit.lockSound = Build.Clip("TurretLock");
            turret.AddComponent<AudioSource>();
            // The bounds are 1.2 wide, matching the solid sphere of radius 0.6 below.
            Build.Mesh(turret, new Vector3(1.2f, 1, 1.2f), "Turret");
            Build.Sphere(turret, 0.6f, false);
            // Kinematic, so physics never pushes the turret.
            turret.AddComponent<Rigidbody>().isKinematic = true;

            GameObject range = Build.Child(turret, "Range");
            // Child leaves the new object on the default layer, so the layer is set here, before
            // the trigger of radius 10 is added.
            range.layer = LayerMask.NameToLayer("Ignore Raycast");
            Build.Sphere(range, 10, true);

            unit.eyePoint = Build.Child(turret, "Eye", new Vector3(0, 0.3f, 0)).transform;
            unit.turretGun = Build.Child(turret, "Gun");
            // The Muzzle weapon is a child of Gun, which places it at the origin; it is then moved
            // 0.8 forward, 0.2 past the 0.6 collider.
            Weapon gun = Gun(unit.turretGun, "Muzzle", Bolt("TurretBolt", 8, 20), 0.5f);
            gun.transform.localPosition = new Vector3(0, 0, 0.8f);
            UnitWeapon weapon = turret.AddComponent<UnitWeapon>();
            weapon.weapons = new[] { gun };
            // As with the enemy, the secondary is the one primary gun.
            weapon.secondary = gun;

            // Under the gun, so the indicator moves with it.
            GameObject indicator = Build.Child(unit.turretGun, "RangeIndicator");
            unit.rangeIndicator = indicator.AddComponent<LineRenderer>();
            RangeDisplay display = indicator.AddComponent<RangeDisplay>();
            display.maxRange = 12;
            display.scale = 1;

            GroundClutterProperties properties = turret.AddComponent<GroundClutterProperties>();
            properties.weight = 2;
            properties.spawnDistance = 6;
            properties.isolate = true;
            properties.stackTop = true;
            return turret;
        }

        /// <summary>A wall panel that flickers between solid (HoloWall) and passable (HoloPhase).</summary>
        public static GameObject HoloWall()
        {
            GameObject wall = Build.Prefab("HoloWall", "HoloWall");
            // A 2 by 2 panel 0.2 thick, with a fully opaque tint on its own material.
            Build.Mesh(wall, new Vector3(2, 2, 0.2f), "HoloMaterial").sharedMaterial.SetColor("_TintColor", new Color(0.3f, 0.8f, 1f, 1f));
            // The box spans 0 to 2 in height, matching the mesh.
            Build.Box(wall, new Vector3(0, 1, 0), new Vector3(2, 2, 0.2f));
            wall.AddComponent<NavMeshObstacle>();
            HoloFlicker flicker = wall.AddComponent<HoloFlicker>();
            // The same string as the material name built above, which Build.Material stores on the
            // material.
            flicker.materialName = "HoloMaterial";
            flicker.activateSound = Build.Clip("HoloOn");
            flicker.deactivateSound = Build.Clip("HoloOff");
            GroundClutterProperties properties = wall.AddComponent<GroundClutterProperties>();
            properties.weight = 1;
            properties.fixedRotation = true;
            properties.spawnDistance = 3;
            return wall;
        }

        /// <summary>A flickering lamp on the face of a wall.</summary>
        public static GameObject WallLight()
        {
            GameObject lamp = Build.Prefab("WallLight");
            Build.Mesh(lamp, new Vector3(0.3f, 0.3f, 0.3f), "Lamp");
            LightFlicker flicker = lamp.AddComponent<LightFlicker>();
            // The Light sits on a child, and lightObjects holds the Light component itself.
            flicker.lightObjects = new[] { Build.Child<Light>(lamp, "Light") };
            WallClutterProperties properties = lamp.AddComponent<WallClutterProperties>();
            properties.weight = 1;
            properties.minimumHeight = 1;
            properties.maximumHeight = 2;
            properties.fixedRotation = true;
            properties.showOnMap = false;
            // An empty array, not null.
            properties.gapBridge = new int[0];
            properties.minimumY = 1;
            properties.maximumY = 1.6f;
            return lamp;
        }
    }
}
