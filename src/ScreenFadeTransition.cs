/*
 * Covers a camera's view with a quad and fades it by tweening the material's _Alpha float. Start
 * builds the quad for the given camera, counter-rotates it against the rotation control's angles
 * and makes it transparent. CoverScreen then fades it to fully opaque or fully transparent,
 * cancelling any fade still running.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ScreenFadeTransition : MonoBehaviour
{
    [SerializeField] Renderer _renderer;
    [SerializeField] MeshFilter _meshFilter;
    [SerializeField] Transform _rotationControl;
    [SerializeField] Camera _cam;

    void Start()
    {
        _meshFilter.mesh = CamOverlayMesh(_cam);
        _meshFilter.transform.localEulerAngles = -_rotationControl.eulerAngles;

        _renderer.material.SetFloat("_Alpha", 0);
    }

    public void CoverScreen(bool value, float duration)
    {
        // Tweens are tagged with this component as their id, so this call stops only this
        // component's fade before the new one starts.
        DOTween.Kill(this);

        float alphaValue = value ? 1 : 0;
        _renderer.material.DOFloat(alphaValue, "_Alpha", duration).SetId(this);
    }

    public static Mesh CamOverlayMesh(Camera _cam, bool flipVertical = false)
    {
        List<Vector2> uvs = new List<Vector2>();
        List<Vector3> verts = new List<Vector3>();
        List<int> tris = new List<int>();

        // The corners are taken 10 units in front of the camera, in world space, at the moment of
        // the call, so the mesh fits that camera pose.
        float dist = 10;

        //Mesh creation
        Vector3 a = _cam.ViewportToWorldPoint(new Vector3(0, 0, dist));     //Bottom left
        Vector3 b = _cam.ViewportToWorldPoint(new Vector3(0, 1, dist));     //Top Left
        Vector3 c = _cam.ViewportToWorldPoint(new Vector3(1, 0, dist));     //Bottom Right
        Vector3 d = _cam.ViewportToWorldPoint(new Vector3(1, 1, dist));     //Top Right

        // a->b->d->c->
        // 0  1  3  2  

        verts.Add(a);
        uvs.Add(Vector2.zero);

        verts.Add(b);
        uvs.Add(Vector2.up);

        verts.Add(d);
        uvs.Add(Vector2.one);

        verts.Add(c);
        uvs.Add(Vector2.right);

        //Need flipped uvs for non-orthographic cams
        if (flipVertical)
        {
            for (int i = 0; i < uvs.Count; i++)
            {
                // Example: a uv of (0, 1) becomes (0, 0), mirroring the texture vertically.
                uvs[i] = new Vector2(uvs[i].x, 1 - uvs[i].y);
            }
        }

        // Triangles 0-1-2 and 0-2-3 are a-b-d and a-d-c, which are clockwise as seen from the
        // camera, and together they cover the whole quad.
        tris.Add(0);
        tris.Add(1);
        tris.Add(2);
        tris.Add(0);
        tris.Add(2);
        tris.Add(3);

        //Mesh creation
        Mesh m = new Mesh();
        m.SetVertices(verts);
        m.SetUVs(0, uvs);
        m.SetTriangles(tris, 0);

        return m;
    }
}
