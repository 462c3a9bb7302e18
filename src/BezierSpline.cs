/*
 * Builds and samples a chain of cubic Bézier curves that share end points, so curve k uses points
 * 3k to 3k+3 and n curves hold 3n+1 points. Bezier evaluates one curve and its first derivative.
 * BezierSpline maps a global t in 0..1 onto one curve and returns the result in world space. It
 * keeps each joint's two handles consistent through one mode per joint, and edits made through
 * SetControlPoint or SetControlPointMode always finish in EnforceMode.
 */
using UnityEngine;

public static class Bezier
{
	public static Vector3 GetPoint (Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		// Clamping keeps t on this single segment; the spline picks the segment and the local t
		// before calling.
		t = Mathf.Clamp01(t);
		float oneMinusT = 1f - t;
		// Cubic Bernstein weights: at t=0.5 they are 0.125, 0.375, 0.375 and 0.125.
		return oneMinusT * oneMinusT * oneMinusT * p0 + 3f * oneMinusT * oneMinusT * t * p1 + 3f * oneMinusT * t * t * p2 + t * t * t * p3;
	}

	public static Vector3 GetFirstDerivative (Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
		t = Mathf.Clamp01(t);
		float oneMinusT = 1f - t;
		// At t=0 this is 3(p1-p0), so the first handle sets the start direction.
		return 3f * oneMinusT * oneMinusT * (p1 - p0) + 6f * oneMinusT * t * (p2 - p1) + 3f * t * t * (p3 - p2);
	}
}
public class BezierSpline : MonoBehaviour
{
	[SerializeField]
	private Vector3[] 	points;
	private Transform	botSpawn;
	private GameObject	mom;
	private Vector3		zero;

	[SerializeField]
	private BezierControlPointMode[] modes;

	[SerializeField]
	private bool loop;

	void		Start()
	{
		mom = transform.parent.gameObject;
		zero = new Vector3(0, 0, 0);
	}

	public int ControlPointCount
	{
		get
		{
			return points.Length;
		}
	}

	public Vector3 GetControlPoint(int index)
	{
		return points[index];
	}

	public void SetControlPoint (int index, Vector3 point)
	{
		// A joint (every third index) drags both its handles by the same delta, so the shape
		// around it moves as one. In loop mode index 0 and the last index are the same joint, so
		// either one updates both ends and handles 1 and Length-2.
		if (index % 3 == 0)
		{
			Vector3 delta = point - points[index];
			if (loop)
			{
				if (index == 0)
				{
					points[1] += delta;
					points[points.Length - 2] += delta;
					points[points.Length - 1] = point;
				}
				else if (index == points.Length - 1)
				{
					points[0] = point;
					points[1] += delta;
					points[index - 1] += delta;
				}
				else
				{
					points[index - 1] += delta;
					points[index + 1] += delta;
				}
			}
			else
			{
				if (index > 0)
					points[index - 1] += delta;
				if (index + 1 < points.Length)
					points[index + 1] += delta;
			}
		}
		points[index] = point;
		EnforceMode(index);
	}

	public void SetControlPointMode(int index, BezierControlPointMode mode)
	{
		// Points map to joints as (index+1)/3, so points 2, 3 and 4 all share mode 1.
		int modeIndex = (index + 1) / 3;
		modes[modeIndex] = mode;
		if (loop) {
			if (modeIndex == 0) {
				modes[modes.Length - 1] = mode;
			}
			else if (modeIndex == modes.Length - 1) {
				modes[0] = mode;
			}
		}
		EnforceMode(index);
	}

