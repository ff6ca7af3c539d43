/*
 * Keeps a list of zombie AIs so that path updates, pausing and killing can be applied to all of
 * them at once. Pressing the pause button freezes every zombie and sets Time.timeScale to 0.
 * Resuming takes a call to PauseAll(false).
 */
using System.Collections.Generic;
using UnityEngine;

public class ZombieAIManager : MonoBehaviour
{

    public List<ZombieAi> ZAI;

    // Update is called once per frame
    void Update()
    {
        if (TouchControlsKit.TCKInput.GetAction("PauseBtn", TouchControlsKit.EActionEvent.Down))
        {
            PauseAll(true);
        }
    }

    public void AddAI(ZombieAi zai)
    {
        ZAI.Add(zai);
    }

    public void UpdatePath()
    {
        foreach (ZombieAi z in ZAI)
        {
            z.UpdatePath();
        }
    }

    public void UpdatePath(ZombieAi zai)
    {
        zai.UpdatePath();
    }
    public void PauseAll(bool what)
    {
        foreach (ZombieAi z in ZAI)
        {
            z.Pause(what);
        }
        if (what)
        {
            // A timeScale of 0 also stops scaled timers and WaitForSeconds elsewhere.
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }
    public void KillAll()
    {
        foreach (ZombieAi z in ZAI)
        {
            // 100000 damage is passed to every zombie, together with the true flag.
            z.TakeDamage(100000, true);
        }
    }

}
