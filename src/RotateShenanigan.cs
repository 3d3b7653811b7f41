/*
 * Spins the target's model a random whole number of turns along _rotationVector over _time
 * seconds, then restores its starting angles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RotateShenanigan : Shenanigan
{
    [SerializeField]
    private float _time;

    [SerializeField]
    private Vector3 _rotationVector;
    [SerializeField]
    private int _numRotationsMin;
    [SerializeField]
    private int _numRotationsMax;

    public override IEnumerator Play(IslandNPC susie, IslandNPC target)
    {
        float t = 0f;
        Vector3 originalRot = target.ModelSlot.localEulerAngles;
        // The upper bound gets +1 because integer Random.Range excludes it; 2 turns with (0,1,0)
        // sweep 720° about Y.
        int numRots = Random.Range(_numRotationsMin, _numRotationsMax + 1);
        float rotOffset = numRots * 360f;
        
        while (t <= _time)
        {
            t += Time.deltaTime;
            float percentage = t / _time;
            target.ModelSlot.localEulerAngles = originalRot + _rotationVector * rotOffset * percentage;
            yield return null;
        }
        
        target.ModelSlot.localEulerAngles = originalRot;
    }
}
