/*
 * Builds the whole playable scene in code and keeps a handle to each main piece: ground and wall
 * colliders, the player with armour and guns, the HUD's UIManager, the zombie managers with four
 * zombie prefabs, a boarded window, five spawners, the wave manager, a mystery box, an unlockable
 * way and three wall guns. Build runs BuildLevel, whose order matters because later pieces take
 * references made earlier: the HUD reads the player's armour, spawners target the barricade, and
 * the way needs its spawner. Every cross-reference is set before the first Host.Step, when the
 * scripts' Start methods run and start using them.
 */
using System.Collections.Generic;
using DigitalOpus.MB.Core;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// The level as a scene file would hold it, built in code: every object the scripts expect, each
/// field set as the scene sets it. Art is blank. Outside is z below 0, behind a wall with a boarded
/// window at x 0; the player is inside.
/// </summary>
public class Level
{
    /// <summary>
    /// Handles to the built objects, each set during BuildLevel, for the driver and tests to read
    /// and drive.
    /// </summary>
    public GameObject player;
    public PlayerChars playerChars;
    public GunMngr gunMngr;
    public UIManager uim;
    public ZombieAIManager zaim;
    public ZombieMeshBaker zmb;
    public ZombieManager zm;
    public ZombieSpawnersManager zsm;
    public ZombieSpawner[] spawners;
    public ZombieSpawner waySpawner;
    public GameMngr gm;
    public BreakableBaricade barricade;
    public AmmoBox box;
    public UnlockableWay way;
    public WhiteGunsManager wgm;
    /// <summary>
    /// Every HUD text that Program.Screen may print: those made by Text plus the change buttons'
    /// ammo texts, in creation order.
    /// </summary>
    public List<TMP_Text> hudTexts = new List<TMP_Text>();

    /// <summary>
    /// The position is set after parenting, so x, y, z are local to parent, or world coordinates
    /// when parent is null.
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Each call adds another AudioSource, so an object given several sound players, as in Zombie
    /// and BuildBox, carries one source per player.
    /// </summary>
    public static RandomSoundPlayer Sound(GameObject go)
    {
        RandomSoundPlayer rsp = go.AddComponent<RandomSoundPlayer>();
        rsp.AS = go.AddComponent<AudioSource>();
        rsp.ClipsArray = new[] { new AudioClip { name = "clip 1" }, new AudioClip { name = "clip 2" } };
        rsp.lastSounds = new[] { new AudioClip { name = "last clip" } };
        return rsp;
    }

    /// <summary>
    /// The box is 2 high with its centre raised 1, so it spans y 0 to 2 above the parent's origin.
    /// The callers pair whatRoot 0 with AB, 1 with WG, 2 with UW and 3 with BB.
    /// </summary>
    public static TriggerEnterExit Trigger(GameObject parent, int whatRoot, float sizeX, float sizeZ)
    {
        GameObject go = Obj("Trigger", parent.transform);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = new Vector3(0, 1, 0);
        box.size = new Vector3(sizeX, 2, sizeZ);
        TriggerEnterExit tee = go.AddComponent<TriggerEnterExit>();
        tee.whatRoot = whatRoot;
        return tee;
    }

    /// <summary>
    /// fading starts the text at alpha 0, which Program.Screen skips until something raises the
    /// alpha; active false hides the object itself.
    /// </summary>
    TMP_Text Text(Transform parent, string name, string text, bool fading = false, bool active = true)
    {
        TMP_Text t = Obj(name, parent).AddComponent<TMP_Text>();
        t.text = text;
        if (fading)
            t.color = new Color(1, 1, 1, 0);
        t.gameObject.SetActive(active);
        hudTexts.Add(t);
        return t;
    }

    /// <summary>
    /// The field initializer only creates hudTexts; every object is made by BuildLevel, which
    /// Program calls right after Host.Reset so the scene starts empty.
    /// </summary>
    public static Level Build()
    {
        Level level = new Level();
        level.BuildLevel();
        return level;
    }

