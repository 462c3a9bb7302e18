/*
 * Checks BezierSpline on a spline built by Reset and AddCurve: mapping a global t onto one of its
 * curves, and how a joint's mode rewrites the handle opposite the one moved. The assembly
 * attribute here turns off parallel runs for every test class, which share static state such as
 * Play and the PLAYERPREFS variable.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SplineTests
{
    /// <summary>
    /// Reset and one AddCurve give seven points and two curves on a new object placed at at.
    /// </summary>
    static BezierSpline TwoCurves(Vector3 at)
    {
        var go = new GameObject("spline");
        go.transform.position = at;
        var spline = go.AddComponent<BezierSpline>();
        spline.Reset();
        spline.AddCurve();
        return spline;
    }

    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-4f, $"{expected} != {actual}");

    [Fact]
    public void GetPointMapsGlobalTOntoItsCurve()
    {
        // Points run evenly along -x from -1 to -7, so each curve is a straight, evenly timed line.
        BezierSpline spline = TwoCurves(new Vector3(10f, 0f, 0f));
        Assert.Equal(7, spline.ControlPointCount);
        Assert.Equal(2, spline.CurveCount);
        // t = 0.4 is 0.8 along the first curve, -1 - 3 × 0.8 = -3.4; t = 0.7 is 0.4 along the
        // second, -4 - 1.2 = -5.2; t above 1 clamps to the end at -7.
        Near(new Vector3(10f - 3.4f, 0f, 0f), spline.GetPoint(0.4f));
        Near(new Vector3(10f - 5.2f, 0f, 0f), spline.GetPoint(0.7f));
        Near(new Vector3(10f - 7f, 0f, 0f), spline.GetPoint(1.5f));
        // Velocity at t = 0 is three times p1 - p0, (-1, 0, 0) here, with no offset from the
        // object's position.
        Near(new Vector3(-1f, 0f, 0f), spline.GetVelocity(0f) / 3f);
    }

    [Fact]
    public void ControlPointModesRewriteTheOppositeHandle()
    {
        BezierSpline spline = TwoCurves(Vector3.zero);
        Assert.Equal(BezierControlPointMode.Aligned, spline.GetControlPointMode(2));

        spline.SetControlPointMode(3, BezierControlPointMode.Free);
        // Points 2, 3 and 4 share one mode, so setting it on 3 shows on 4.
        Assert.Equal(BezierControlPointMode.Free, spline.GetControlPointMode(4));
        spline.SetControlPoint(2, new Vector3(-3f, 1f, 0f));
        // In Free mode, moving handle 2 leaves point 4 where it was.
        Near(new Vector3(-5f, 0f, 0f), spline.GetControlPoint(4));

        spline.SetControlPointMode(3, BezierControlPointMode.Aligned);
        // Aligned puts point 4 opposite handle 2 through the middle point (-4, 0, 0), keeping its
        // own distance of 1, along (-1, -1) normalized.
        Near(new Vector3(-4f - 0.70711f, -0.70711f, 0f), spline.GetControlPoint(4));

        spline.SetControlPointMode(3, BezierControlPointMode.Mirrored);
        // Mirrored reflects handle 2 through the middle: (-4, 0) - ((-3, 1) - (-4, 0)) = (-5, -1).
        Near(new Vector3(-5f, -1f, 0f), spline.GetControlPoint(4));

        // Moving the middle point drags both handles with it.
        spline.SetControlPoint(3, new Vector3(-4f, 2f, 0f));
        // The middle moves by (0, 2, 0), and each handle moves by the same.
        Near(new Vector3(-3f, 3f, 0f), spline.GetControlPoint(2));
        Near(new Vector3(-5f, 1f, 0f), spline.GetControlPoint(4));

        // The ends of an open spline are left alone.
        spline.SetControlPointMode(0, BezierControlPointMode.Mirrored);
        Near(new Vector3(-2f, 0f, 0f), spline.GetControlPoint(1));
    }
}
