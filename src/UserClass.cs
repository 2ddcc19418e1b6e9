/*
 * Serializable per-player record: name, team, score, network identity, server flag and readiness.
 */
using UnityEngine;

[System.Serializable]
public class UserClass {

	public string name = "Player";
	public int team = 0;
	public int score = 0;
	
	public NetworkPlayer netPlr;
	public NetworkViewID netID;
	
	public bool isServer = false;
	public int isReady = 0;
}
