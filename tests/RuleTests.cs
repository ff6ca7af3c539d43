/*
 * Checks single rules of the game's managers, one test each. Most tests build the level through
 * Quiet, drive it with public calls, Do commands and Host stepping, then assert on pool arrays,
 * counters, UI text, transforms and active flags. The spawner, occlusion and wall-gun tests build
 * bare GameObjects instead. Tests read shared static values such as PlayerStats.waves and
 * Settings.language, which the base constructor resets before each test.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on.</summary>
public class RuleTests : SceneTest
{
    [Fact]
    public void ZombieManager_refusals_leave_the_arrays_despawn_parks_and_hp_reaches_only_the_pool()
    {
        Level l = Quiet();
        ZombieManager.ZombieArrays a = l.zm.ZArrays;
        // A bare prefab of the Exploding class; the spawn request for it is expected to fail.
        ZombieAi exploding = Host.Prefab(new GameObject("Exploding")).AddComponent<ZombieAi>();
        exploding.ZombieClass = ZombieAi.ClassOfZombie.Exploding;
        Assert.False(l.zm.RequestToSpawnZombie(exploding, Vector3.zero, null));

        // Snapshot of the hulk pool taken before the refused request, so the Equal below proves
        // the refusal moved nothing.
        GameObject[] hulks = (GameObject[])a.HulkZombiesOut.Clone();
        // Occupying the first two HulkZombiesIn slots makes the next hulk request fail; the Out
        // array, the parent under OutOfGamePos and the hulk counter must then be unchanged.
        a.HulkZombiesIn[0] = a.HulkZombiesIn[1] = new GameObject("Taken");
        Assert.False(l.zm.RequestToSpawnZombie(hulks[0].GetComponent<ZombieAi>(), Vector3.zero, null));
        Assert.Equal(hulks, a.HulkZombiesOut);
        Assert.Equal(l.zm.OutOfGamePos.HulkZombies.transform, hulks[0].transform.parent);
        Assert.Equal(0, l.zm.ZCounter.currentHZCount);

        ZombieAi inGame = Spawn(l, l.zm.ZPrefabs.NormalZombies[0], 0, 12);
        // The extra 50 reaches only pooled zombies: the one already in game keeps 100, while every
        // non-null pooled normal zombie goes to 150 (100 + 50).
        l.zm.IncreseZombieHp(ZombieAi.ClassOfZombie.Normal, 50);
        Assert.Equal(100, (int)inGame.maxHelath);
        Assert.All(a.NormalZombiesOut.Where(z => z != null), z => Assert.Equal(150, (int)z.GetComponent<ZombieAi>().maxHelath));
        // Despawning parks the zombie at local origin under OutOfGamePos.NormalZombies; a second
        // despawn of the same zombie is refused.
        Assert.True(l.zm.RequestToDeSpawnZombie(inGame));
        Assert.Equal(Vector3.zero, inGame.transform.localPosition);
        Assert.Equal(l.zm.OutOfGamePos.NormalZombies.transform, inGame.transform.parent);
        Assert.False(l.zm.RequestToDeSpawnZombie(inGame));
    }

    [Fact]
    public void ZombieManager_completes_a_wave_only_when_the_count_reaches_exactly_zero()
    {
        // Setup runs before the first two frames, so the cap of 1 and the relabelled clone of the
        // fast prefab are in place when the pools fill.
        Level l = Quiet(s =>
        {
            s.zm.ZCounter.maxEZombieCount = 1;
            s.zm.ZPrefabs.ExplodingZombies = Host.Prefab(Object.Instantiate(s.zm.ZPrefabs.FastZombies, null));
            s.zm.ZPrefabs.ExplodingZombies.GetComponent<ZombieAi>().ZombieClass = ZombieAi.ClassOfZombie.Exploding;
        });
        ZombieAi z = l.zm.ZArrays.NormalZombiesOut[0].GetComponent<ZombieAi>();
        // Starts a wave whose counts total 2; the two kills below are meant to bring it to exactly
        // zero.
        l.zm.StartWave(new[] { 0, 0, 0, 0, 2 });
        int waves = PlayerStats.waves;
        // One kill of two leaves the wave open, so PlayerStats.waves is unchanged.
        l.zm.ZombieKilled(Spawn(l, l.zm.ZPrefabs.ExplodingZombies, 0, 12));
        Assert.Equal(waves, PlayerStats.waves);
        // The second kill, of a pooled normal zombie that was never spawned, completes the wave:
        // waves rises by one and waveComplete shows.
        l.zm.ZombieKilled(z);
        Assert.Equal(waves + 1, PlayerStats.waves);
        Assert.True(Shows(l.uim.waveComplete));
        // Killing z again drives the normal counter from 0 to -2 without a second completion,
        // because completion needs the count to be exactly zero.
        l.zm.ZombieKilled(z);
        Assert.Equal(waves + 1, PlayerStats.waves);
        Assert.Equal(-2, l.zm.ZCounter.currentNZCount);
    }

    [Fact]
    public void SpawnersManager_shares_counts_exactly_over_active_spawners_and_a_lone_one_takes_all()
    {
        GameObject normal = Host.Prefab(new GameObject("Normal"));
        normal.AddComponent<ZombieAi>();
        GameObject fast = Host.Prefab(new GameObject("Fast"));
        fast.AddComponent<ZombieAi>().ZombieClass = ZombieAi.ClassOfZombie.Fast;
        ZombieSpawnersManager zsm = new GameObject("ZSM").AddComponent<ZombieSpawnersManager>();
        zsm.ZS = new[] { normal, normal, normal, fast }.Select((p, i) =>
        {
            ZombieSpawner s = new GameObject("Spawner").AddComponent<ZombieSpawner>();
            s.ZombiePrefabs = new[] { p };
            s.TimeSpawn = 1000f;
            // Spawner 2 stays disabled, so spawners 0, 1 (normal) and 3 (fast) are the active
            // ones.
            s.EnableOnStart = i != 2;
            return s;
        }).ToArray();
        // The fast spawner starts at 5, so the 3 asserted later shows the new count replaced the
        // old one.
        zsm.ZS[3].ZombiesToSpawn = 5;
        Host.Step(F);
        zsm.SetZombiesToSpawn(new[] { 7, 3, 0, 0, 0 });
        Host.Run(2f);
        // The 7 normal zombies split over the two active normal spawners with none lost in the
        // split; the disabled spawner gets 0 and the lone fast spawner takes all 3.
        Assert.Equal(7, zsm.ZS[0].ZombiesToSpawn + zsm.ZS[1].ZombiesToSpawn);
        Assert.Equal(0, (int)zsm.ZS[2].ZombiesToSpawn);
        Assert.Equal(3, (int)zsm.ZS[3].ZombiesToSpawn);
        // Re-sorting must keep the normal total at 7.
        zsm.SortZombies(true);
        Host.Run(2f);
        Assert.Equal(7, zsm.ZS[0].ZombiesToSpawn + zsm.ZS[1].ZombiesToSpawn);
        zsm.SetZombiesToSpawn(new[] { 2, 1, 0, 0, 0 });
        zsm.SetZombiesToSpawn(new[] { 1, 0, 0, 0, 0 });
        Host.Run(2f);
        // Expected totals after both calls: normals 7 + 2 + 1 = 10, and the fast spawner ends at
        // 1.
        Assert.Equal(10, zsm.ZS[0].ZombiesToSpawn + zsm.ZS[1].ZombiesToSpawn);
        Assert.Equal(1, (int)zsm.ZS[3].ZombiesToSpawn);
    }

    [Fact]
    public void ZombieAi_ignores_hits_once_dead_pays_headshots_and_retries_a_refused_despawn()
    {
        Level l = Quiet();
        ZombieAi z = Spawn(l, l.zm.ZPrefabs.NormalZombies[0], 0, 12);
        // A 1000-damage headshot kills: points reach 600 and the HeadShotDead source plays.
        z.TakeDamage(1000, true);
        Assert.Equal(600, l.uim.GetPoints());
        Assert.True(z.HeadShotDead.AS.isPlaying);
        // A hit on a dead zombie pays nothing and leaves health at -1.
        z.TakeDamage(1000, true);
        Assert.Equal(600, l.uim.GetPoints());
        Assert.Equal(-1, (int)z.curHealth);

        GameObject[] pool = l.zm.ZArrays.NormalZombiesOut;
        // Filling the first empty pool slot makes the zombie's despawn be refused.
        pool[System.Array.IndexOf(pool, null)] = new GameObject("Taken");
        // Still active after 5.1 s; after another 5 s it is inactive but still parented under
        // InGamePos, so the retry ran without parking it.
        Host.Run(5.1f);
        Assert.True(z.gameObject.activeSelf);
        Host.Run(5f);
        Assert.False(z.gameObject.activeSelf);
        Assert.Equal(l.zm.InGamePos.NormalZombies.transform, z.transform.parent);
    }

    [Fact]
    public void ZombieAIManager_UpdatePath_sends_to_the_player_at_most_every_two_seconds()
    {
        Level l = Quiet();
        ZombieAi z = Spawn(l, l.zm.ZPrefabs.NormalZombies[0], 0, 12);
        z.Sleep(true);
        // The per-zombie call sends at once, to the player's spot at ground height, (0,0,5).
        l.zaim.UpdatePath(z);
        Assert.Equal(new Vector3(0, 0, 5), Destination(z));
        l.player.transform.position = new Vector3(3, 1, 5);
        // Within two seconds the no-argument call keeps the old destination although the player
        // moved; after 2.1 s it gives (3,0,5), with y at 0 rather than the player's 1.
        l.zaim.UpdatePath();
        Assert.Equal(new Vector3(0, 0, 5), Destination(z));
        Host.Run(2.1f);
        l.zaim.UpdatePath();
        Assert.Equal(new Vector3(3, 0, 5), Destination(z));
    }

    [Fact]
    public void Barricade_clamps_its_planks_charges_no_repair_when_whole_and_opens_at_the_last_plank()
    {
        // Asking for 9 planks with four plank children: child 3 active shows the count is clamped
        // to 4.
        Level l = Quiet(s => s.barricade.startPlanks = 9);
        Assert.True(l.barricade.Baked.transform.GetChild(3).gameObject.activeSelf);
        Assert.False(l.barricade.OML.activated);
        l.uim.IncresePoints(100);
        Do(l, "walk 0 1");
        // On a whole barricade the repair prompt stays hidden and interacting leaves the 100
        // points untouched.
        Assert.False(l.uim.Texts[6].activeSelf);
        Do(l, "InteractBtn");
        Assert.Equal(100, l.uim.GetPoints());
        // Each break from 4 down to 1 plank leaves child i-1 active and the link off.
        for (int i = 3; i > 0; i--)
        {
            l.barricade.BreakPlank();
            Assert.True(l.barricade.Baked.transform.GetChild(i - 1).gameObject.activeSelf);
            Assert.False(l.barricade.OML.activated);
        }
        // The last plank opens the way: link activated, AI lock off, particles playing and the
        // first break sound loaded.
        l.barricade.BreakPlank();
        Assert.True(l.barricade.OML.activated);
        Assert.False(l.barricade.isLockedForAI);
        Assert.True(l.barricade.Particles.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(l.barricade.BreakSound.lastSounds[0], l.barricade.BreakSound.AS.clip);
        // Breaking an open barricade leaves all four plank children inactive.
        l.barricade.BreakPlank();
        Assert.All(Enumerable.Range(0, 4), i => Assert.False(l.barricade.Baked.transform.GetChild(i).gameObject.activeSelf));
    }

    [Fact]
    public void AmmoBox_closes_by_itself_when_the_gun_is_not_taken_and_can_be_bought_again()
    {
        Level l = Quiet();
        l.uim.IncresePoints(500);
        Do(l, "walk 5 10");
        Do(l, "InteractBtn");
        // After the 3.5 s opening and the 15 s offer, the 500 points are spent and, with the gun
        // never taken, only one gun is carried.
        Host.Run(3.5f + 15f);
        Assert.Equal(0, l.uim.GetPoints());
        Assert.Single(l.gunMngr.carriedGuns);
        // 1.1 s later the cap is back at defaultPosition, the light is off and the box prompt
        // shows again; with 0 points a second try shows notEnoughPointsText.
        Host.Run(1.1f);
        Near(l.box.defaultPosition, l.box.boxCap.transform.localPosition);
        Assert.False(l.box.pointLight.gameObject.activeSelf);
        Assert.True(l.uim.Texts[1].activeSelf);
        Do(l, "InteractBtn");
        Assert.True(Shows(l.uim.notEnoughPointsText));
    }

    [Fact]
    public void UIManager_prices_languages_fades_ammo_bar_shields_and_overlapping_messages()
    {
        Level l = Quiet();
        // Prompt text comes from the slot's name and the price: slot 1 with 123 gives "Mystery box
        // [123]".
        l.uim.ShowInteractBtn(true, 1, 123);
        Assert.Equal("Mystery box [123]", l.uim.Texts[1].GetComponent<TMP_Text>().text);
        Assert.True(l.uim.InteractBtn.activeSelf);
        l.uim.ShowInteractBtn(false, 1);
        Assert.False(l.uim.InteractBtn.activeSelf);

        // Switching language changes both the wave text, which carries the BangersRu font tag, and
        // the purchase prompt.
        Settings.language = SystemLanguage.Russian;
        l.uim.CurrentWaveDisapear(4, 1f);
        Assert.Contains("4<font=\"BangersRu SDF\"> волна", l.uim.currentWave.text);
        l.uim.ShowInteractBtn(true, 3, 1000, "ak");
        Assert.StartsWith("Купить ", l.uim.Texts[3].GetComponent<TMP_Text>().text);
        Assert.EndsWith(": [1000]", l.uim.Texts[3].GetComponent<TMP_Text>().text);

        l.uim.GunNameDisapear("ak", 1f);
        Host.Run(1f);
        // Starting a second name fade one second into the first restarts it: a frame later alpha
        // is above 0.9, and 2.5 s later the text is hidden.
        l.uim.GunNameDisapear("mka", 1f);
        Host.Step(F);
        Assert.True(l.uim.gunNameText.color.a > 0.9f);
        Host.Run(2.5f);
        Assert.False(Shows(l.uim.gunNameText));

        // Expected from (30, 12, 90): text "12/90" and a bar fill of 0.6.
        l.uim.UIAmmoUpdate(30, 12, 90);
        Assert.Equal("12/90", l.uim.ammoCountText.text);
        Assert.Equal(0.6f, l.uim.healthBar.fill, 3);
        // Two shields fill the first two of three icons.
        l.uim.UpdateShields(2);
        Assert.Equal(new[] { true, true, false }, l.uim.shields.Select(s => s.image.sprite == s.filledSprite));

        // The grenade message started second hides the points message, so only noGrenadesToThrow
        // shows.
        l.uim.NotEnoughPointsDisapear(5f);
        l.uim.NotEnoughGrenadesDisapear(5f);
        Assert.False(Shows(l.uim.notEnoughPointsText));
        Assert.True(Shows(l.uim.noGrenadesToThrow));
    }

    [Fact]
    public void PlayerChars_breaks_shields_before_health_and_takes_nothing_once_dead()
    {
        Level l = Quiet(s => s.playerChars.armour = 1);
        // One armour point absorbs the 30 hit, so health stays at 100; the 60 and 40 hits then
        // kill the player.
        l.playerChars.TakeDamage(30);
        Assert.Equal(100, l.playerChars.health);
        l.playerChars.TakeDamage(60);
        l.playerChars.TakeDamage(40);
        Assert.True(l.playerChars.isDead);
        Assert.Equal(0, l.playerChars.health);
        // Damage after death leaves health at 0.
        l.playerChars.TakeDamage(40);
        Assert.Equal(0, l.playerChars.health);
    }

    [Fact]
    public void OcclusionCullingMain_refuses_the_same_zone_twice_per_kind_and_leaves_out_the_visible()
    {
        OcclusionCullingMain ocm = new GameObject("OCM").AddComponent<OcclusionCullingMain>();
        ocm.AllObjects = JobTests.Renderers<MeshRenderer>(5);
        OcclusionCullingTrigger a = JobTests.Zone(ocm, 0, true), b = JobTests.Zone(ocm, 5, true);
        // The result is every listed renderer minus the visible ones; a visible renderer not in
        // AllObjects is ignored.
        Assert.Equal(ocm.AllObjects.Skip(2), ocm.GetObjectsToDisable(new[] { ocm.AllObjects[0], ocm.AllObjects[1], new GameObject().AddComponent<MeshRenderer>() }));
        Assert.True(ocm.RequestToDisable(a));
        // A repeat request for the same zone is refused; passing true is the other kind and is
        // accepted; after zone b, zone a is accepted again.
        Assert.False(ocm.RequestToDisable(a));
        Assert.True(ocm.RequestToDisable(a, true));
        Assert.True(ocm.RequestToDisable(b));
        Assert.True(ocm.RequestToDisable(a));
    }

    [Fact]
    public void WhiteGunsManager_keeps_the_first_sprite_and_leaves_slots_beyond_the_ids()
    {
        WhiteGunsManager wgm = new GameObject("WGM").AddComponent<WhiteGunsManager>();
        // Three wall guns, all with id 9, so any left at 9 received no setup.
        wgm.WhiteGunsArray = Enumerable.Range(0, 3).Select(i =>
        {
            GameObject go = new GameObject("WallGun");
            WallGun wg = go.AddComponent<WallGun>();
            wg.SR = go.AddComponent<SpriteRenderer>();
            wg.gunId = 9;
            return wg;
        }).ToArray();
        Sprite first = new Sprite(), second = new Sprite(), other = new Sprite();
        wgm.AddSprite(first, 2);
        // A second sprite for id 2 is ignored and the first stays.
        wgm.AddSprite(second, 2);
        wgm.AddSprite(other, 3);
        // Two ids for three slots: one slot keeps id 9 and no sprite, while RandomArray still
        // holds 3 distinct values.
        wgm.SetupStartWhiteGuns(new[] { 2, 3 }, new[] { "a", "b" }, new[] { 10, 20 }, new[] { 1, 2 });
        Assert.Equal(first, wgm.WhiteGunsArray.Single(g => g.gunId == 2).SR.sprite);
        WallGun left = wgm.WhiteGunsArray.Single(g => g.gunId == 9);
        Assert.Null(left.SR.sprite);
        Assert.Equal(3, wgm.RandomArray.Distinct().Count());
    }

    [Fact]
    public void GunMngr_replaces_the_current_gun_when_full_and_ignores_empty_slots()
    {
        Level l = Quiet();
        l.gunMngr.TakeGunFromBox(2);
        l.gunMngr.TakeGunFromBox(3);
        // Three guns are carried, so taking gun 4 replaces the current slot 1: ids become 1, 4, 3
        // and currentGun stays 1.
        l.gunMngr.SwitchGun(1);
        l.gunMngr.TakeGunFromBox(4);
        Assert.Equal(new[] { 1, 4, 3 }, l.gunMngr.carriedGuns.Select(g => g.id));
        Assert.Equal(1, l.gunMngr.currentGun);
        l.gunMngr.TakeGunFromBox(42);
        l.gunMngr.SwitchGun(2);
        // Slot 3 does not exist, so currentGun stays at slot 2, whose gun is shown as "ak".
        l.gunMngr.SwitchGun(3);
        Assert.Equal(2, l.gunMngr.currentGun);
        Assert.Equal("ak", l.uim.gunNameText.text);
    }
}
