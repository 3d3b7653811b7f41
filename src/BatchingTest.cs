/*
 * Keyboard test harness: pressing A puts the selection material at the front of the renderer's
 * material list, and pressing S removes it.
 */
using UnityEngine;

public class BatchingTest : MonoBehaviour
{
    [SerializeField] Material _selectMat;
    [SerializeField] MeshRenderer _renderer;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
            SetOutline();
        if (Input.GetKeyDown(KeyCode.S))
            RemoveOutline();
    }

    void SetOutline()
    {
        var oldMaterials = _renderer.sharedMaterials;
        // Example: [m1, m2] becomes [_selectMat, m1, m2]. Pressing A twice adds the selection
        // material twice.
        var newMaterials = new Material[oldMaterials.Length + 1];

        newMaterials[0] = _selectMat;
        for (int i = 0; i < newMaterials.Length - 1; i++)
        {
            newMaterials[i + 1] = oldMaterials[i];
        }

        _renderer.materials = newMaterials;
    }

    void RemoveOutline()
    {
        var oldMaterials = _renderer.sharedMaterials;
        // The material is removed only when it sits at index 0, so any other list is left
        // unchanged.
        if (oldMaterials.Length == 0 || oldMaterials[0] != _selectMat)
            return;
        var newMaterials = new Material[oldMaterials.Length - 1];

        for (int i = 1; i < _renderer.sharedMaterials.Length; i++)
        {
            newMaterials[i - 1] = oldMaterials[i];
        }

        _renderer.materials = newMaterials;
    }
}