    void BuildLevel()
    {
        // Centre -0.5 and height 1 put the ground's top at y 0, over 200 by 200.
        BoxCollider ground = Obj("Ground").AddComponent<BoxCollider>();
        ground.center = new Vector3(0, -0.5f, 0);
        ground.size = new Vector3(200, 1, 200);
        GameObject wall = Obj("Wall", null, 0, 0, 0);
        wall.tag = "Concrete (Static)";
        BoxCollider wallBox = wall.AddComponent<BoxCollider>();
        wallBox.center = new Vector3(0, 1.5f, 0);
        // The wall spans x -20 to 20 and y 0 to 3 and is 0.2 thick at z 0, the line between
        // outside and inside.
        wallBox.size = new Vector3(40, 3, 0.2f);

        player = Obj("Player", null, 0, 1, 5);
        player.tag = "Player";
        // A 180° turn about y makes forward point to -z, toward the window. ThrowGrenade aims
        // along forward, so with the default grenadeDistance of 5 a grenade centres at (0, 1, 0),
        // on the wall line.
        player.transform.rotation = Quaternion.Euler(0, 180, 0);
        player.AddComponent<CapsuleCollider>();
        playerChars = player.AddComponent<PlayerChars>();
        // Armour 2 is read by BuildHud, so two of the three shields start filled.
        playerChars.armour = 2;
        gunMngr = player.AddComponent<GunMngr>();
        gunMngr.grenades = 8;
        gunMngr.grenadeDamage = 150;
        // Catalogue ids run 1 to 4, and gun i holds 10(i+1) and carries 50(i+1): the shotgun, id
        // 2, holds 20 and carries 100.
        string[] gunNames = { "pistol", "shotgun", "ak", "mka" };
        gunMngr.Guns = new GunMngr.Gun[gunNames.Length];
        for (int i = 0; i < gunNames.Length; i++)
            gunMngr.Guns[i] = new GunMngr.Gun { id = i + 1, name = gunNames[i], icon = new Sprite { name = gunNames[i] }, holderAmmo = 10 * (i + 1), currentAmmo = 10 * (i + 1), allAmmo = 50 * (i + 1) };
        // The carried pistol is a separate Gun object with the catalogue's values and icon, so
        // changes to it leave Guns[0] as it is.
        gunMngr.carriedGuns.Add(new GunMngr.Gun { id = 1, name = "pistol", icon = gunMngr.Guns[0].icon, holderAmmo = 10, currentAmmo = 10, allAmmo = 50 });

        // BuildHud needs playerChars and gunMngr to exist already; the UIM links back to the HUD
        // are set only after it returns.
        BuildHud();
        playerChars.UIM = uim;
        gunMngr.UIM = uim;

        zaim = Obj("ZombieAIManager").AddComponent<ZombieAIManager>();
        GameObject bakerGo = Obj("ZombieMeshBaker");
        zmb = bakerGo.AddComponent<ZombieMeshBaker>();
        zmb.MeshBaker = bakerGo.AddComponent<MB3_MeshBaker>();
        zmb.MeshBaker.meshCombiner.targetRenderer = Obj("CombinedMesh", bakerGo.transform).AddComponent<SkinnedMeshRenderer>();

        GameObject zmGo = Obj("ZombieManager");
        zm = zmGo.AddComponent<ZombieManager>();
        zm.ZMB = zmb;
        zm.ZAIM = zaim;
        zm.UIM = uim;
        // Off-stage holders sit far outside the 200 by 200 ground, each class at its own x; the
        // in-game holders are at the origin.
        zm.OutOfGamePos.NormalZombies = Obj("OffStageNormal", null, 500, 0, 500);
        zm.OutOfGamePos.FastZombies = Obj("OffStageFast", null, 510, 0, 500);
        zm.OutOfGamePos.HulkZombies = Obj("OffStageHulk", null, 520, 0, 500);
        zm.OutOfGamePos.TankZombies = Obj("OffStageTank", null, 530, 0, 500);
        zm.OutOfGamePos.ExplodingZombies = Obj("OffStageExploding", null, 540, 0, 500);
        zm.InGamePos.NormalZombies = Obj("NormalZombies");
        zm.InGamePos.FastZombies = Obj("FastZombies");
        zm.InGamePos.HulkZombies = Obj("HulkZombies");
        zm.InGamePos.TankZombies = Obj("TankZombies");
        zm.InGamePos.ExplodingZombies = Obj("ExplodingZombies");
        // Two normal prefabs: the outside NormalSpawner gets [0] and the way spawner gets [1].
        zm.ZPrefabs.NormalZombies = new[] { Zombie(ZombieAi.ClassOfZombie.Normal, "Normal A"), Zombie(ZombieAi.ClassOfZombie.Normal, "Normal B") };
        zm.ZPrefabs.FastZombies = Zombie(ZombieAi.ClassOfZombie.Fast, "Fast");
        zm.ZPrefabs.HulkZombies = Zombie(ZombieAi.ClassOfZombie.Hulk, "Hulk");
        zm.ZPrefabs.TankZombies = Zombie(ZombieAi.ClassOfZombie.Tank, "Tank");
        zm.ZCounter.maxNFZombieCount = 8;
        zm.ZCounter.maxHZombieCount = 2;
        zm.ZCounter.maxTZombieCount = 2;
        zm.ZCounter.maxEZombieCount = 0;

        // Must run before the spawners are made, since each outside spawner takes the barricade's
        // FirstPosToGo.
        BuildBarricade();

        zsm = Obj("ZombieSpawnersManager").AddComponent<ZombieSpawnersManager>();
        zm.ZSM = zsm;
        // The four outside spawners stand at z -12 and -14, beyond the wall. The last argument is
        // their TimeSpawn.
        spawners = new[]
        {
            Spawner("NormalSpawner", zm.ZPrefabs.NormalZombies[0], -3, -12, 2f),
            Spawner("FastSpawner", zm.ZPrefabs.FastZombies, 3, -12, 3f),
            Spawner("HulkSpawner", zm.ZPrefabs.HulkZombies, -6, -14, 4f),
            Spawner("TankSpawner", zm.ZPrefabs.TankZombies, 6, -14, 4f),
        };
        // All four outside spawners head first for the window's FirstPos, at (0, 0, -1.5), and
        // start enabled. The way spawner is given neither.
        foreach (ZombieSpawner s in spawners)
        {
            s.FirstPosToGo = barricade.FirstPosToGo;
            s.EnableOnStart = true;
        }
        // At (-5, 1, 16) this spawner is inside, behind the unlockable way at z 10. UnlockableWay
        // lists it in BuildWay.
        waySpawner = Spawner("WaySpawner", zm.ZPrefabs.NormalZombies[1], -5, 16, 2f);
        zsm.ZS = new[] { spawners[0], spawners[1], spawners[2], spawners[3], waySpawner };

        gm = Obj("GameMngr").AddComponent<GameMngr>();
        gm.ZM = zm;
        gm.UIM = uim;
        // Wave n has firstWave + addPerWave × (n - 1) of each kind, so wave 3 brings 8, 3, 2, 2
        // and 0.
        gm.firstWave = new[] { 4, 1, 0, 0, 0 };
        gm.addPerWave = new[] { 2, 1, 1, 1, 0 };
        gm.timeBetweenWaves = 3f;
        // GameMngr and ZombieManager reference each other, so both links are set once both objects
        // exist.
        zm.GM = gm;

        // These come last because they need uim, gunMngr and, for the way, waySpawner.
        BuildBox();
        BuildWay();
        BuildWallGuns();
    }

