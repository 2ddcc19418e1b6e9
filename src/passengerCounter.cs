using UnityEngine;

/// <summary>
/// Sits on the UI camera. AirUnitMove sends it the passengers picked up at each station stop.
/// </summary>
public class passengerCounter : MonoBehaviour {
	public tk2dTextMesh passengerText;
	public int totalPassengers;

	void passengerUpdate(int newPassengers)
	{
		totalPassengers += newPassengers;
		passengerText.text = totalPassengers.ToString();
	}
}
