/*
 * Uses the same eyelid sprite-sheet logic, but the material is handed in through Setup instead of
 * being read from a renderer. Blinking runs in one looping coroutine. Until Setup is called,
 * UpdateEyelid returns early, so blinks keep their timing but show nothing.
 */
using System.Collections;
using Temple.Extensions;
using UnityEngine;

public class NPCEyelidController : MonoBehaviour
{
    private Material _mat;

    /// <summary>
    /// Looping states used as offsets from 0
    /// E.G 0 = Open, 4 = Sad
    /// </summary>
    public enum EyelidState { Open, BlinkHalf, BlinkFull, Angry, Sad, Tired, Sleepy, Goofy, Hurr, OhGodWat }

    /// <summary>
    /// State of the eyelids
    /// </summary>
    [SerializeField, Range(0, 15)] private int _eyelidIndex;

    /// <summary>
    /// Time in seconds before the npc blinks
    /// </summary>
    private Vector2 _blinkDelayRange = new Vector2(0.1f, 5);

    /// <summary>
    /// Time in seconds a npc will have its eyes closed during a blink
    /// </summary>
    private Vector2 _blinkDurationRange = new Vector2(0.15f, 0.5f);

    /// <summary>
    /// Reference to the blink coroutine
    /// </summary>
    private Coroutine _blinkCoroutine;

    /// <summary>
    /// Grab material to use
    /// </summary>
    public void Setup(Material mat)
    {
        // Shows the open frame immediately after the material is assigned.
        _mat = mat;
        UpdateEyelid(0);
    }

    private void OnEnable()
    {
        // This may start before Setup; that is harmless because UpdateEyelid ignores a null
        // material.
        _blinkCoroutine = StartCoroutine(BlinkCoroutine());
    }

    private void OnDisable()
    {
        if(_blinkCoroutine != null) { StopCoroutine (_blinkCoroutine); }
    }

    private void OnValidate()
    {
        // Has no visible effect while _mat is unset, such as in edit mode.
        UpdateEyelid(_eyelidIndex);
    }

    /// <summary>
    /// Set NPC eyelid state
    /// </summary>
    public void SetEyelid(EyelidState state)
    {
        _eyelidIndex = (int)state;
        UpdateEyelid((int)state);
    }

    /// <summary>
    /// Update eyelid state
    /// </summary>
    private void UpdateEyelid(int i)
    {
        if(_mat == null) { return; }

        //Eyelid sprite map has 4 frames vertically stacked on each other
        Vector2 offset = new Vector2(i % 4, Mathf.RoundToInt(i / 4)) * 0.25f;
        // For example, i = 9 gives cell (1, 2) and offset (0.25, 0.5).
        _mat.SetTextureOffset("_MainTex", offset);
    }

    /// <summary>
    /// Set delay and blink times
    /// </summary>
    private IEnumerator BlinkCoroutine()
    {
        // Loops until OnDisable stops the coroutine.
        while(true)
        {
            yield return new WaitForSeconds(_blinkDelayRange.RandomRange());
            UpdateEyelid(1);
            yield return new WaitForSeconds(0.01f);
            UpdateEyelid(2);
            yield return new WaitForSeconds(_blinkDurationRange.RandomRange());
            // Restores the chosen state so an expression set during a blink survives it.
            UpdateEyelid(_eyelidIndex);
        }
    }
}
