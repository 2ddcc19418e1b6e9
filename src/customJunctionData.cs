using UnityEngine;

/// <summary>
/// Names label the route text boxes. activatePath picks routes by index.
/// </summary>
public class customJunctionData : MonoBehaviour {
    public string[] junctionName;
	public Path[] junctionPathObjects;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
