/*
 * Gives every test a fresh host, a random seed of 7 and English text, plus helpers to build the
 * quiet level, run console commands, spawn a zombie and find it again, read a path destination and
 * test visibility. Parallel runs are switched off because all tests share one static host and
 * static settings.
 */
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets an empty scene, a fixed random seed and English.</summary>
public abstract class SceneTest
{
    /// <summary>
    /// One frame at 60 frames per second.
    /// </summary>
    protected const float F = 1f / 60f;

    protected SceneTest()
    {
        Host.Reset();
        UnityEngine.Random.InitState(7);
        Settings.language = SystemLanguage.English;
    }

    /// <summary>The level with no waves, after its first two frames (pools filled, zombies started).</summary>
    protected static Level Quiet(Action<Level> setup = null)
    {
        Level l = Level.Build();
        // Disabling the game manager keeps waves from starting; setup then runs before the two
        // frames that fill the pools and start the zombies.
        l.gm.enabled = false;
        setup?.Invoke(l);
        Host.Step(F);
        Host.Step(F);
        return l;
    }

    protected static void Do(Level l, string command)
    {
        Assert.True(Program.Command(l, command.Split(' ')));
    }

    protected static ZombieAi Spawn(Level l, GameObject prefab, float x, float z, GameObject first = null)
    {
        Vector3 at = new Vector3(x, 0, z);
        Assert.True(l.zm.RequestToSpawnZombie(prefab.GetComponent<ZombieAi>(), at, first));
        // Finds the new zombie as an active one within 1e-4 of the requested spot; yields null if
        // none matches.
        return l.zaim.ZAI.Find(a => !a.isDiactivated && Vector3.Distance(a.transform.position, at) < 1e-4f);
    }

    protected static Vector3 Destination(ZombieAi z)
    {
        // The destination is the last corner of the agent's current path.
        return z.agent.path.corners[z.agent.path.corners.Length - 1];
    }

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", was " + actual);
    }

    protected static bool Shows(TMPro.TMP_Text t)
    {
        // Counts as shown only when active in the hierarchy with non-zero alpha, so a fully faded
        // text counts as hidden.
        return t.gameObject.activeInHierarchy && t.color.a > 0;
    }
}