    /// <summary>
    /// Spawners are placed at y 1 and scaled 4 by 1 by 4, each with a single prefab.
    /// </summary>
    ZombieSpawner Spawner(string name, GameObject prefab, float x, float z, float time)
    {
        GameObject go = Obj(name, null, x, 1, z);
        go.transform.localScale = new Vector3(4, 1, 4);
        ZombieSpawner s = go.AddComponent<ZombieSpawner>();
        s.ZM = zm;
        s.ZSM = zsm;
        s.ZombiePrefabs = new[] { prefab };
        s.TimeSpawn = time;
        return s;
    }

    /// <summary>
    /// Hulk and Tank count as big: 300 health instead of 100, 30–50 damage instead of 10–20, and
    /// bodyHitDeath 800 instead of 500. Speed is checked for Fast first, giving 3 for Fast, 1.2 for
    /// big and 1.5 otherwise. The finished hierarchy is returned through Host.Prefab.
    /// </summary>
    GameObject Zombie(ZombieAi.ClassOfZombie kind, string name)
    {
        bool big = kind == ZombieAi.ClassOfZombie.Hulk || kind == ZombieAi.ClassOfZombie.Tank;
        GameObject root = Obj(name);
        root.tag = "Enemy";
        CapsuleCollider cc = root.AddComponent<CapsuleCollider>();
        cc.center = new Vector3(0, 1, 0);
        cc.radius = 0.4f;
        // A stopping distance of 1 is below attackDistance 1.5, so an agent that stops at its
        // target is within attack range.
        root.AddComponent<NavMeshAgent>().stoppingDistance = 1f;
        ZombieAi zai = root.AddComponent<ZombieAi>();
        zai.ZombieClass = kind;
        zai.cc = cc;
        zai.maxHelath = big ? 300 : 100;
        zai.curHealth = zai.maxHelath;
        zai.minDamage = big ? 30 : 10;
        zai.maxDamage = big ? 50 : 20;
        zai.bodyHitPoints = 10;
        zai.bodyHitDeath = big ? 800 : 500;
        zai.headHitDeath = 100;
        zai.attackDistance = 1.5f;
        zai.maxSpeed = kind == ZombieAi.ClassOfZombie.Fast ? 3f : big ? 1.2f : 1.5f;
        zai.radiusAgent = 0.4f;
        zai.deSpawnTime = 5f;
        zai.explosionPrefab = Host.Prefab(Obj("Explosion")).transform;
        zai.explosionPrefab.gameObject.AddComponent<ParticleSystem>();

        GameObject model = Obj("Model", root.transform);
        zai.anim = model.AddComponent<Animator>();
        zai.anim.events.Add(new Animator.ClipEvent { parameter = "AttackType", delay = 0.5f, method = "Attack" });
        AttackCheck ac = model.AddComponent<AttackCheck>();
        ac.zai = zai;
        ac.rsp = Sound(model);
        // The head box spans y 1.55–1.85 with multiplier 3, and the body box spans 0.7–1.5 with
        // multiplier 1.
        zai.bc = new[] { BodyPart(model, "Head", zai, 3, 1.7f, 0.3f), BodyPart(model, "Body", zai, 1, 1.1f, 0.8f) };

        ZombieMeshConstructor zmc = root.AddComponent<ZombieMeshConstructor>();
        zmc.meshBaker = Obj("Baker", root.transform).AddComponent<MB3_MeshBaker>();
        GameObject level1 = Obj("Baked", root.transform);
        GameObject level2 = Obj("Mesh", level1.transform);
        // The renderer sits two levels under the zombie root, at Baked/Mesh/Renderer, below the
        // root's Baker object.
        zmc.meshBaker.meshCombiner.targetRenderer = Obj("Renderer", level2.transform).AddComponent<SkinnedMeshRenderer>();
        // Heads, bodies and legs each get three children that hold a SkinnedMeshRenderer, made by
        // Parts.
        zmc.HeadRoot = Parts(root, "Heads");
        zmc.BodiesRoot = Parts(root, "Bodies");
        zmc.LegsRoot = Parts(root, "Legs");

        // All four sound players share one Sounds object, which therefore holds four AudioSources.
        GameObject sounds = Obj("Sounds", root.transform);
        zai.HeadShotDead = Sound(sounds);
        zai.BodyShot = Sound(sounds);
        zai.ZombieIdle = Sound(sounds);
        zai.ZombieScreams = Sound(sounds);
        return Host.Prefab(root);
    }

