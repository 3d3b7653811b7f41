/*
 * After the base disconnect, an activity that makes the NPC's animation dizzy for a random 10 to
 * 15 seconds.
 */
using System.Collections;
using UnityEngine;

public class MerryGoRoundActivity : IslandActivity
{
    public override void NPCDisconnect(IslandNPC npc, bool grabbed)
    {
        base.NPCDisconnect(npc, grabbed);
        StartCoroutine(MakeDizzy(npc));
    }

    private IEnumerator MakeDizzy(IslandNPC npc)
    {
        npc.Animation.Dizzy(true);
        yield return new WaitForSeconds(Random.Range(10f, 15f));
        npc.Animation.Dizzy(false);
    }
}
