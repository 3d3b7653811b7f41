/*
 * Lays a flat grid of tiles, 0.1 m apart, over the X/Z extent of a mesh and periodically emits
 * small white particles at tiles that lie inside the mesh bounds. Setup must run first: it spawns
 * the particle system, sizes the grid and sets the flag that lets Update run. Update refreshes
 * tile validity every quarter second through UpdateGrid, then emits from each valid tile at most
 * once every three seconds.
 */
using UnityEngine;

public class DetectionTile
{
    public float LastEmission;
    public bool Valid;
}

public class ARDetectionParticle : MonoBehaviour
{
    private static float pointSpacing = 0.1f; // meter

    [SerializeField]
    private ParticleSystem _particlePrefab;

    [SerializeField]
    private MeshFilter _meshFilter;

    [SerializeField]
    private MeshCollider _collider;

    private ParticleSystem _particleSpawned;
    private DetectionTile[][] _grid;
    private float _lastGridUpdate;
    private bool _initialized;

    public void Setup()
    {
        _particleSpawned = Instantiate(_particlePrefab, transform);
        Vector3 size = _meshFilter.mesh.bounds.size;
        // Rows follow the mesh's Z size and columns its X size, each rounded up; e.g. a bounds
        // size of 0.45 in X and 0.25 in Z gives ceil(2.5)=3 rows of ceil(4.5)=5 tiles.
        _grid = new DetectionTile[Mathf.CeilToInt(size.z / pointSpacing)][];
        for (int y = 0; y < _grid.Length; y++)
        {
            _grid[y] = new DetectionTile[Mathf.CeilToInt(size.x / pointSpacing)];
            for (int x = 0; x < _grid[y].Length; x++)
                _grid[y][x] = new DetectionTile();
        }
        _initialized = true;
    }

    private void Update()
    {
        if (!_initialized)
            return;
        if (Time.time - _lastGridUpdate > 0.25f)
            UpdateGrid();

        for (int y = 0; y < _grid.Length; y++)
            for (int x = 0; x < _grid[y].Length; x++)
                if (_grid[y][x].Valid && Time.time - _grid[y][x].LastEmission > 3)
                {
                    _grid[y][x].LastEmission = Time.time;
                    var pos = TilePosWorld(y, x);
                    pos.y -= 0.5f;
                    _particleSpawned.Emit(pos, Vector3.zero, Random.Range(0.01f, 0.02f), Random.Range(2f, 4f), Color.white);
                }
    }

    private void UpdateGrid()
    {
        // Reassigns the collider's mesh on every refresh so its geometry matches the mesh as it is
        // at this refresh.
        _collider.sharedMesh = _meshFilter.mesh;
        _lastGridUpdate = Time.time;
        for (int y = 0; y < _grid.Length; y++)
            for (int x = 0; x < _grid[y].Length; x++)
                if (_meshFilter.mesh.bounds.Contains(TilePosLocal(y, x)))
                    _grid[y][x].Valid = true;
                else
                    _grid[y][x].Valid = false;
    }

    private Vector3 TilePosWorld(int y, int x)
    {
        Vector3 pos = transform.position;
        // Tile 0 sits half the grid length before the object's position; e.g. with 5 columns
        // column 0 is at -0.25 m and column 4 at +0.15 m, offset along world X and Z without the
        // object's rotation or scale.
        pos.z += -(_grid.Length * pointSpacing) * 0.5f + y * pointSpacing;
        pos.x += -(_grid[y].Length * pointSpacing) * 0.5f + x * pointSpacing;
        return pos;
    }

    private Vector3 TilePosLocal(int y, int x)
    {
        Vector3 pos = Vector3.zero;
        pos.z += -(_grid.Length * pointSpacing) * 0.5f + y * pointSpacing;
        pos.x += -(_grid[y].Length * pointSpacing) * 0.5f + x * pointSpacing;
        return pos;
    }
}