    static BoxCollider BodyPart(GameObject model, string name, ZombieAi zai, int multiply, float y, float height)
    {
        GameObject go = Obj(name, model.transform);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(0, y, 0);
        box.size = new Vector3(0.5f, height, 0.3f);
        HitDetect hd = go.AddComponent<HitDetect>();
        hd.zai = zai;
        hd.thisPartMultiply = multiply;
        // Only parts with a multiplier above 1 get breakSound; of the two built, that is the head.
        hd.breakSound = multiply > 1;
        return box;
    }

    static GameObject Parts(GameObject root, string name)
    {
        GameObject parts = Obj(name, root.transform);
        for (int i = 0; i < 3; i++)
            Obj(name + " " + i, parts.transform).AddComponent<SkinnedMeshRenderer>();
        return parts;
    }

    /// <summary>
    /// The window sits at the origin, in the wall, with four planks to match startPlanks.
    /// </summary>
    void BuildBarricade()
    {
        GameObject window = Obj("Window");
        barricade = window.AddComponent<BreakableBaricade>();
        barricade.UIM = uim;
        barricade.zaim = zaim;
        barricade.startPlanks = 4;
        barricade.repearCost = 50;
        barricade.isItAWindow = true;
        barricade.WindowType = BreakableBaricade.WindowHeighType.def;
        // At z -1.5 this point is just outside the wall, where the outside spawners send zombies
        // first.
        barricade.FirstPosToGo = Obj("FirstPos", window.transform, 0, 0, -1.5f);
        barricade.BreakSound = Sound(window);
        barricade.SpendCoins = Sound(window);
        barricade.Baked = Obj("Baked", window.transform);
        barricade.Parts = Obj("Parts", window.transform);
        barricade.Particles = Obj("Particles", window.transform);
        barricade.WindowParticles = Obj("WindowParticles", window.transform);
        // Each i makes a Baked "Planks i+1", a loose plank at height 0.5 + 0.4i (0.5, 0.9, 1.3,
        // 1.7) and a splinter effect under Particles. Program.Screen counts planks from the Baked
        // children.
        for (int i = 0; i < 4; i++)
        {
            Obj("Planks " + (i + 1), barricade.Baked.transform).AddComponent<MeshRenderer>();
            Obj("Plank " + i, barricade.Parts.transform, 0, 0.5f + 0.4f * i, 0).AddComponent<MeshRenderer>();
            Obj("Splinters", Obj("Plank " + i, barricade.Particles.transform).transform).AddComponent<ParticleSystem>();
        }
        GameObject link = Obj("OffMeshLink", window.transform);
        barricade.OML = link.AddComponent<OffMeshLink>();
        // The link runs from z -1.8 outside to 1.5 inside, across the 0.2-thick wall.
        barricade.OML.startTransform = Obj("Start", link.transform, 0, 0, -1.8f).transform;
        barricade.OML.endTransform = Obj("End", link.transform, 0, 0, 1.5f).transform;
        link.AddComponent<NavMeshObstacle>();
        // Three wide and 5 deep, the trigger covers z -2.5 to 2.5, so it reaches both sides of the
        // wall.
        Trigger(window, 3, 3, 5f).BB = barricade;
    }

