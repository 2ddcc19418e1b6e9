/*
 * Moves a vehicle along a Path by running one follow coroutine at a time, chosen by followType,
 * and shares the indices next, add and end with CheckLoop, which restarts or destroys the object
 * when a run ends. Each frame Update turns the speedometer needle, sets rotateSpeed and
 * minDistCheck from the current speed, and on the lead vehicle reads the T and Y keys to switch to
 * the 45 or 90 degree path. Objects with type2 set act as trailers: they copy parentTrain's speed
 * and take over the parent's path once they come near the switch waypoint. Junction triggers show
 * route names and store the junction's routes; activatePath then switches the lead at once and
 * starts updatePath on each trailer, which switches only within 20 units of the junction. Station
 * triggers send one passenger update to UIcam per stop.
 */
using UnityEngine;
using System.Collections;
using tk2dRuntime.TileMap;
using EnvironmentData;

/// <summary>
/// This is main script for ERS game. This script will handle player and other vehicle movement.
/// </summary>
public class AirUnitMove : Unit
{
    /// <summary>
    /// Cached in Start only after the path check, so with no path it stays unset and no follow
    /// coroutine runs.
    /// </summary>
    Transform tm;

    /// <summary>
    /// The point FollowGuide moves along movePoints ahead of the body, which then chases it;
    /// OnDrawGizmos also draws it.
    /// </summary>
    Vector3 guidePos;
	int start;
    int end;
    /// <summary>
    /// Index of the point currently headed for; add is added to it on each arrival.
    /// </summary>
    int next;
    /// <summary>
    /// Step direction, +1 or -1; Pingpong in CheckLoop flips its sign.
    /// </summary>
    int add;

    /// <summary>
    /// Loop condition of the follow coroutines; clearing it ends the loop, and CheckLoop then runs.
    /// </summary>
    bool bUpdate; // on updating
	/// <summary>
	/// Marks a trailer: no input, needle, junction or station handling, and its speed comes from
	/// parentTrain.
	/// </summary>
	public bool type2;
    public GameObject target1;
    public Path deg45Path;
    public Path deg90Path;
    public GameObject deg45PathWaypoint;
    public GameObject deg90PathWaypoint;
    public GameObject UIcam;
    public bool acceptInput;
    public GameObject[] trailersAttached;
    public Vector3 previous;
    /// <summary>
    /// While true, updatePath keeps polling the distance to currentJunction; currentJunctionUpdate
    /// sets it and a path switch clears it.
    /// </summary>
    public bool updateJunctionOnce= true;
    public float velocity;
    public GameObject kMHneedleRotation;
    public GameObject kMHneedleRotation1;
    public float temp;
    public GameObject parent;
    public GameObject currentJunction;
    /// <summary>
    /// Latch so a trailer takes its parent's path only once per switch; resetPathUpdate clears it.
    /// </summary>
    public bool updatePathOnce;
    public GameObject trailerAttachment;
    public Path currentPath;
    /// <summary>
    /// Radius within which FindNextWaypoint treats a waypoint as reached; Update sets it from the
    /// speed band.
    /// </summary>
    public float minDistCheck;
    public tk2dUIScrollbar accelerator;
    public float allowedSpeed;
    [SerializeField]
    private AirUnitMove parentTrain;
    public Path[] dynamicRouteList;
    public tk2dTextMesh[] textBoxLinks;
    private string[] junctionNames;
    private Vector3 needleAngles;


    private void Start()
    {
        
        if (trailerAttachment!= null)
        {
            // The attachment's world position is written as this object's local position.
            transform.localPosition = trailerAttachment.transform.position;
        }
        
        if (path == null)
        {
            Debug.LogError("Object reference not set to an instance of Path object. Set " + transform.name + "'s path.");
            return;
        }

        tm = GetComponent<Transform>();

        start = 0;

        next = add = 1;

		// Index of the last point, e.g. 5 waypoints in Waypoint mode give end = 4.
		end = followType == FollowType.Waypoint ? path.waypoints.Count - 1 : path.movePoints.Count - 1;

        if (followType != FollowType.Guide)
            showGuide = false;

		// Trailers keep their placed position instead of snapping to the first waypoint.
		if (!type2)
			tm.position = path.waypoints [start];

        // Faces movePoints[1], so a 3D path needs at least two movePoints here.
        if (path.gameMode == GAME_MODE._3D)
			tm.LookAt (path.movePoints [next]);


        guidePos = path.movePoints[start];

        StartUpdate();
    }

