/*
 * Runs scene-level checks of a zombie wave game through the helpers of SceneTest. Each test builds
 * a level with Level.Build or Quiet, which can take a setup lambda. It then advances time with
 * Host.Run or single Host.Step(F) frames and asserts on pools, counters, UI texts and component
 * state. Player input goes through Do with command strings such as "walk x z" or a button name.
 * Many assertions read state after a fixed wait, so the order of runs and steps inside a test
 * matters, and changing a wait can shift which event has already happened.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>One test a job of shared/jobs.md, started the way its user starts it.</summary>
public class JobTests : SceneTest
{
    [Fact]
    public void Job01_pools_fill_bake_and_move_zombies_between_stage_and_pool()
    {
        // The asserts check the pools right after setup. Every pooled normal zombie must sit under
        // the out-of-game holder, and the fast and tank arrays must hold 8 and 2 entries. There
        // must be twenty registered AI and skinned renderers, and the baked list must stay empty
        // until one second has run.
        Level l = Quiet();
        ZombieManager.ZombieArrays a = l.zm.ZArrays;
        Assert.All(a.NormalZombiesOut, z => Assert.Equal(l.zm.OutOfGamePos.NormalZombies.transform, z.transform.parent));
        Assert.Equal(8, a.FastZombiesOut.Count(z => z != null));
        Assert.Equal(2, a.TankZombiesOut.Count(z => z != null));
        Assert.Equal(20, l.zaim.ZAI.Count);
        Assert.Equal(20, l.zmb.ZombiesSMR.Count);
        Assert.Empty(l.zmb.MeshBaker.combined);
        Host.Run(1f);
        Assert.Equal(20, l.zmb.MeshBaker.combined.Count);

        // A single tank is moved between stage and pool. After spawning it must sit in
        // TankZombiesIn[0] under the in-game holder. A second request for the same tank is
        // expected to succeed and a third to be refused. Despawning must parent it back out and
        // put it back in TankZombiesOut.
        GameObject tank = a.TankZombiesOut[0];
        Assert.True(l.zm.RequestToSpawnZombie(tank.GetComponent<ZombieAi>(), new Vector3(0, 0, 8), null));
        Assert.Equal(tank, a.TankZombiesIn[0]);
        Assert.Equal(l.zm.InGamePos.TankZombies.transform, tank.transform.parent);
        Assert.True(l.zm.RequestToSpawnZombie(tank.GetComponent<ZombieAi>(), new Vector3(2, 0, 8), null));
        Assert.False(l.zm.RequestToSpawnZombie(tank.GetComponent<ZombieAi>(), new Vector3(4, 0, 8), null));
        Assert.True(l.zm.RequestToDeSpawnZombie(tank.GetComponent<ZombieAi>()));
        Assert.Equal(l.zm.OutOfGamePos.TankZombies.transform, tank.transform.parent);
        Assert.Contains(tank, a.TankZombiesOut);
    }

    [Fact]
    public void Job02_zombie_look_is_one_random_head_body_and_legs_replaced_on_change()
    {
        Level l = Quiet();
        ZombieMeshConstructor zmc = l.zm.ZArrays.NormalZombiesOut[0].GetComponent<ZombieMeshConstructor>();
        // set is the live combined list, so it is read again after each ChangeZombieLook without
        // being fetched anew. Its parents must be the head, body and legs roots in that order.
        var set = zmc.meshBaker.combined;
        Assert.Equal(new[] { zmc.HeadRoot.transform, zmc.BodiesRoot.transform, zmc.LegsRoot.transform }, set.Select(g => g.transform.parent));
        Assert.True(zmc.meshBaker.meshCombiner.targetRenderer.enabled);
        var heads = new System.Collections.Generic.HashSet<GameObject>();
        for (int i = 0; i < 20; i++)
        {
            zmc.ChangeZombieLook();
            // Exactly three entries must remain after every change, so old parts have to be
            // replaced, not added to. The head at index 0 is collected each time, and more than
            // one distinct head shows that the choice varies.
            Assert.Equal(3, set.Count);
            heads.Add(set[0]);
        }
        Assert.True(heads.Count > 1);
    }

    [Fact]
    public void Job03_wave_one_is_shared_over_the_spawners_and_spawned_one_by_one()
    {
        Level l = Level.Build();
        // After 3.1 s wave one must have begun with five zombies. The normal ones already spawned
        // plus those still queued on the first spawner must add up to 4. After 8 more seconds all
        // four normal zombies must be in and the queue at 0. The fifth is a fast one, giving 4 + 1
        // = 5.
        Host.Run(3.1f);
        Assert.Equal(1, l.gm.wave);
        Assert.Equal("1 wave", l.uim.currentWave.text);
        Assert.Equal(5, l.zm.ZCounter.currentZombiesCount);
        Assert.Equal(4, l.zm.ZCounter.currentNZCount + (int)l.spawners[0].ZombiesToSpawn);
        Host.Run(8f);
        Assert.Equal(4, l.zm.ZCounter.currentNZCount);
        Assert.Equal(1, l.zm.ZCounter.currentFZCount);
        Assert.Equal(0, (int)l.spawners[0].ZombiesToSpawn);
        Assert.Equal(4, l.zm.ZArrays.NormalZombiesIn.Count(z => z != null && z.transform.parent == l.zm.InGamePos.NormalZombies.transform));
    }

    [Fact]
    public void Job04_killing_the_wave_completes_it_and_starts_a_larger_one()
    {
        Level l = Level.Build();
        // 11.5 s lets all five zombies of wave one spawn. KillAll must credit five kills and one
        // finished wave at once, and the wave-complete panel must show on the next frame.
        Host.Run(11.5f);
        int kills = PlayerStats.kills, waves = PlayerStats.waves;
        l.zaim.KillAll();
        Assert.Equal(kills + 5, PlayerStats.kills);
        Assert.Equal(waves + 1, PlayerStats.waves);
        Host.Step(F);
        Assert.True(Shows(l.uim.waveComplete));
        // The tank is taken from the pool before wave two starts. This checks that a zombie still
        // in the pool carries a max health of 320 once the new wave of ten, twice wave one's five,
        // is running.
        ZombieAi pooled = l.zm.ZArrays.TankZombiesOut[0].GetComponent<ZombieAi>();
        Host.Run(3.1f);
        Assert.Equal(2, l.gm.wave);
        Assert.Equal("2 wave", l.uim.currentWave.text);
        Assert.Equal(320, (int)pooled.maxHelath);
        Assert.Equal(10, l.zm.ZCounter.currentZombiesCount);
    }

    [Fact]
    public void Job05_zombie_goes_to_its_first_position_then_chases_and_faces_the_player()
    {
        Level l = Quiet();
        GameObject first = Level.Obj("First", null, 4, 0, 12);
        ZombieAi z = Spawn(l, l.zm.ZPrefabs.NormalZombies[0], 0, 12, first);
        Host.Run(0.1f);
        // While FirstDist is true the destination must be the first position object. Clearing it
        // must switch the destination to (0, 0, 5).
        Assert.Equal(first.transform.position, Destination(z));
        z.FirstDist = false;
        Host.Run(0.1f);
        Assert.Equal(new Vector3(0, 0, 5), Destination(z));
        // The loop runs at most 600 frames until the agent is within 1.1 of its destination. The
        // cap ends the test's wait even if it never arrives.
        for (int i = 0; i < 600 && z.agent.remainingDistance > 1.1f; i++)
            Host.Step(F);
        z.agent.Stop();
        // The agent is stopped so that only turning is left. The player is put one unit to the
        // side and one unit up, and the expected forward of (1, 0, 0) means the turn ignores the
        // height difference.
        l.player.transform.position = z.transform.position + new Vector3(1, 1, 0);
        Host.Step(F);
        Near(new Vector3(1, 0, 0), z.transform.forward);
    }

    [Fact]
    public void Job06_zombie_attack_breaks_a_shield_then_takes_health_and_spares_a_dead_player()
    {
        Level l = Quiet(s => s.playerChars.armour = 1);
        ZombieAi z = Spawn(l, l.zm.ZPrefabs.NormalZombies[0], 0, 7);
        Host.Run(3f);
        // Within 3 s the zombie spawned at z 7 must break the single shield and then take health.
        // The blood overlay alpha must follow (100 - health) / 100 to three decimals; for example,
        // health 60 gives 0.4.
        Assert.Equal(0, l.playerChars.armour);
        Assert.Equal(l.uim.shields[0].brokenSprite, l.uim.shields[0].image.sprite);
        Assert.InRange(l.playerChars.health, 1, 90);
        Assert.Equal((100 - l.playerChars.health) / 100f, l.uim.bloodScreen.color.a, 3);
        // The agent must stand still while attacking, yet health must keep falling over the next
        // two seconds.
        Assert.Equal(Vector3.zero, z.agent.velocity);
        int health = l.playerChars.health;
        Host.Run(2f);
        Assert.True(l.playerChars.health < health, "no hit once the zombie has stopped");
        // After the dead flag is set and 1.1 s passes for any running attack to end, every one of
        // the next 120 frames must show AttackType -1.
        l.playerChars.isDead = true;
        Host.Run(1.1f);
        for (int i = 0; i < 120; i++)
        {
            Host.Step(F);
            Assert.Equal(-1, z.anim.GetInteger("AttackType"));
        }
    }

    [Fact]
    public void Job07_hits_scale_by_body_part_score_and_kill_then_the_body_returns_to_the_pool()
    {
        Level l = Quiet();
        ZombieAi z = Spawn(l, l.zm.ZPrefabs.NormalZombies[0], 0, 12);
        // A 10-point hit on bc[0] must leave curHealth at 70 and award 10 points. The killing hit
        // on bc[1] must add 500 more, for 510 in total, and set a Death animation index from 0 to
        // 2.
        z.bc[0].GetComponent<HitDetect>().DoDamage(10);
        Assert.Equal(70, (int)z.curHealth);
        Assert.Equal(10, l.uim.GetPoints());
        z.bc[1].GetComponent<HitDetect>().DoDamage(100);
        Assert.True(z.isDiactivated);
        Assert.Equal(510, l.uim.GetPoints());
        Assert.InRange(z.anim.GetInteger("Death"), 0, 2);
        // The body must still be active at 4.9 s and gone by 5.1 s, which pins its return to the
        // pool between those two times.
        Host.Run(4.9f);
        Assert.True(z.gameObject.activeSelf);
        Host.Run(0.2f);
        Assert.False(z.gameObject.activeSelf);
        Assert.Equal(l.zm.OutOfGamePos.NormalZombies.transform, z.transform.parent);
        Assert.Contains(z.gameObject, l.zm.ZArrays.NormalZombiesOut);
    }

    [Fact]
    public void Job08_hit_hulk_winds_up_charges_and_explodes_on_the_player()
    {
        Level l = Quiet(s => s.playerChars.armour = 0);
        ZombieAi other = Spawn(l, l.zm.ZPrefabs.NormalZombies[0], 0.5f, 5.8f);
        // The sleeping bystander stays beside the player so that only the hulk's blast can hurt
        // it.
        other.Sleep(true);
        ZombieAi hulk = Spawn(l, l.zm.ZPrefabs.HulkZombies, 0, 14);
        // The hulk is hit for 1 damage every 0.35 s, at most ten times, until its AttackType turns
        // 2.
        for (int i = 0; i < 10 && hulk.anim.GetInteger("AttackType") != 2; i++)
        {
            Host.Run(0.35f);
            hulk.TakeDamage(1);
        }
        Assert.Equal(2, hulk.anim.GetInteger("AttackType"));
        // No one may be hurt during the next 1.4 s. After a further 3 s both the bystander and the
        // player, whose armour is 0, must have lost health.
        Host.Run(1.4f);
        Assert.Equal(100, (int)other.curHealth);
        Assert.Equal(100, l.playerChars.health);
        Host.Run(3f);
        Assert.True(other.curHealth < 100);
        Assert.True(l.playerChars.health < 100);
    }

    [Fact]
    public void Job09_zombies_break_the_planks_and_climb_in_one_at_a_time()
    {
        Level l = Level.Build();
        bool screamed = false;
        int mostClimbing = 0;
        // Runs 1500 frames of a full level. Each frame records whether any zombie is screaming and
        // the largest number at once that are alive with their agent disabled, which the test
        // counts as climbing; that number must be exactly 1. Afterwards the barricade's OML must
        // be activated and unlocked, and at least one living zombie must be past z 1.
        for (int i = 0; i < 25 * 60; i++)
        {
            Host.Step(F);
            screamed |= l.zaim.ZAI.Exists(z => z.anim.GetBool("Scream"));
            mostClimbing = System.Math.Max(mostClimbing, l.zaim.ZAI.Count(z => !z.isDiactivated && !z.agent.enabled));
        }
        Assert.True(l.barricade.OML.activated);
        Assert.False(l.barricade.isLockedForAI);
        Assert.True(screamed);
        Assert.Equal(1, mostClimbing);
        Assert.Contains(l.zaim.ZAI, z => !z.isDiactivated && z.transform.position.z > 1f);
    }

    [Fact]
    public void Job10_player_pays_to_slide_a_plank_back()
    {
        Level l = Quiet(s =>
        {
            // Three starting planks and a breakable window are set before the level starts. The
            // repair prompt is read from Texts[6].
            s.barricade.startPlanks = 3;
            s.barricade.haveBreakableWindow = true;
            s.barricade.BreakableWindow = Level.Obj("Glass", s.barricade.transform);
        });
        Do(l, "walk 0 1");
        Assert.Equal("Repair [50]", l.uim.Texts[6].GetComponent<TMP_Text>().text);
        Assert.True(l.uim.Texts[6].activeSelf);
        // With no points the press only shows the not-enough-points text. With 60 points the
        // repair costs 50 and leaves 10. Plank part 3 must show at once, while the baked copy
        // switches only after 2.1 s.
        Do(l, "InteractBtn");
        Assert.True(Shows(l.uim.notEnoughPointsText));
        l.uim.IncresePoints(60);
        Do(l, "InteractBtn");
        Assert.Equal(10, l.uim.GetPoints());
        Assert.True(l.barricade.Parts.transform.GetChild(3).gameObject.activeSelf);
        Host.Run(2.1f);
        Assert.True(l.barricade.Baked.transform.GetChild(3).gameObject.activeSelf);
        Assert.False(l.barricade.Baked.transform.GetChild(2).gameObject.activeSelf);

        // Four breaks are made, then 40 more points bring the total to exactly the 50 a repair
        // costs. Two further breaks happen during that repair, and after 2.1 s the window must be
        // shown and isRepearing cleared.
        for (int i = 0; i < 4; i++)
            l.barricade.BreakPlank();
        l.uim.IncresePoints(40);
        Do(l, "InteractBtn");
        l.barricade.BreakPlank();
        l.barricade.BreakPlank();
        Host.Run(2.1f);
        Assert.True(l.barricade.BreakableWindow.activeSelf);
        Assert.False(l.barricade.isRepearing);
    }

    [Fact]
    public void Job11_mystery_box_sells_a_random_gun_and_closes_when_it_is_taken()
    {
        Level l = Quiet();
        l.uim.IncresePoints(600);
        Do(l, "walk 5 10");
        Assert.Equal("Mystery box [500]", l.uim.Texts[1].GetComponent<TMP_Text>().text);
        Do(l, "InteractBtn");
        // Opening the box costs 500 of the 600 points, leaving 100. The point light must turn on.
        Assert.Equal(100, l.uim.GetPoints());
        Assert.True(l.box.pointLight.gameObject.activeSelf);
        Host.Run(3.5f);
        Assert.True(l.uim.Texts[2].activeSelf);
        Transform guns = l.box.gunsParent.transform;
        // Child 0 of the guns parent is skipped. Exactly one of the others must be active, and its
        // gunId is the gun the player must end up holding.
        int id = Enumerable.Range(1, guns.childCount - 1).Select(i => guns.GetChild(i)).Single(g => g.gameObject.activeSelf).GetComponent<AmmoBoxGun>().gunId;
        Do(l, "InteractBtn");
        Assert.Equal(id, l.gunMngr.carriedGuns[l.gunMngr.currentGun].id);
        // Taking the gun costs nothing more. 1.1 s later the cap must be back at its default
        // position and the light off.
        Assert.Equal(100, l.uim.GetPoints());
        Host.Run(1.1f);
        Near(l.box.defaultPosition, l.box.boxCap.transform.localPosition);
        Assert.False(l.box.pointLight.gameObject.activeSelf);
    }

    [Fact]
    public void Job12_way_is_bought_once_opens_and_activates_its_spawner()
    {
        Level l = Quiet();
        l.uim.IncresePoints(1600);
        Do(l, "walk -5 10");
        Assert.Equal("Open the way [750]", l.uim.Texts[5].GetComponent<TMP_Text>().text);
        Do(l, "InteractBtn");
        // Buying the way takes 750 of the 1600 points, leaving 850. The way's spawner must be
        // enabled right away, and its block meshes hidden after 3.1 s.
        Assert.Equal(850, l.uim.GetPoints());
        Assert.True(l.waySpawner.EnableOnStart);
        Host.Run(3.1f);
        Assert.False(l.way.BlockMeshes.activeSelf);
        // Walking away and back re-enters the trigger. The prompt must stay hidden, and another
        // press must leave the points at 850.
        Do(l, "walk 0 5");
        Do(l, "walk -5 10");
        Assert.False(l.uim.Texts[5].activeSelf);
        Do(l, "InteractBtn");
        Assert.Equal(850, l.uim.GetPoints());
    }

    [Fact]
    public void Job13_wall_guns_get_the_guns_and_sell_them()
    {
        Level l = Quiet();
        WallGun[] guns = l.wgm.WhiteGunsArray;
        // The wall guns must have ids 2, 3 and 4 in any order, and each sprite must be the icon of
        // the gun with the same id.
        Assert.Equal(new[] { 2, 3, 4 }, guns.Select(g => g.gunId).OrderBy(i => i));
        foreach (WallGun g in guns)
            Assert.Equal(l.gunMngr.Guns.First(c => c.id == g.gunId).icon, g.SR.sprite);
        WallGun first = guns[0];
        Do(l, "walk 10 0");
        Assert.Equal("Buy " + first.gunName + " cost: [" + first.gunCost + "]", l.uim.Texts[3].GetComponent<TMP_Text>().text);
        // Giving exactly gunCost points means a purchase leaves 0. The bought gun must go into
        // slot 1 of carriedGuns and its name must show.
        l.uim.IncresePoints(first.gunCost);
        Do(l, "InteractBtn");
        Assert.Equal(0, l.uim.GetPoints());
        Assert.Equal(first.gunId, l.gunMngr.carriedGuns[1].id);
        Assert.Equal(first.gunName, l.uim.gunNameText.text);
    }

    [Fact]
    public void Job14_change_guns_panel_shows_the_guns_carried_and_a_button_switches()
    {
        Level l = Quiet();
        // Taking gun 3 from the box gives the player two guns. The panel must show button 1 but
        // not button 2, and gun 0's ammo must read "10/50".
        l.gunMngr.TakeGunFromBox(3);
        Do(l, "SwtichWeaponBtn");
        Assert.True(l.uim.ChangeBtns[1].BtnGo.activeSelf);
        Assert.False(l.uim.ChangeBtns[2].BtnGo.activeSelf);
        Assert.Equal("10/50", l.uim.ChangeBtns[0].AmmoText.text);
        // Down alone only tints the button. Click then selects gun 0, refreshes the ammo and name
        // texts, hides the current gun's button and sets its resting colour.
        TouchControlsKit.TCKInput.SetAction("Gun1Btn", TouchControlsKit.EActionEvent.Down);
        Host.Step(F);
        Assert.Equal(new Color32(236, 230, 0, 180), (Color32)l.uim.ChangeBtns[0].Image.color);
        TouchControlsKit.TCKInput.SetAction("Gun1Btn", TouchControlsKit.EActionEvent.Click);
        Host.Step(F);
        Assert.Equal(0, l.gunMngr.currentGun);
        Assert.Equal("10/50", l.uim.ammoCountText.text);
        Assert.Equal("pistol", l.uim.gunNameText.text);
        Assert.False(l.uim.ChangeBtns[0].BtnGo.activeSelf);
        Assert.Equal(new Color32(236, 142, 0, 255), l.uim.ChangeBtns[0].currentColor);
    }

    [Fact]
    public void Job15_grenade_hurts_the_zombies_near_it_until_none_are_left()
    {
        Level l = Quiet(s => s.gunMngr.grenades = 1);
        // Both zombies sleep so they stay where they are put. The grenade must finish the one at
        // (0, 1) and spare the one at (8, 1). A second press with none left must show the
        // no-grenades message.
        ZombieAi near = Spawn(l, l.zm.ZPrefabs.NormalZombies[0], 0, 1);
        ZombieAi far = Spawn(l, l.zm.ZPrefabs.NormalZombies[0], 8, 1);
        near.Sleep(true);
        far.Sleep(true);
        Do(l, "GrndBtn");
        Assert.Equal("0", l.uim.greanadeCountText.text);
        Assert.True(near.isDiactivated);
        Assert.False(far.isDiactivated);
        Do(l, "GrndBtn");
        Assert.True(Shows(l.uim.noGrenadesToThrow));
    }

    [Fact]
    public void Job16_pause_stops_zombies_and_clock_and_resume_or_kill_all_follow()
    {
        Level l = Quiet();
        ZombieAi z = Spawn(l, l.zm.ZPrefabs.NormalZombies[0], 0, 14);
        // Half a second lets the zombie start moving. After pausing, its position must stay frozen
        // for 1 s with timeScale and animator speed at 0.
        Host.Run(0.5f);
        Do(l, "PauseBtn");
        Vector3 at = z.transform.position;
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0f, z.anim.speed);
        Assert.True(l.uim.PauseMenu.activeSelf);
        Assert.False(l.uim.GamePlayMenu.activeSelf);
        Assert.Equal(l.uim.ams_pause, l.uim.AM.snapshot);
        Host.Run(1f);
        Assert.Equal(at, z.transform.position);
        // PauseAll(false) must restore animator speed 1 and movement, and KillAll must still
        // deactivate the zombie afterwards.
        l.zaim.PauseAll(false);
        Host.Run(0.5f);
        Assert.NotEqual(at, z.transform.position);
        Assert.Equal(1f, z.anim.speed);
        l.zaim.KillAll();
        Assert.True(z.isDiactivated);
    }

    [Fact]
    public void Job17_points_popups_and_fading_texts()
    {
        Level l = Quiet();
        // 50 added and 20 taken must leave 30, with "+50" shown in the first popup text.
        // CurrentWaveDisapear(3, 1f) must show "3 wave" on the next frame and hide it within 2.5
        // s.
        l.uim.IncresePoints(50);
        Assert.Equal("50", l.uim.pointsText.text);
        Assert.Equal("+50", l.uim.IncreasePointsTexts[0].text);
        Assert.True(l.uim.IncreasePointsTexts[0].gameObject.activeSelf);
        l.uim.DecresePoints(20);
        Assert.Equal("30", l.uim.pointsText.text);
        l.uim.CurrentWaveDisapear(3, 1f);
        Host.Step(F);
        Assert.True(Shows(l.uim.currentWave));
        Assert.Equal("3 wave", l.uim.currentWave.text);
        Host.Run(2.5f);
        Assert.False(Shows(l.uim.currentWave));
    }

    [Fact]
    public void Job18_entering_a_zone_hides_the_renderers_outside_it()
    {
        // Builds the culling setup without a level: three static renderers, two dynamic ones and
        // two box renderers.
        OcclusionCullingMain ocm = new GameObject("OCM").AddComponent<OcclusionCullingMain>();
        ocm.AllObjects = Renderers<MeshRenderer>(3);
        ocm.AllObjectsDynamic = Renderers<MeshRenderer>(2);
        ocm.AllBoxes = Renderers<SkinnedMeshRenderer>(2);
        OcclusionCullingTrigger zone = Zone(ocm, 0, true, ocm.AllObjects[0]);
        OcclusionCullingTrigger dynamicZone = Zone(ocm, 10, false, ocm.AllObjectsDynamic[1]);
        dynamicZone.OCB = dynamicZone.gameObject.AddComponent<OcclusionCulling_boxes>();
        dynamicZone.OCB.OCM = ocm;
        dynamicZone.OCB.VisibleObjects = new[] { ocm.AllBoxes[1] };
        // The player is tagged and given a collider, and one frame runs with it at z 20, outside
        // both zones, before it moves in.
        GameObject player = Level.Obj("Player", null, 0, 0, 20);
        player.tag = "Player";
        player.AddComponent<CapsuleCollider>();
        Host.Step(F);
        player.transform.position = new Vector3(0, 0, 0);
        Host.Step(F);
        // Entering the static zone at x 0 must leave only AllObjects[0] on and not touch the
        // dynamic renderers.
        Assert.Equal(new[] { true, false, false }, ocm.AllObjects.Select(r => r.enabled));
        Assert.Equal(new[] { true, true }, ocm.AllObjectsDynamic.Select(r => r.enabled));
        player.transform.position = new Vector3(10, 0, 0);
        Host.Step(F);
        // Entering the dynamic zone at x 10 must show only AllObjectsDynamic[1] and, through its
        // OcclusionCulling_boxes, only AllBoxes[1].
        Assert.Equal(new[] { false, true }, ocm.AllObjectsDynamic.Select(r => r.enabled));
        Assert.Equal(new[] { false, true }, ocm.AllBoxes.Select(r => r.enabled));
        // A renderer turned on by hand must stay on when the static zone is entered again.
        ocm.AllObjects[1].enabled = true;
        player.transform.position = new Vector3(0, 0, 0);
        Host.Step(F);
        Assert.True(ocm.AllObjects[1].enabled);
    }

    internal static T[] Renderers<T>(int count) where T : Renderer
    {
        // Makes count new objects named "Renderer 0" onward, each with one added T, returned in
        // index order.
        return Enumerable.Range(0, count).Select(i => new GameObject("Renderer " + i).AddComponent<T>()).ToArray();
    }

    internal static OcclusionCullingTrigger Zone(OcclusionCullingMain ocm, float x, bool isStatic, params MeshRenderer[] visible)
    {
        // Puts a trigger box at x on the ground, linked to ocm, with the given visible renderers.
        // isStatic decides whether it is treated as a static or a dynamic zone.
        GameObject go = Level.Obj("Zone", null, x, 0, 0);
        go.AddComponent<BoxCollider>().isTrigger = true;
        OcclusionCullingTrigger t = go.AddComponent<OcclusionCullingTrigger>();
        t.OCM = ocm;
        t.isStatic = isStatic;
        t.VisibleObjects = visible;
        return t;
    }

    [Fact]
    public void Job19_sound_players_play_a_clip_of_theirs()
    {
        GameObject go = new GameObject("Sounds");
        RandomSoundPlayer rsp = Level.Sound(go);
        // PlaySound must play a clip from ClipsArray, and PlaySound(true) must replay
        // lastSounds[0].
        rsp.PlaySound();
        Assert.Contains(rsp.AS.clip, rsp.ClipsArray);
        Assert.True(rsp.AS.isPlaying);
        rsp.PlaySound(true);
        Assert.Equal(rsp.lastSounds[0], rsp.AS.clip);
        DoDamageSoundPlay damage = go.AddComponent<DoDamageSoundPlay>();
        damage.AS = go.AddComponent<AudioSource>();
        damage.ClipsArray = new[] { new AudioClip() };
        damage.PlayDamage();
        Assert.Equal(damage.ClipsArray[0], damage.AS.clip);
        AttackCheck ac = go.AddComponent<AttackCheck>();
        // The first PlayFootSteps runs with rsp unset and must not throw. After damage is
        // assigned, a step must play one of its clips.
        ac.PlayFootSteps();
        ac.rsp = damage;
        ac.PlayFootSteps();
        Assert.Contains(damage.AS.clip, damage.ClipsArray);
    }

    [Fact]
    public void Job20_walker_shows_itself_walks_to_its_point_hides_and_goes_back()
    {
        GameObject go = Level.Obj("Walker", null, 0, 0, 0);
        SimpleWalkToPoint w = go.AddComponent<SimpleWalkToPoint>();
        w.anim = go.AddComponent<Animator>();
        w.mesh = go.AddComponent<SkinnedMeshRenderer>();
        w.posToGo = Level.Obj("Point", null, 0, 0, 10).transform;
        // The walker is given a 1 s duration and a period of 2 to 3. It must be hidden after the
        // first frame, and visible part way along at 2.5 s with Speed 3. It must be hidden again
        // and back at the origin 0.6 s later. With a 3 s duration it must still be within z 0 to 1
        // after 3 s.
        w.durationTime = 1f;
        w.minPeriod = 2;
        w.maxPeriod = 3;
        Host.Step(F);
        Assert.False(w.mesh.enabled);
        Host.Run(2.5f);
        Assert.True(w.mesh.enabled);
        Assert.InRange(go.transform.position.z, 1f, 9.9f);
        Assert.Equal(3f, w.anim.GetFloat("Speed"));
        Host.Run(0.6f);
        Assert.False(w.mesh.enabled);
        Near(Vector3.zero, go.transform.position);
        w.durationTime = 3f;
        Host.Run(3f);
        Assert.InRange(go.transform.position.z, 0f, 1f);
    }

    [Fact]
    public void Job21_navigation_debugger_draws_the_path_while_there_is_one()
    {
        GameObject go = new GameObject("Agent");
        NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
        NavigationDebugger nd = go.AddComponent<NavigationDebugger>();
        // agentToDebug is not public, so it is set by reflection with NonPublic and Instance
        // flags. Renaming that field breaks this test at run time, not at compile time.
        typeof(NavigationDebugger).GetField("agentToDebug", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(nd, agent);
        LineRenderer line = go.GetComponent<LineRenderer>();
        Host.Step(F);
        Assert.False(line.enabled);
        agent.SetDestination(new Vector3(0, 0, 5));
        Host.Step(F);
        Assert.True(line.enabled);
        // A straight path has two corners, and the second must be the destination. Disabling the
        // agent must hide the line again.
        Assert.Equal(2, line.positionCount);
        Assert.Equal(new Vector3(0, 0, 5), line.GetPosition(1));
        agent.enabled = false;
        Host.Step(F);
        Assert.False(line.enabled);
    }

    [Fact]
    public void Job22_paused_spawner_keeps_the_time_left_to_its_next_spawn()
    {
        Level l = Quiet();
        ZombieSpawner s = l.spawners[0];
        // Three zombies are queued, and one must be spawned by 2.1 s.
        s.ZombiesToSpawn = 3;
        Host.Run(2.1f);
        Assert.Equal(2, (int)s.ZombiesToSpawn);
        Host.Run(1f);
        // One more second runs before the 5 s pause, during which the queue must not move. After
        // resuming, 0.8 s is not enough and 1.0 s is. This can only hold if the time left to the
        // next spawn was kept through the pause rather than counted down or reset.
        s.pause = true;
        Host.Run(5f);
        Assert.Equal(2, (int)s.ZombiesToSpawn);
        s.pause = false;
        Host.Run(0.8f);
        Assert.Equal(2, (int)s.ZombiesToSpawn);
        Host.Run(0.2f);
        Assert.Equal(1, (int)s.ZombiesToSpawn);
    }
}
