using UnityEngine;
using System.Collections.Generic;
using EnvironmentData;

/// <summary>
/// A route set in the scene. Waypoint mode steers to the waypoints; Line and Guide follow the move points.
/// </summary>
public class Path : MonoBehaviour {
	public List<Vector3> waypoints = new List<Vector3>();
	public GAME_MODE gameMode = GAME_MODE._3D;

	// The move points are the waypoints themselves, so arrival at each one counts as a waypoint.
	public List<Vector3> movePoints { get { return waypoints; } }
}
