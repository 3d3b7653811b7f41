/*
 * A debug tool that arranges every child of musicSheets using four tunable values and, in play
 * mode, draws an IMGUI panel with minus and plus buttons for each value. Because of
 * ExecuteInEditMode, Update also runs in the editor when updateInEditor is set, so inspector edits
 * can be previewed without playing. Each child is scaled and moved along its right axis by
 * distance. Its first child is tilted about Z and stretched vertically.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MusicalMatesMusicSheetTestGUI : MonoBehaviour
{
    public Transform musicSheets;
    public bool updateInEditor = false;
    public float sheetScale = 1;
    public float sheetHeight = 1;
    public float sheetRotation = 25;
    public float distance = 2.5f;

    void OnGUI()
    {
        if (!Application.isPlaying)
            return;

        // The GUI is scaled for a layout authored at 1024 pixels wide. On a 2048-pixel screen the
        // scale is 2 and everything draws twice as large.
        float scale = Screen.width / 1024f;
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scale, scale, 1f));

        // The area's x offset passes through the same matrix. At 2048 wide, 2048 × 0.25 = 512 ends
        // up drawn at 1024 pixels.
        GUILayout.BeginArea(new Rect(Screen.width * 0.25f, 0, 220, Screen.height));
        GUILayout.BeginVertical("box");
        
        GUILayout.Label("scale: " + sheetScale.ToString("00.00"));
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("-", GUILayout.Width(100)))
            sheetScale -= 0.05f;

        if (GUILayout.Button("+", GUILayout.Width(100)))
            sheetScale += 0.05f;
        // Clamping after the buttons keeps the value in range. For example, 0.25 minus 0.05 is
        // pulled back to 0.25.
        sheetScale = Mathf.Clamp(sheetScale, 0.25f, 100f);
        GUILayout.EndHorizontal();
    
        GUILayout.Label("height: " + sheetHeight.ToString("00.00"));
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("-", GUILayout.Width(100)))
            sheetHeight -= 0.25f;

        if (GUILayout.Button("+", GUILayout.Width(100)))
            sheetHeight += 0.25f;
        // Height never drops below 1, so the sheet is never squashed below its authored height.
        sheetHeight = Mathf.Clamp(sheetHeight, 1f, 100f);
        GUILayout.EndHorizontal();

        GUILayout.Label("angle: " + sheetRotation.ToString("00"));
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("-", GUILayout.Width(100)))
            sheetRotation -= 1f;

        if (GUILayout.Button("+", GUILayout.Width(100)))
            sheetRotation += 1f;
        // The angle stays between 0 and 90 degrees.
        sheetRotation = Mathf.Clamp(sheetRotation, 0f, 90f);
        GUILayout.EndHorizontal();

        GUILayout.Label("distance: " + distance.ToString("00.00"));
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("-", GUILayout.Width(100)))
            distance -= 0.1f;

        if (GUILayout.Button("+", GUILayout.Width(100)))
            distance += 0.1f;
        // A distance of 0 places each child at its parent's origin.
        distance = Mathf.Clamp(distance, 0f, 100f);
        GUILayout.EndHorizontal();

        GUILayout.EndVertical();
        GUILayout.EndArea();

    }

    void Update()
    {
        if (!Application.isPlaying && !updateInEditor)
            return;

        // musicSheets must be assigned and every child needs at least one child of its own, or
        // GetChild(0) throws.
        for (int i = 0; i < musicSheets.childCount; i++)
        {
            Transform currMusiscalInstrument = musicSheets.GetChild(i);
            currMusiscalInstrument.localScale = Vector3.one * sheetScale;
            // The direction is transform.right, which is in world space, so each child's current
            // rotation decides where it is placed.
            currMusiscalInstrument.localPosition = currMusiscalInstrument.right * distance;

            currMusiscalInstrument = currMusiscalInstrument.GetChild(0);
            currMusiscalInstrument.localEulerAngles = Vector3.forward * sheetRotation;
            currMusiscalInstrument.localScale = new Vector3(1f, sheetHeight, 1f);
            // The inner child is pinned to its parent's origin, so it differs only by its tilt and
            // height scale.
            currMusiscalInstrument.localPosition = Vector3.zero;
        }
    }
}
