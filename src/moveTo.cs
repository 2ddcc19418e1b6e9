using UnityEngine;

	/// <summary>
	/// speed is in world units per second, scaled by frame time, so the glide rate does not depend
	/// on frame rate.
	/// </summary>
	[System.Serializable]
public class moveTo : MonoBehaviour {

	//example
	public float speed;
	public Transform target;
	public float rotateSpeed;
	
	public virtual void  Start (){

	}

	//this equals -update-
	public virtual void  Update (){

		//using move towards (higher resource usage)
		transform.position = Vector3.MoveTowards(transform.position,target.position,speed*Time.deltaTime);

	}
}