    private void FixedUpdate()
    {
    }

    private void Update()
    {
        //NEEDLE
        if (!type2)
        {
            temp = speed * 2f;
            // The Lerp only moves x and y, which stay zero; z is then overwritten with -temp, so
            // at speed 30 the target angle is z = -60.
            needleAngles = Vector3.Lerp(needleAngles, new Vector3(0, 0, temp), Time.deltaTime / 10f);
            needleAngles.z = -temp;
            // Slerp clamps t to 1, so the needle takes needleAngles on the same frame.
            kMHneedleRotation1.transform.eulerAngles = Vector3.Slerp(kMHneedleRotation1.transform.eulerAngles, needleAngles, 5f);
        }

        if (type2)
        {
            // Trailers mirror the lead's speed every frame, so parentTrain must be assigned on any
            // type2 object.
            speed = parentTrain.speed;
        }


        // Speed bands: at 25, rotateSpeed becomes 2 and minDistCheck 5. At 10 or below only
        // minDistCheck changes, and above 50 neither changes, so the last band's values stay.
        if (speed <= 10f)
        {
            minDistCheck = 1f;
        }
        else if (speed>10f&&speed<=20f)
	    {
            rotateSpeed = 1f;
            minDistCheck =3f;
        }
        else if (speed > 20f && speed <= 30f)
        {
            rotateSpeed = 2f;
            minDistCheck = 5f;
        }
        else if (speed > 30f && speed <= 40f)
        {
            rotateSpeed = 3f;
            minDistCheck = 8f;
        }
        else if (speed > 40f && speed <= 50f)
        {
            rotateSpeed = 3f;
            minDistCheck = 10f;
        }


        if (!type2)
        {
            if (acceptInput && Input.GetKeyDown(KeyCode.T))
            {
                set45Deg();

            }
            if (acceptInput && Input.GetKeyDown(KeyCode.Y))
            {
                set90Deg();
                

            }
        }else{

            // Trailer path switch: within 25 units of the waypoint copied in by set45Deg or
            // set90Deg, it takes the path of the object in parent, restarts at point 0 and is
            // destroyed at that path's end.
            if(deg45PathWaypoint != null)
                if(Vector3.Distance(transform.position,deg45PathWaypoint.transform.position)<25f && !updatePathOnce){
                    path = parent.gameObject.GetComponent<AirUnitMove>().path;
                    currentPath = path;
                    next = 0;
                    loopType = LoopType.Once_Destroy;
                    updatePathOnce = true;
                }
        }
    }

    private void resetPathUpdate()
    {
        // Clearing the latch lets the next approach to deg45PathWaypoint switch the path again.
        updatePathOnce = false;
    }

    private void setSpeed()
    {
        // Target speed scales with the frame time, e.g. accelerator 0.5 at deltaTime 0.02 gives
        // 1000 × 0.5 × 0.02 = 10.
        allowedSpeed = 1000 * accelerator.Value * Time.deltaTime;
        if (speed < allowedSpeed)
        {
            StartCoroutine("autoSpeedGain");
        }
        else
        {
            StartCoroutine("autoSpeedReduce");
        }
    }