	/// <summary>
	/// Re-places one handle of a joint from the other: fixedIndex stays put and enforcedIndex is
	/// moved to the opposite side. Moving the joint or its earlier handle keeps the earlier handle
	/// fixed, while moving the later handle keeps the later one. End joints are skipped unless
	/// looping, where the indices wrap to 1 and Length-2.
	/// </summary>
	private void EnforceMode(int index)
	{
		int modeIndex = (index + 1) / 3;
		BezierControlPointMode mode = modes[modeIndex];
		if (mode == BezierControlPointMode.Free || !loop && (modeIndex == 0 || modeIndex == modes.Length - 1)) {
			return;
		}

		int middleIndex = modeIndex * 3;
		int fixedIndex, enforcedIndex;
		if (index <= middleIndex) {
			fixedIndex = middleIndex - 1;
			if (fixedIndex < 0)
			{
				fixedIndex = points.Length - 2;
			}
			enforcedIndex = middleIndex + 1;
			if (enforcedIndex >= points.Length)
			{
				enforcedIndex = 1;
			}
		}
		else {
			fixedIndex = middleIndex + 1;
			if (fixedIndex >= points.Length)
			{
				fixedIndex = 1;
			}
			enforcedIndex = middleIndex - 1;
			if (enforcedIndex < 0)
			{
				enforcedIndex = points.Length - 2;
			}
		}

		Vector3 middle = points[middleIndex];
		Vector3 enforcedTangent = middle - points[fixedIndex];
		// Aligned takes only the direction and keeps the enforced handle's own length; other modes
		// copy the whole tangent. With middle (0,0,0), fixed (-1,0,0) and enforced (0,2,0),
		// Aligned gives (2,0,0) and the other branch gives (1,0,0).
		if (mode == BezierControlPointMode.Aligned)
		{
			enforcedTangent = enforcedTangent.normalized * Vector3.Distance(middle, points[enforcedIndex]);
		}
		points[enforcedIndex] = middle + enforcedTangent;
	}

	/// <summary>
	/// Unity also calls Reset when the component is added or reset in the editor. Four points make
	/// one curve with two joints.
	/// </summary>
	public void Reset()
	{
		points = new Vector3[] {
			new Vector3(-1f, 0f, 0f),
			new Vector3(-2f, 0f, 0f),
			new Vector3(-3f, 0f, 0f),
			new Vector3(-4f, 0f, 0f)
		};
		modes = new BezierControlPointMode[] {
			BezierControlPointMode.Aligned,
			BezierControlPointMode.Aligned
		};
	}

	/// <summary>
	/// The whole part of t times CurveCount picks the curve and the fraction is the local t. With 7
	/// points, t=0.75 gives 1.5, so curve 1 (points 3 to 6) at 0.5. t&gt;=1 is handled apart so the
	/// index stays on the last curve.
	/// </summary>
	public Vector3 GetPoint (float t)
	{
		int i;
		if (t >= 1f) {
			t = 1f;
			i = points.Length - 4;
		}
		else {
			t = Mathf.Clamp01(t) * CurveCount;
			i = (int)t;
			t -= i;
			i *= 3;
		}
		return transform.TransformPoint(Bezier.GetPoint(points[i], points[i + 1], points[i + 2], points[i + 3], t));
	}

	public Vector3 GetPointWalker(float t, GameObject g)
	{
		Vector3 pos = g.gameObject.transform.position;

		int i;
		if (t >= 1f) {
			t = 1f;
			i = points.Length - 4;
		}
		else {
			t = Mathf.Clamp01(t) * CurveCount;
			i = (int)t;
			t -= i;
			i *= 3;
		}
		// Subtracts g's world position, so the result is an offset from g, not a position.
		return transform.TransformPoint(Bezier.GetPoint(points[i], points[i + 1], points[i + 2], points[i + 3], t)) - pos;
	}

	public Vector3 GetVelocity (float t)
	{
		int i;
		if (t >= 1f) {
			t = 1f;
			i = points.Length - 4;
		}
		else {
			t = Mathf.Clamp01(t) * CurveCount;
			i = (int)t;
			t -= i;
			i *= 3;
		}
		// TransformPoint adds the object's position, and subtracting it leaves the derivative
		// rotated and scaled into world space as a direction.
		return transform.TransformPoint(Bezier.GetFirstDerivative(points[i], points[i + 1], points[i + 2], points[i + 3], t)) - transform.position;
	}
	
	public Vector3 GetDirection (float t)
	{
		return GetVelocity(t).normalized;
	}

