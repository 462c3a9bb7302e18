using UnityEngine;

/// <summary>
/// The float overload includes max. The int overload excludes it.
/// </summary>
public class RNG : MonoBehaviour
{
    public static float Sporks(float min, float max)
    {
        float x = Random.Range(min, max);
        return x;
    }

    public static int Ints(int min, int max)
    {
        int x = Random.Range(min, max);
        return x;
    }
}
