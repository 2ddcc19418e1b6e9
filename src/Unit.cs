using UnityEngine;
using EnvironmentData;

/// <summary>
/// Base of every vehicle: the path it follows, how it follows it and what happens at its end.
/// </summary>
public class Unit : MonoBehaviour {
	public Path path;
	public FollowType followType;
	public LoopType loopType;
	public float speed;
	public float rotateSpeed;
	public float guideSpeed;
	public bool waitOnWaypoint;
	public float waitTime;
	public bool showGuide;
}
