/*
 * Orders UserClass objects by name for non-generic IComparer sorts.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
	class CompareByName : System.Collections.IComparer {
	
	public virtual int Compare ( object userA, object userB  ){

		UserClass a = userA as UserClass;
		UserClass b = userB as UserClass;
		
		// Uses culture-sensitive string ordering.
		return a.name.CompareTo(b.name);
		
	}	
}
