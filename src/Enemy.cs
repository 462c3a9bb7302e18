using UnityEngine;

/// <summary>
/// A mothership's bot. It rides the wave's spline on its SplineWalker; flying, it faces the player
/// as it goes. A player's shot kills it; ramming the player hurts the player and ends its pass.
/// </summary>
public class Enemy : MonoBehaviour
{
	private SplineWalker	walker;
	private MotherShip		mom;
	private int				index;
	private GameObject		target;
	private bool			facingTarget;

	public void						Initialize()
	{
		walker = GetComponent<SplineWalker>();
	}

	public void						WakeUp(MotherShip m, int i)
	{
		mom = m;
		index = i;
	}

	public void						FixTarget(GameObject t)
	{
		target = t;
	}

	public void						Kill()
	{
		facingTarget = true;
	}

	public void						Chase()
	{
		facingTarget = false;
	}

	void							Update()
	{
		if(facingTarget && target)
			transform.LookAt(target.transform);
	}

	public void						ReturnToPool()
	{
		walker.on = false;
		gameObject.SetActive(false);
	}

	private void					OnCollisionEnter(Collision col)
	{
		if(col.gameObject.tag == "Bullet")
		{
			col.gameObject.SetActive(false);
			gameObject.SetActive(false);
			mom.BotKilled(index);
		}
		else if(col.gameObject.tag == "Player")
		{
			mom.BotHitPlayer();
			mom.BotOff();
			gameObject.SetActive(false);
		}
	}
}
