/*
 * Shows eyelid states by shifting the main texture offset of one material on a renderer, choosing
 * a cell from a 4x4 sheet by index. Blinks happen at random intervals through a coroutine that
 * restarts itself. Each blink passes through frames 1 and 2, then returns to the state chosen with
 * SetEyelid.
 */
using Temple.Extensions;
using System.Collections;
using UnityEngine;

public class HumanoidEyelidController : MonoBehaviour
{
    /// <summary>
    /// Material controlling eyelids
    /// </summary>
    [SerializeField] private Renderer _eyelidRenderer;
    /// <summary>
    /// Index into the renderer's materials array that holds the eyelid material.
    /// </summary>
    [SerializeField] private int _eyelidMaterialID;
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

    private void Awake()
    {
        // Reading Renderer.materials gives this renderer its own material instances, so offsets
        // here do not change other characters.
        _mat = _eyelidRenderer.materials[_eyelidMaterialID];
        UpdateEyelid(_eyelidIndex);
    }

    private void OnEnable()
    {
        _blinkCoroutine = StartCoroutine(BlinkCoroutine());
    }

    private void OnDisable()
    {
        if(_blinkCoroutine != null) { StopCoroutine(_blinkCoroutine); }
    }

    private void OnValidate()
    {
        // In the editor _mat is null until Awake runs, so inspector changes only show while
        // playing.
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
        // i / 4 is integer division, so the cell is (i % 4, i / 4) × 0.25. For example, i = 5
        // gives offset (0.25, 0.25), and the Range of 0–15 covers all 16 cells.
        _mat.SetTextureOffset("_MainTex", offset);
    }

    /// <summary>
    /// Set delay and blink times
    /// </summary>
    private IEnumerator BlinkCoroutine()
    {
        yield return new WaitForSeconds(_blinkDelayRange.RandomRange());
        // Frame 1 (half closed) shows for a hundredth of a second before frame 2 (fully closed).
        UpdateEyelid(1);
        yield return new WaitForSeconds(0.01f);
        UpdateEyelid(2);
        yield return new WaitForSeconds(_blinkDurationRange.RandomRange());
        // Restores _eyelidIndex, so a state set with SetEyelid during a blink appears when the
        // blink ends.
        UpdateEyelid(_eyelidIndex);

        // Starts a fresh copy to loop and stores its handle, which OnDisable uses to stop the
        // current one.
        _blinkCoroutine = StartCoroutine(BlinkCoroutine());
    }
}
