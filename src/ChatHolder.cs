using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
	class ChatHolder {

	public List<string> msgs;
	public string msg;
	
	//Functions

	public ChatHolder (){

		//set the default values
		msg = string.Empty;
		// Starts empty so AddMsg can be called right after construction.
		msgs = new List<string>();
		
	}

	public virtual void  AddMsg ( string message  ){
	
		// Caps the log at 25 entries, dropping the oldest first so the newest message is always
		// kept.
		if ( msgs.Count >= 25 ){
	
			//remove the oldes message
			msgs.RemoveAt(0);
		}
		
		//add the new message
		msgs.Add ( message );
	}
}
