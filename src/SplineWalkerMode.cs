/// <summary>
/// What a SplineWalker does at the end of a pass: stop (Once), start over (Loop) or turn back.
/// </summary>
public enum SplineWalkerMode
{
	Once,
	Loop,
	PingPong
}
