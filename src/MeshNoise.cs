/*
 * Shapes a plane's mesh into rolling terrain by setting each vertex height from Perlin noise
 * sampled at the vertex's x and z. Start caches the MeshFilter and gives the mesh a random
 * starting pattern. Every physics step, WaveNoise shifts the sampling origin by offset and
 * resamples, so the pattern drifts across the plane. Heights span about plus or minus half of
 * power, for example about -1.5 to 1.5 with power 3.
 */
using UnityEngine;

public class MeshNoise : MonoBehaviour {

    public GameObject plane;
    private MeshFilter mf;
    private Vector3[] vertices;
    private Vector3[] oldVerts;
    private float timer;
    public float power = 3.0f;
    public float scale = 1.0f;
    public float rollSpeed = 0.5f;

    public Vector2 offset;

    private Vector2 sampleStart = new Vector2(0.0f, 0.0f);
    public float maxTime = 0.632f;

    // Use this for initialization
    void Start () {
        // Reading mf.mesh gives this filter its own mesh instance, so the edits here do not alter
        // a shared mesh asset.
        mf = plane.GetComponent<MeshFilter>();
        vertices = mf.mesh.vertices;
        CauseNoise();
        
    }
	
	void FixedUpdate () {

        WaveNoise();

	}

    public void CauseNoise()
    {
        sampleStart = new Vector2(RNG.Floats(0.0f, 100.0f), RNG.Floats(0.0f, 100.0f));
        vertices = mf.mesh.vertices;
        for (int i = 0; i < vertices.Length; i++)
        {
            float x = sampleStart.x + (vertices[i].x * scale);
            float y = sampleStart.y + (vertices[i].z * scale);
            vertices[i].y = (Mathf.PerlinNoise(x, y) - 0.5f) * power;
         }

        mf.mesh.vertices = vertices;
        // Bounds and normals are rebuilt after moving vertices so that culling and lighting follow
        // the new heights.
        mf.mesh.RecalculateBounds();
        mf.mesh.RecalculateNormals();

    }

    /// <summary>
    /// Fills the cached vertices with a fresh random pattern without writing them to the mesh.
    /// RollingNoise can then ease the mesh heights toward that pattern.
    /// </summary>
    void FirstVerts()
    {
        sampleStart = new Vector2(RNG.Floats(0.0f, 100.0f), RNG.Floats(0.0f, 100.0f));
        for (int i = 0; i < vertices.Length; i++)
        {
            float x = sampleStart.x + (vertices[i].x * scale);
            float y = sampleStart.y + (vertices[i].z * scale);
            vertices[i].y = (Mathf.PerlinNoise(x, y) - 0.5f) * power;
        }
    }

    void NewVerts()
    {
        sampleStart = new Vector2(RNG.Floats(0.0f, 100.0f), RNG.Floats(0.0f, 100.0f));
        for (int i = 0; i < vertices.Length; i++)
        {
            float x = sampleStart.x + (vertices[i].x * scale);
            float y = sampleStart.y + (vertices[i].z * scale);
            vertices[i].y = (Mathf.PerlinNoise(x, y) - 0.5f) * power;
        }
    }

    void RollingNoise()
    {
        
        oldVerts = mf.mesh.vertices;
        for (int i = 0; i < vertices.Length; i++)
        {

            oldVerts[i].y = Mathf.Lerp(oldVerts[i].y, vertices[i].y, Time.deltaTime * rollSpeed);

        }
        mf.mesh.vertices = oldVerts;
        mf.mesh.RecalculateBounds();
        mf.mesh.RecalculateNormals();
    }

    void WaveNoise()
    {
        sampleStart += offset;
        vertices = mf.mesh.vertices;
        for (int i = 0; i < vertices.Length; i++)
        {
            float x = sampleStart.x + (vertices[i].x * scale);
            float y = sampleStart.y + (vertices[i].z * scale);
            vertices[i].y = (Mathf.PerlinNoise(x, y) - 0.5f) * power;
        }

        mf.mesh.vertices = vertices;
        mf.mesh.RecalculateBounds();
        mf.mesh.RecalculateNormals();

    }
}