	/// <summary>
	/// Appends three points one unit apart along -x and copies the last mode for the new joint. It
	/// then enforces the old last joint, which now sits at Length-4.
	/// </summary>
	public void AddCurve () {
		Vector3 point = points[points.Length - 1];
		System.Array.Resize(ref points, points.Length + 3);
		point.x -= 1f;
		points[points.Length - 3] = point;
		point.x -= 1f;
		points[points.Length - 2] = point;
		point.x -= 1f;
		points[points.Length - 1] = point;

		System.Array.Resize(ref modes, modes.Length + 1);
		modes[modes.Length - 1] = modes[modes.Length - 2];
		EnforceMode(points.Length - 4);

		if (loop) {
			points[points.Length - 1] = points[0];
			modes[modes.Length - 1] = modes[0];
			EnforceMode(0);
		}
	}

	public int CurveCount
	{
		get
		{
			// 4 points give 1 curve and 7 give 2.
			return (points.Length - 1) / 3;
		}
	}
	public BezierControlPointMode GetControlPointMode (int index) {
		return modes[(index + 1) / 3];
	}

	public bool Loop {
		get {
			return loop;
		}
		// Re-setting point 0 to itself moves no handles, since the delta is zero, but the loop
		// branch copies it onto the last point and enforces the mode.
		set {
			loop = value;
			if (value == true) {
				modes[modes.Length - 1] = modes[0];
				SetControlPoint(0, points[0]);
			}
		}
	}

	public void		NewCurve(Vector3 pos)
	{
		// Reset then AddCurve yields seven points, two curves and three Aligned modes, which the
		// rest of this method fills in relative to pos.
		Reset();
		AddCurve();
		points[0] = zero;
		points[3] = zero;
		points[3].y -= pos.y;
		points[1].y = points[0].y;
		points[1].y -= RNG.Floats(1f, 6f);
		points[1].z = RNG.Floats(-2.0f, 2.0f);
		points[1].z += 10f;
		points[2].y = points[4].y;
		points[2].z = points[4].z;
		points[2].z += 10f;
		points[4].x = RNG.Floats(-20f, 20f);
		points[4].x -= pos.x;
		points[5].x = RNG.Floats(-20f, 20f);
		points[5].x -= pos.x;
		points[4].z = RNG.Floats(-10f, -2f);
		points[5].z = RNG.Floats(-39f, -25f);
		points[4].y = RNG.Floats(-5f, 5f);
		points[4].y -= pos.y;
		points[5].y = RNG.Floats(-5f, 5f);
		points[5].y -= pos.y;
		points[points.Length - 1].z = -40.0f;
		points[points.Length - 1].x = RNG.Floats(-15f, 15f);
		points[points.Length - 1].x -= pos.x;
		points[points.Length - 1].y = RNG.Floats(-5.0f, 5.0f);
		points[points.Length - 1].y -= pos.y;
		// Index 4 lies past joint 3, so handle 4 stays fixed and handle 2 is re-placed across
		// joint 3 at its own length.
		EnforceMode(4);
	}

	public void		NewDriveCurve(Vector3 pos)
	{
		// Same layout as NewCurve, but every height from point 2 on is -pos.y, with no random
		// height.
		Reset();
		AddCurve();
		points[0] = zero;
		points[0].y -= transform.localPosition.y;
		points[3] = zero;
		points[3].y = 0 - pos.y;
		points[1].y = points[0].y;
		points[1].z = RNG.Floats(-2.0f, 2.0f);
		points[1].z += 10.0f;
		points[2].y = 0.0f;
		points[2].y -= pos.y;
		points[2].z = points[4].z;
		points[2].z += 10f;
		points[4].x = RNG.Floats(-20f, 20f);
		points[4].x -= pos.x;
		points[5].x = RNG.Floats(-20f, 20f);
		points[5].x -= pos.x;
		points[4].z = RNG.Floats(-10f, -2f);
		points[5].z = RNG.Floats(-39f, -25f);
		points[4].y = 0.0f;
		points[4].y -= pos.y;
		points[5].y = 0.0f;
		points[5].y -= pos.y;
		points[points.Length - 1].z = -40.0f;
		points[points.Length - 1].x = RNG.Floats(-15f, 15f);
		points[points.Length - 1].x -= pos.x;
		points[points.Length - 1].y = 0.0f;
		points[points.Length - 1].y -= pos.y;
		EnforceMode(4);
	}
}
