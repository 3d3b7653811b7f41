/*
 * Runs a crowd activity that a sport game switches on and off, keeping joined NPCs looking at a
 * focus transform and making them cheer with staggered delays whenever Scored is called.
 */
using System.Collections;
using UnityEngine;

public class SportSpectatorActivity : IslandActivity
{
    private Transform _focusPoint;

    public void SetActive(bool value, Transform focusPoint)
    {
        // The focus is stored on every call. The activity starts and requests priority only from
        // Unavailable, and stops only when not Unavailable.
        _focusPoint = focusPoint;
        if (value)
        {
            if(_currentPhase == Phase.Unavailable)
            {
                StartRunningActivity();
                ActivityManager.Instance.AddPrio(this);
            }
        }
        else
        {
            if (_currentPhase != Phase.Unavailable)
            {
                StopActivity();
            }
        }
    }

    protected override void UpdateBehaviour(IslandNPC npc, bool added)
    {
        base.UpdateBehaviour(npc, added);

        if (added)
        {
            npc.Animation.LookAt.SetTarget(_focusPoint);
            // The look is locked only when there is a focus to look at.
            npc.Animation.LookAt.Lock(_focusPoint != null);
        }
    }

    public void Scored()
    {
        StartCoroutine(ScoredCoroutine());
    }

    private IEnumerator ScoredCoroutine()
    {
        // Iterates a snapshot so NPCs leaving mid-cheer do not disturb the loop; each waits 0 to
        // 0.25 s and cheers only if still connected.
        IslandNPC[] spectators = _connectedNPCs.ToArray();
        for (int i = 0; i < spectators.Length; i++)
        {
            yield return new WaitForSeconds(Random.Range(0, 0.25f));
            if(_connectedNPCs.Contains(spectators[i])) spectators[i].Animation.Cheer();
        }
    }
}