    void BuildBox()
    {
        // The box stands inside at (5, 0, 10) and gives a gun for 500 points.
        GameObject go = Obj("MysteryBox", null, 5, 0, 10);
        box = go.AddComponent<AmmoBox>();
        box.UIM = uim;
        box.GM = gunMngr;
        box.gunCost = 500;
        box.timeToGive = 3f;
        box.RSP = Sound(go);
        box.RSP2 = Sound(go);
        box.RSP3 = Sound(go);
        box.boxCap = Obj("Cap", go.transform);
        box.defaultPosition = new Vector3(0, 1, 0);
        box.openedPositions = new Vector3(0, 1.3f, -0.3f);
        box.openedRotations = new Vector3(300, 0, 0);
        GameObject light = Obj("Light", go.transform);
        box.pointLight = light.AddComponent<Light>();
        light.SetActive(false);
        box.gunsParent = Obj("Guns", go.transform);
        box.gunsDefaultPos = new Vector3(0, 0.5f, 0);
        box.gunsUpPos = new Vector3(0, 1.5f, 0);
        // Holder is the first child under Guns, followed by Gun 2 to Gun 4; the pistol, id 1, has
        // no model in the box.
        Obj("Holder", box.gunsParent.transform);
        for (int id = 2; id <= 4; id++)
            Obj("Gun " + id, box.gunsParent.transform).AddComponent<AmmoBoxGun>().gunId = id;
        Trigger(go, 0, 3, 3).AB = box;
    }

    void BuildWay()
    {
        // The way stands inside at (-5, 0, 10), costs 750, and its hide position is 3 below it.
        GameObject go = Obj("UnlockableWay", null, -5, 0, 10);
        way = go.AddComponent<UnlockableWay>();
        way.UIM = uim;
        way.pointsToUnlock = 750;
        way.isHiding = true;
        way.BlockMeshes = Obj("BlockMeshes", go.transform);
        way.BlockMeshes.AddComponent<MeshRenderer>();
        way.hidePos = Obj("HidePos", go.transform, 0, -3, 0);
        way.RSP = Sound(go);
        way.ZS = new[] { waySpawner };
        Trigger(go, 2, 3, 3).UW = way;
    }

    void BuildWallGuns()
    {
        wgm = Obj("WhiteGunsManager").AddComponent<WhiteGunsManager>();
        // The manager must be linked before the first frame, because GunMngr.Start registers the
        // catalogue icons with it.
        gunMngr.WGM = wgm;
        wgm.WhiteGunsArray = new WallGun[3];
        for (int i = 0; i < 3; i++)
        {
            // The wall guns stand at x 10, at z 0, 4 and 8, each with a 2 by 2 trigger; their gun
            // fields stay unset here.
            GameObject go = Obj("WallGun " + i, null, 10, 0, 4 * i);
            WallGun wg = go.AddComponent<WallGun>();
            wg.UIM = uim;
            wg.GM = gunMngr;
            wg.SR = go.AddComponent<SpriteRenderer>();
            Trigger(go, 1, 2, 2).WG = wg;
            wgm.WhiteGunsArray[i] = wg;
        }
    }

