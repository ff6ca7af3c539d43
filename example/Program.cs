/*
 * Drives the built level from standard input. Main resets the host, builds the level and steps one
 * frame so every Start runs, then prints the screen. Each non-empty line is echoed and handed to
 * Command, which turns it into input and frames. A recognised command is followed by a screen
 * line; an unknown one gets an error line and no screen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using TouchControlsKit;
using UnityEngine;

/// <summary>
/// Plays the engine's part: builds the level, runs frames of 1/60 s and reads the player's
/// commands from standard input, one a line, printing the screen after each.
/// </summary>
public static class Program
{
    const float Frame = 1f / 60f;
    /// <summary>
    /// Only these exact names are sent as button presses; anything else falls through to the other
    /// commands.
    /// </summary>
    static readonly string[] Buttons = { "InteractBtn", "Gun1Btn", "Gun2Btn", "Gun3Btn", "SwtichWeaponBtn", "GrndBtn", "PauseBtn" };

    public static void Main()
    {
        Host.Reset();
        Level level = Level.Build();
        // This first frame runs Start on every script, which, for one, schedules the first wave
        // timeBetweenWaves seconds later.
        Host.Step(Frame);
        Console.WriteLine(Screen(level));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so extra spaces between words don't change the word
            // count.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            Console.WriteLine("> " + line.Trim());
            if (!Command(level, words))
            {
                Console.WriteLine("unknown command: " + line.Trim());
                continue;
            }
            Console.WriteLine(Screen(level));
        }
    }

    public static bool Command(Level level, string[] words)
    {
        CultureInfo c = CultureInfo.InvariantCulture;
        if (words.Length == 1 && Array.IndexOf(Buttons, words[0]) >= 0)
        {
            // A press spans two frames. Host.Step clears input at the end of each frame, so Down
            // is seen in the first frame's Update and Click and Up in the second.
            TCKInput.SetAction(words[0], EActionEvent.Down);
            Host.Step(Frame);
            TCKInput.SetAction(words[0], EActionEvent.Click);
            TCKInput.SetAction(words[0], EActionEvent.Up);
            Host.Step(Frame);
        }
        else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, c, out float seconds))
            Host.Run(seconds, Frame);
        else if (words.Length == 3 && words[0] == "walk" && float.TryParse(words[1], NumberStyles.Float, c, out float x) && float.TryParse(words[2], NumberStyles.Float, c, out float z))
        {
            // A teleport at fixed height 1; triggers notice the move in the Step that follows.
            level.player.transform.position = new Vector3(x, 1, z);
            Host.Step(Frame);
        }
        else if (words.Length == 1 && words[0] == "resume")
        {
            // Undoes the pause directly, with no button press.
            level.zaim.PauseAll(false);
            level.uim.PauseMenu.SetActive(false);
            level.uim.GamePlayMenu.SetActive(true);
            Host.Step(Frame);
        }
        else
            return false;
        return true;
    }

    /// <summary>
    /// One line of what the screen shows. A "+N" popup is shown once; its animation, which the
    /// scene would play, then hides it.
    /// </summary>
    public static string Screen(Level level)
    {
        List<string> texts = new List<string>();
        foreach (TMP_Text t in level.hudTexts)
        {
            if (t.gameObject.activeInHierarchy && t.color.a > 0)
                texts.Add("\"" + t.text + "\"");
        }
        foreach (TMP_Text t in level.uim.IncreasePointsTexts)
            t.gameObject.SetActive(false);

        // A zombie counts as live when active and not deactivated, and as inside when its z is
        // above the wall at 0.
        int live = 0, inside = 0;
        foreach (ZombieAi z in level.zaim.ZAI)
        {
            if (!z.isDiactivated && z.gameObject.activeInHierarchy)
            {
                live++;
                if (z.transform.position.z > 0)
                    inside++;
            }
        }
        // Planks is one more than the index of the last active Baked child, so with the first two
        // active and the rest hidden it reads 2.
        int planks = 0;
        for (int i = 0; i < level.barricade.Baked.transform.childCount; i++)
        {
            if (level.barricade.Baked.transform.GetChild(i).gameObject.activeSelf)
                planks = i + 1;
        }
        GunMngr.Gun gun = level.gunMngr.carriedGuns[level.gunMngr.currentGun];
        return "[t " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + "] points " + level.uim.pointsText.text
            + " | health " + level.playerChars.health + " armour " + level.playerChars.armour
            + " | gun " + gun.name + " " + level.uim.ammoCountText.text + " grenades " + level.uim.greanadeCountText.text
            + " | wave " + level.gm.wave + " zombies " + live + " (" + inside + " inside) planks " + planks
            + (level.way.BlockMeshes.activeSelf ? "" : " | way open")
            + (level.uim.PauseMenu.activeSelf ? " | PAUSED" : "")
            + (texts.Count > 0 ? " | " + string.Join(" ", texts) : "");
    }
}
