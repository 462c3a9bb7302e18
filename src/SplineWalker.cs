/*
 * Moves a pooled bot along its mothership's spline, advancing progress over duration seconds, then
 * stopping, wrapping or reversing by mode. Each step sets the spline offset from the mothership as
 * the local position.
 */
using UnityEngine;

public class SplineWalker : MonoBehaviour
{
	public BezierSpline		spline;
	private GameObject		player;
	private GameObject		mom;
	public float			duration;
	public bool 			lookForward;
	public SplineWalkerMode mode;
	[SerializeField]
	private float			progress;
	private bool 			goingForward = true;
	private Vector3			pos;
	public MotherShip		momShip;
	public int				num;
	public bool				on;

	void		Start()
	{
		FindPlayer();
	}

	void	OnSleep()
	{
		on = false;
	}

	void	FindPlayer()
	{
		player = GameObject.Find("Player");
		mom = transform.parent.gameObject;
		momShip = mom.GetComponent<MotherShip>();
	}

	public void		ResetProgress()
	{
		progress = 0.0f;
	}

	void	FixedUpdate()
	{
		if(on)
		{
			if (goingForward) {
				// With duration 5, progress grows by 0.2 per second.
				progress += Time.deltaTime / duration;
				if (progress > 1f) {
					if (mode == SplineWalkerMode.Once) {
						progress = 1f;
						momShip.BotOff();
						gameObject.SetActive(false);
					}
					else if (mode == SplineWalkerMode.Loop) {
						progress -= 1f;
					}
					else {
						// Ping-pong reflects the overshoot, so 1.1 becomes 0.9 and the walker
						// turns back.
						progress = 2f - progress;
						goingForward = false;
					}
				}
			}
			else {
				progress -= Time.deltaTime / duration;
				if (progress < 0f) {
					progress = -progress;
					goingForward = true;
				}
			}
			pos = spline.GetPointWalker(progress, mom);
			transform.localPosition = pos;
			if(lookForward)
				transform.LookAt(player.transform);
		}
	}
}