    IEnumerator autoSpeedGain()
    {
        // Speed rises 2 units per second; allowedSpeed is read every frame, so a later setSpeed
        // call moves the stop point.
        while (speed < allowedSpeed)
        {
            speed += 2f * Time.deltaTime;
            yield return null;
        }
    }
    IEnumerator autoSpeedReduce()
    {
        while (speed > allowedSpeed)
        {
            speed -= 2f * Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Switches this vehicle to the chosen junction route at once, while trailers switch only when
    /// updatePath finds them near the junction.
    /// </summary>
    void activatePath(string routeIndex)
    {
        // routeIndex must be a numeric index into dynamicRouteList, or int.Parse throws.
        path = dynamicRouteList[int.Parse(routeIndex)];
        // The running follow coroutine reads path and next every frame, so the vehicle heads for
        // the new route's first point.
        next = 0;
        loopType = LoopType.Once_Destroy;
        for (int i = 0; i < trailersAttached.Length; i++)
        {
            trailersAttached[i].GetComponent<AirUnitMove>().StartCoroutine("updatePath", path);
        }

        // junctionNames is only set by a junction trigger. Calling this before one has been
        // entered throws.
        for (int i = 0; i < junctionNames.Length; i++)
        {
            textBoxLinks[i].gameObject.SetActive(false);
        }
    }

    void currentJunctionUpdate(GameObject junction)
    {
        currentJunction= junction;
        // Re-arms the polling loop in updatePath for this junction.
        updateJunctionOnce = true;
    }

    IEnumerator updatePath(Path newPath)
    {
        print("DoSomething Loop11");
        // Polls once per frame until this trailer is within 20 units of currentJunction, which
        // currentJunctionUpdate must have set beforehand.
        while (updateJunctionOnce)
        {
            print("DoSomething Loop222");

            if(Vector3.Distance(this.gameObject.transform.position, currentJunction.transform.position)<20f){
                path = newPath;
                next = 0;
                loopType = LoopType.Once_Destroy;
                updateJunctionOnce = false;
            }
            
            yield return null;
        }
    }


    void increaseSpeed()
    {
        // Trailers get the same value so the whole train keeps one speed.
        speed++;
        for (int i = 0; i < trailersAttached.Length; i++)
        {
            trailersAttached[i].GetComponent<AirUnitMove>().speed = speed;
        }
    }

    void decreaseSpeed()
    {
        // Only positive speeds are lowered, e.g. 0.5 becomes -0.5, while 0 or less stays as is.
        if (speed > 0f)
        {
            speed--;
            
        }
        for (int i = 0; i < trailersAttached.Length; i++)
        {
            trailersAttached[i].GetComponent<AirUnitMove>().speed = speed;
        }
    }

    IEnumerator autoSpeedToZero()
    {
        // The lead stops both named speed coroutines so they cannot push speed back up, and zeroes
        // the accelerator.
        if (!type2)
        {
            StopCoroutine("autoSpeedReduce");
            StopCoroutine("autoSpeedGain");

            accelerator.Value = 0f;
        }

        while (speed > 0f)
        {
            // Decays at 3 units per second; the last frame can leave speed slightly below zero.
            speed -= 3f * Time.deltaTime;
            yield return null;
        }
    }
    

    void set45Deg()
    {
        path = deg45Path;
        next = 0;
        loopType = LoopType.Once_Destroy;
        for (int i = 0; i < trailersAttached.Length; i++)
        {
            // Trailers receive only the marker; their Update switches them to the lead's path once
            // they are near it.
            trailersAttached[i].GetComponent<AirUnitMove>().deg45PathWaypoint = this.deg45PathWaypoint;
        }
    }

    void set90Deg()
    {
        path = deg90Path;
        next = 0;
        loopType = LoopType.Once_Destroy;
        for (int i = 0; i < trailersAttached.Length; i++)
        {
            // Written into the trailers' deg45PathWaypoint field, so one proximity check in Update
            // serves both turns.
            trailersAttached[i].GetComponent<AirUnitMove>().deg45PathWaypoint = deg90PathWaypoint;
        }
    }
    
	void OnTriggerEnter(Collider other)
	{
        if(!type2){
            if (other.gameObject.tag == "junction")
            {
                Debug.Log("IN_JUNCTION");
                for (int i = 0; i < trailersAttached.Length; i++)
                {
                    // Each trailer stores the junction it will measure its switch distance
                    // against.
                    trailersAttached[i].GetComponent<AirUnitMove>().currentJunctionUpdate(other.gameObject);
                }

                // Reads indices 0 and 1, so the junction needs at least two names, and
                // textBoxLinks needs at least one box per name.
                junctionNames = other.gameObject.GetComponent<customJunctionData>().junctionName;

                print(junctionNames[0]);
                print(junctionNames[1]);
                print(junctionNames.Length);

                for (int i = 0; i < junctionNames.Length; i++)
                {
                    textBoxLinks[i].text = junctionNames[i];
                    textBoxLinks[i].gameObject.SetActive(true);
                }

                // activatePath's numeric index refers to this array.
                dynamicRouteList = other.gameObject.GetComponent<customJunctionData>().junctionPathObjects;

                print(dynamicRouteList[0]);
                print(dynamicRouteList[1]);
            }
        }
	}

    /// <summary>
    /// Ensures one passenger update per stop; OnTriggerExit clears it.
    /// </summary>
    bool updatePassengersOnce;

    void OnTriggerStay(Collider other)
    {
        if (!type2)
        {
            if (other.gameObject.tag == "stationStop" && speed <= 0f && !updatePassengersOnce)
            {
                    // Random.Range with ints excludes the maximum, so the count is 10 to 39.
                    UIcam.SendMessage("passengerUpdate", UnityEngine.Random.Range(10, 40));
                    updatePassengersOnce = true;
            }

        }
    }

    void OnTriggerExit(Collider other)
    {
        if (!type2)
        {
            if (other.gameObject.tag == "stationStop")
            {
                updatePassengersOnce = false;
            }
            if (other.gameObject.tag == "junction")
            {
                junctionNames = other.gameObject.GetComponent<customJunctionData>().junctionName;

                print(junctionNames[0]);
                print(junctionNames[1]);
                print(junctionNames.Length);

                for (int i = 0; i < junctionNames.Length; i++)
                {
                    textBoxLinks[i].text = junctionNames[i];
                    // Leaving the junction hides every name box again.
                    textBoxLinks[i].gameObject.SetActive(false);
                }

            }
        }
    }

    #region Private Functions
    /// <summary>
    /// This function set script on update.
    /// </summary>
    void StartUpdate()
    {
        // Called from Start and from CheckLoop after the previous coroutine has left its loop, so
        // the loops run one after another.
        bUpdate = true;

        switch (followType)
        {
            case FollowType.Waypoint:
                StartCoroutine(FollowWaypoint());
                break;
            case FollowType.Line:
                StartCoroutine(FollowLine());
                break;
            case FollowType.Guide:
                StartCoroutine(FollowGuide());
                break;
        }
    }

    /// <summary>
    /// This function move towards next waypoint. (Do not support in 2D platform)
    /// </summary>
    /// <returns></returns>
    IEnumerator FollowWaypoint()
    {
        if (path.gameMode == GAME_MODE._2D)
        {
            // With bUpdate cleared the loop below is skipped and CheckLoop runs at once.
            Debug.LogError("This script do not support 'FollowType(Waypoint)' in 2D platform. Use another 'FollowType'.");
            bUpdate = false;
        }

        while (bUpdate)
        {
            if (FindNextWaypoint(tm.position))
            {
                if (next < 0 || next > path.waypoints.Count - 1)
                {
                    // Past either end, next is clamped and the loop ends, e.g. 5 waypoints with
                    // next = 5 clamp to 4.
                    next = next < 0 ? 0 : path.waypoints.Count - 1;
                    bUpdate = false;
                }

                if (waitOnWaypoint)
                    yield return new WaitForSeconds(waitTime);
            }
			RotateToTarget(path.waypoints[next], rotateSpeed);
            // Moves forward while turning toward the waypoint, so reaching it relies on the
            // minDistCheck radius rather than an exact hit.
            tm.Translate(Vector3.forward * speed * Time.deltaTime);

            yield return null;
        }

        CheckLoop();
    }

    /// <summary>
    /// This function move towards next movePoint.
    /// </summary>
    /// <returns></returns>
    IEnumerator FollowLine()
    {
        while (bUpdate)
        {
            // Trailers never advance next here and only rotate toward the current point.
            if (!type2 && FindNextMovePoint(tm.position))
            {
                if (next < 0 || next > path.movePoints.Count - 1)
                {
                    next = next < 0 ? 0 : path.movePoints.Count - 1;
                    bUpdate = false;
                }

                if (waitOnWaypoint)
                    yield return new WaitForSeconds(waitTime);
            }
            if (!type2)
            {
                if (path.gameMode == GAME_MODE._3D)
                    RotateToTarget(path.movePoints[next], rotateSpeed);
                // MoveTowards lands exactly on the point, which the exact equality in
                // FindNextMovePoint needs.
                tm.position = Vector3.MoveTowards(tm.position, path.movePoints[next], speed * Time.deltaTime);
            }
            else if (path.gameMode == GAME_MODE._3D)
                RotateToTarget(path.movePoints[next], rotateSpeed);
            yield return null;
        }

        CheckLoop();
    }

    /// <summary>
    /// This function move towards guide. Guide is a outer point which is not touching movePoint. 
    /// So guide will move towards next movePoint and object(this) will follow guide.
    /// The guide stops at the last movePoint, and the loop ends once object(this) has reached it there.
    /// </summary>
    /// <returns></returns>
    IEnumerator FollowGuide()
    {
        while (bUpdate)
        {
            FindNextMovePoint(guidePos);
            if (next < 0 || next > path.movePoints.Count - 1)
            {
                next = next < 0 ? 0 : path.movePoints.Count - 1;

                // The run ends only after the body has reached the guide exactly at the last
                // movePoint.
                if (guidePos == tm.position) 
                {
                    bUpdate = false;
                }
            }
            
            guidePos = Vector3.MoveTowards(guidePos, path.movePoints[next], guideSpeed * Time.deltaTime);

            // Yielding before the body moves means it chases the guide position computed in the
            // previous frame.
            yield return null;
            
            if (path.gameMode == GAME_MODE._3D)
                RotateToTarget(guidePos, rotateSpeed);

            tm.position = Vector3.MoveTowards(tm.position, guidePos, speed * Time.deltaTime);
        }
        CheckLoop();
    }

    /// <summary>
    /// This function find next move point.
    /// </summary>
    /// <param name="currentPos"></param>
    /// <returns></returns>
    bool FindNextMovePoint(Vector3 currentPos)
    {
        // next advances on an exact position match, but the result is true only when that point
        // also matches a waypoint, so waits happen only there.
        Vector3 wPos = path.movePoints[next];

        // end is refreshed to the last index unless Pingpong has set it to 0.
        if (end != 0) end = path.movePoints.Count - 1;

        if (currentPos == wPos)
        {
            next += add;

            return IsOnWaypoint();
        }
        return false;
    }

    /// <summary>
    /// This function find next waypoint.
    /// </summary>
    /// <param name="currentPos"></param>
    /// <returns></returns>
    bool FindNextWaypoint(Vector3 currentPos)
    {
        Vector3 wPos = path.waypoints[next];

        if (end != 0) end = path.waypoints.Count - 1;

        if ((currentPos - wPos).magnitude < minDistCheck)
        {
            next += add;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Check movePoint have same position with waypoint(c).
    /// </summary>
    /// <returns></returns>
    bool IsOnWaypoint()
    {
        for (int i = 0; i < path.waypoints.Count; i++)
        {
            // Compares the body's own position, not the point passed to FindNextMovePoint.
            if (tm.position == path.waypoints[i])
                return true;
        }
        return false;
    }
    
    /// <summary>
    /// This function check loop state when last movePoint or last waypoint reach.
    /// </summary>
    void CheckLoop()
    {
        switch (loopType)
        {
            // Once leaves the object at the end with nothing restarted.
            case LoopType.Once:
                break;
            case LoopType.Once_Destroy:
                Destroy(gameObject);
                break;
            case LoopType.Loop:
                start = 0;
                next = 1;
                end = followType == FollowType.Waypoint ? path.waypoints.Count - 1 : path.movePoints.Count - 1;
                // The body jumps to the first movePoint even in Waypoint mode; add keeps its
                // current sign.
                tm.position = path.movePoints[start];
                guidePos = path.movePoints[start];
                StartUpdate();
                break;
            case LoopType.Cycle:
                // Restarts from start without moving the body, so it travels back to the first
                // point.
                next = start;
                StartUpdate();
                break;
            case LoopType.Pingpong:
                if (end == 0)
                    end = followType == FollowType.Waypoint ? path.waypoints.Count - 1 : path.movePoints.Count - 1;
                else
                    end = 0;

                add *= -1;
                // Reverses direction, e.g. with 5 points next sits clamped at 4, add becomes -1
                // and next becomes 3.
                next += add;
                StartUpdate();
                break;
        }
    }
    #endregion

    #region Public Functions
    /// <summary>
    /// This function rotate object towards target. Used for full rotation.
    /// </summary>
    /// <param name="target"></param>
    /// <param name="speed"></param>
    public void RotateToTarget(Vector3 target, float speed)
    {
        Vector3 vec = target - tm.position;

        vec.Normalize();

        // Normalize yields a zero vector for a very short offset, so this skips rotating when
        // already at the target.
        if (vec.magnitude < float.Epsilon) return;

        Quaternion rotation = tm.rotation;
        Quaternion target_rot = Quaternion.LookRotation(vec);

        // The speed parameter hides the field; rotateSpeed 2 at deltaTime 0.02 turns 0.04 of the
        // remaining angle per frame.
        tm.rotation = Quaternion.Lerp(rotation, target_rot, speed * Time.deltaTime);
    }


    #endregion

    void OnDrawGizmos()
    {
        // Shows the guide only when showGuide is set, which Start clears unless in Guide mode.
        if (showGuide) Gizmos.DrawSphere(guidePos, 0.5f);
    }
}
