/*
 * Declares a component with no members, so adding it changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using RR.Extensions;

public class AmigoTestRandomizer : MonoBehaviour
{
	
}