    void BuildHud()
    {
        GameObject hud = Obj("HUD");
        uim = hud.AddComponent<UIManager>();
        uim.GunMngr = gunMngr;
        uim.AM = new AudioMixer { name = "Mixer" };
        uim.ams_pause = new AudioMixerSnapshot { name = "Pause", audioMixer = uim.AM };
        uim.bloodScreen = Obj("BloodScreen", hud.transform).AddComponent<Image>();
        // Red with alpha 0, so the blood screen starts invisible.
        uim.bloodScreen.color = new Color(1, 0, 0, 0);
        uim.pointsText = Obj("Points", hud.transform).AddComponent<TMP_Text>();
        uim.InteractBtn = Obj("InteractBtn", hud.transform);
        uim.InteractBtn.SetActive(false);
        string[] labels = { "Use", "Mystery box [", "Take the gun", "Buy a gun [", "Buy ammo [", "Open the way [", "Repair [" };
        uim.Texts = new GameObject[labels.Length];
        // The interact labels start hidden but not faded, so Screen prints one once it is
        // activated.
        for (int i = 0; i < labels.Length; i++)
            uim.Texts[i] = Text(hud.transform, "Text " + i, labels[i], false, false).gameObject;
        uim.ammoCountText = Obj("Ammo", hud.transform).AddComponent<TMP_Text>();
        uim.healthBar = Obj("AmmoBar", hud.transform).AddComponent<SimpleHealthBar>();
        uim.shields = new ShieldUI[3];
        Sprite filled = new Sprite { name = "shield" }, broken = new Sprite { name = "broken shield" };
        for (int i = 0; i < uim.shields.Length; i++)
        {
            GameObject go = Obj("Shield " + i, hud.transform);
            ShieldUI s = go.AddComponent<ShieldUI>();
            s.image = go.AddComponent<Image>();
            // A shield is filled when its index is below the armour; with armour 2, shields 0 and
            // 1 are filled and shield 2 is broken.
            s.image.sprite = i < playerChars.armour ? filled : broken;
            s.filledSprite = filled;
            s.brokenSprite = broken;
            uim.shields[i] = s;
        }
        // Three buttons, named Gun1Btn to Gun3Btn as Program's commands send them. TakeGunFromBox
        // caps carried guns at this length.
        uim.ChangeBtns = new UIManager.ChangeBtn[3];
        for (int i = 0; i < uim.ChangeBtns.Length; i++)
        {
            GameObject go = Obj("Gun" + (i + 1) + "Btn", hud.transform);
            go.SetActive(false);
            uim.ChangeBtns[i] = new UIManager.ChangeBtn { BtnGo = go, Image = go.AddComponent<Image>(), AmmoText = go.AddComponent<TMP_Text>(), currentColor = new Color32(255, 255, 255, 255) };
            hudTexts.Add(uim.ChangeBtns[i].AmmoText);
        }
        uim.greanadeCountText = Obj("Grenades", hud.transform).AddComponent<TMP_Text>();
        // These five start at alpha 0, so Screen hides them until they are shown.
        uim.gunNameText = Text(hud.transform, "GunName", "", true);
        uim.notEnoughPointsText = Text(hud.transform, "NotEnoughPoints", "Not enough points", true);
        uim.noGrenadesToThrow = Text(hud.transform, "NoGrenades", "No grenades", true);
        uim.currentWave = Text(hud.transform, "CurrentWave", "", true);
        uim.waveComplete = Text(hud.transform, "WaveComplete", "Wave complete", true);
        // Screen hides the three +points texts again after each print.
        uim.IncreasePointsTexts = new TMP_Text[3];
        for (int i = 0; i < 3; i++)
            uim.IncreasePointsTexts[i] = Text(hud.transform, "PlusPoints " + i, "", false, false);
        uim.GamePlayMenu = Obj("GamePlayMenu", hud.transform);
        uim.PauseMenu = Obj("PauseMenu", hud.transform);
        uim.PauseMenu.SetActive(false);
        uim.crosshair = Obj("Crosshair", hud.transform);
    }
}
