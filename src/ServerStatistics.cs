/*
 * Holds two serializable message counters, sent and received, both starting at zero.
 */
using UnityEngine;

[System.Serializable]
public class ServerStatistics {

	public int msgsSent=0;
	public int msgsReceived=0;

	//Functions

	public ServerStatistics (){

	}

}
