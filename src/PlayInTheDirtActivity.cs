/*
 * Makes each NPC that joins lock its gaze on a fixed target, and frees the gaze when the NPC
 * leaves; the base class does the rest.
 */
using UnityEngine;

public class PlayInTheDirtActivity : IslandActivity
{
    [SerializeField]
    private Transform _target;

    protected override void UpdateBehaviour(IslandNPC npc, bool added)
    {
        base.UpdateBehaviour(npc, added);

        if(added)
        {
            npc.Animation.LookAt.SetTarget(_target);
            npc.Animation.LookAt.Lock(true);
        }
        else
        {
            npc.Animation.LookAt.Lock(false);
            npc.Animation.LookAt.SetTarget(null);
        }
    }
}
