/*
 * Shakes the target's position for _shakeTime at strength 0.6, then waits the same time.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ShakeShenanigan : Shenanigan
{
    [SerializeField]
    private float _shakeTime;

    public override IEnumerator Play(IslandNPC susie, IslandNPC target)
    {
        target.transform.DOShakePosition(_shakeTime, 0.6f);
        yield return new WaitForSeconds(_shakeTime);
    }
}
