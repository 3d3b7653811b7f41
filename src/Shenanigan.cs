/*
 * Base for coroutine effects one NPC plays on a target NPC.
 */
using System.Collections;
using UnityEngine;

public abstract class Shenanigan : MonoBehaviour
{
    public abstract IEnumerator Play(IslandNPC susie, IslandNPC target);
}
