using UnityEngine;
using System.Collections;

[System.Serializable]
	class CompareByScore : System.Collections.IComparer {
	/// <summary>
	/// Sorts ascending, so the lowest score comes first; ties compare as equal.
	/// </summary>
	public virtual int Compare ( object userA, object userB  ){

		//cast the objects to a compatiable type
		UserClass a = userA as UserClass;
		UserClass b = userB as UserClass;
		
		
		return a.score.CompareTo(b.score);
		
	}	
}
