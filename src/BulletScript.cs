using UnityEngine;

/// <summary>
/// A pooled shot: flies along its own facing at speed and goes back to the pool (inactive) after
/// lifeTime seconds of flight.
/// </summary>
public class BulletScript : MonoBehaviour
{
    public float speed = 60f;
    public float lifeTime = 2f;
    private float flown;

    private void OnEnable()
    {
        flown = 0;
    }

    private void Update()
    {
        transform.position += transform.forward * speed * Time.deltaTime;
        flown += Time.deltaTime;
        if (flown >= lifeTime)
        {
            gameObject.SetActive(false);
        }
    }
}
