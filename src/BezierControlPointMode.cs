/// <summary>
/// How EnforceMode treats the handles around a middle point: Free leaves them, Aligned keeps the
/// opposite handle's length, Mirrored mirrors the tangent exactly.
/// </summary>
public enum BezierControlPointMode
{
	Free,
	Aligned,
	Mirrored
}
