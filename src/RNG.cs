using UnityEngine;

/// <summary>
/// Floats includes max. Ints excludes it.
/// </summary>
public class RNG : MonoBehaviour
{
    public static float Floats(float min, float max)
    {
        return Random.Range(min, max);
    }

    public static int Ints(int min, int max)
    {
        return Random.Range(min, max);
    }
}
