// Builds scene objects in code, as a Unity scene file would; the example and the tests use it.
using System.Linq;
using System.Reflection;
using UnityEngine;
using EnvironmentData;

public static class Scene
{
    public static Path Route(string name, params Vector3[] points)
    {
        Path path = new GameObject(name).AddComponent<Path>();
        path.waypoints.AddRange(points);
        return path;
    }

    // An object with a sphere trigger, such as a junction or a station.
    public static GameObject Trigger(string name, string tag, Vector3 position, float radius)
    {
        GameObject trigger = new GameObject(name) { tag = tag };
        trigger.transform.position = position;
        trigger.AddComponent<Collider>().radius = radius;
        return trigger;
    }

    // The lead train, with its needle, accelerator, hidden route text boxes and the UI camera.
    public static AirUnitMove Train(Path path, FollowType followType, LoopType loopType)
    {
        AirUnitMove train = new GameObject("Train").AddComponent<AirUnitMove>();
        train.gameObject.AddComponent<Collider>();
        train.path = path;
        train.followType = followType;
        train.loopType = loopType;
        train.rotateSpeed = 5f;
        train.acceptInput = true;
        train.kMHneedleRotation1 = new GameObject("Needle");
        train.accelerator = new GameObject("Accelerator").AddComponent<tk2dUIScrollbar>();
        train.textBoxLinks = new[] { TextBox("Route 0"), TextBox("Route 1") };
        train.textBoxLinks.ToList().ForEach(box => box.gameObject.SetActive(false));
        train.UIcam = new GameObject("UI Camera");
        train.UIcam.AddComponent<passengerCounter>().passengerText = TextBox("Passengers");
        train.trailersAttached = new GameObject[0];
        train.dynamicRouteList = new Path[0];
        return train;
    }

    static tk2dTextMesh TextBox(string name)
    {
        return new GameObject(name).AddComponent<tk2dTextMesh>();
    }

    // A carriage steering along the train's waypoints, hooked to the train as the scene loader does.
    public static AirUnitMove Carriage(AirUnitMove train, Vector3 position)
    {
        AirUnitMove carriage = new GameObject("Carriage").AddComponent<AirUnitMove>();
        carriage.transform.position = position;
        carriage.type2 = true;
        carriage.path = train.path;
        carriage.followType = FollowType.Waypoint;
        carriage.rotateSpeed = train.rotateSpeed;
        carriage.parent = train.gameObject;
        carriage.trailersAttached = new GameObject[0];
        carriage.dynamicRouteList = new Path[0];
        typeof(AirUnitMove).GetField("parentTrain", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(carriage, train);
        train.trailersAttached = train.trailersAttached.Append(carriage.gameObject).ToArray();
        return carriage;
    }
}
