using UnityEngine;

/// <summary>
/// Shakes the camera by a random offset of the current strength while shake time remains; when it
/// runs out, the strength returns to zero.
/// </summary>
public class CameraShake : MonoBehaviour
{
    // Manager reads this once as its fallback shake time.
    public float shakeAmount = 0.1f;
    private float intensity;
    private float shakeTime;

    private void Update()
    {
        if (shakeTime > 0)
        {
            transform.position += new Vector3(RNG.Floats(-intensity, intensity), RNG.Floats(-intensity, intensity), 0f);
            shakeTime -= Time.deltaTime;
        }
        else
        {
            shakeTime = 0;
            intensity = 0;
        }
    }

    public void AddIntensity(float i)
    {
        intensity += i;
    }

    public void AddShake(float t)
    {
        shakeTime += t;
    }
}
