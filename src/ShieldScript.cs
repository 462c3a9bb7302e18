using UnityEngine;

/// <summary>
/// The mothership's shield; MotherShip calls HitShield when a shot hits it while it is raised.
/// </summary>
public class ShieldScript : MonoBehaviour
{
	public AudioClip		hitNoise;

	public void						HitShield()
	{
		GetComponent<AudioSource>().PlayOneShot(hitNoise);
	}
}
