using System.Collections;
using System.Linq;
using UnityEngine;
using EnvironmentData;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds its objects in an empty scene and plays frames, as the engine does.
public class GameTests
{
    /// <summary>
    /// The engine's scene is shared, so each test starts by clearing it. This is also why parallel
    /// test runs are turned off for the assembly.
    /// </summary>
    public GameTests()
    {
        Engine.Clear();
    }

    static Vector3 V(float x, float z) => new Vector3(x, 0, z);

    static AirUnitMove Train(FollowType followType, LoopType loopType, params Vector3[] waypoints) =>
        Scene.Train(Scene.Route("Route", waypoints), followType, loopType);

    [Fact]
    public void ChatHolderKeepsTheNewest25Messages()
    {
        ChatHolder chat = new ChatHolder();
        // Thirty messages go in, so the five oldest (m0 to m4) must be dropped.
        for (int i = 0; i < 30; i++)
            chat.AddMsg("m" + i);
        Assert.Equal(Enumerable.Range(5, 25).Select(i => "m" + i), chat.msgs);
    }

    [Fact]
    public void PlayersSortByNameAndByLowestScore()
    {
        ArrayList players = new ArrayList
        {
            new UserClass { name = "Cleo", score = 40 },
            new UserClass { name = "Anna", score = 75 },
            new UserClass { name = "Ben", score = 15 },
        };
        players.Sort(new CompareByName());
        Assert.Equal(new[] { "Anna", "Ben", "Cleo" }, players.Cast<UserClass>().Select(p => p.name));
        players.Sort(new CompareByScore());
        Assert.Equal(new[] { 15, 40, 75 }, players.Cast<UserClass>().Select(p => p.score));
    }

    [Fact]
    public void MoveToGlidesAtSpeedTimesFrameTimeAndLandsOnItsTarget()
    {
        moveTo glider = new GameObject("Glider").AddComponent<moveTo>();
        glider.speed = 5f;
        glider.target = new GameObject("Target").transform;
        glider.target.position = V(1, 0);
        Engine.Play(1);
        // One frame moves speed times frame time: 5 × 0.02 = 0.1.
        Assert.Equal(0.1f, glider.transform.position.x, 4);
        // The remaining 0.9 takes nine frames, and the tenth checks that it stops on the target
        // instead of passing it.
        Engine.Play(10);
        Assert.True(glider.transform.position == glider.target.position);
    }

    [Theory]
    [InlineData(FollowType.Line, 0f)]
    [InlineData(FollowType.Waypoint, 0f)]
    [InlineData(FollowType.Guide, 12f)]
    [InlineData(FollowType.Guide, 8f)]
    public void VehicleFollowsATurningPathToItsLastWaypointAndOnceDestroyRemovesIt(FollowType followType, float guideSpeed)
    {
        AirUnitMove train = Train(followType, LoopType.Once_Destroy, V(0, 0), V(0, 20), V(20, 20), V(20, 40));
        train.speed = 10f;
        train.guideSpeed = guideSpeed;
        // At speed 10 and 0.02 s per frame, 250 frames cover 50 units, short of the 60-unit route.
        // So the vehicle must still exist here.
        Engine.Play(250);
        Assert.True(train != null);
        // After 400 frames it has had 80 units of travel, so it has reached the end and been
        // destroyed.
        Engine.Play(150);
        Assert.True(train == null);
        Assert.InRange(Vector3.Distance(train.transform.position, V(20, 40)), 0f, 1f);
    }

    [Fact]
    public void PingpongTurnsBackAtTheEnd()
    {
        AirUnitMove train = Train(FollowType.Line, LoopType.Pingpong, V(0, 0), V(0, 10), V(0, 20));
        train.speed = 10f;
        // 150 frames give 30 units on a 20-unit route: out to z 20, then back 10.
        Engine.Play(150);
        Assert.InRange(train.transform.position.z, 9f, 11f);
    }

    [Fact]
    public void SetSpeedClimbsToTheAcceleratorAndAutoSpeedToZeroStopsAndResetsIt()
    {
        AirUnitMove train = Train(FollowType.Line, LoopType.Once, V(0, 0), V(0, 500));
        // An accelerator value of 0.5 must give a target speed of 10, reached within 260 frames.
        train.accelerator.Value = 0.5f;
        train.gameObject.SendMessage("setSpeed");
        Engine.Play(260);
        Assert.InRange(train.speed, 10f, 10.05f);
        train.gameObject.SendMessage("autoSpeedToZero");
        Engine.Play(180);
        Assert.InRange(train.speed, -0.05f, 0f);
        Assert.Equal(0f, train.accelerator.Value);
    }

    [Fact]
    public void IncreaseAndDecreaseSpeedPassTheSpeedToTheCarriagesAndStopAtZero()
    {
        AirUnitMove train = Train(FollowType.Line, LoopType.Once, V(0, 0), V(0, 100));
        AirUnitMove carriage = Scene.Carriage(train, V(0, -5));
        train.gameObject.SendMessage("increaseSpeed");
        train.gameObject.SendMessage("increaseSpeed");
        // Two steps up and one down leave 1 on the carriage. The further step down must stop at 0,
        // not go to -1.
        train.gameObject.SendMessage("decreaseSpeed");
        Assert.Equal(1f, carriage.speed);
        train.gameObject.SendMessage("decreaseSpeed");
        train.gameObject.SendMessage("decreaseSpeed");
        Assert.Equal(0f, train.speed);
        Assert.Equal(0f, carriage.speed);
    }

    [Fact]
    public void NeedleReads360LessTwiceTheSpeed()
    {
        AirUnitMove train = Train(FollowType.Line, LoopType.Once, V(0, 0), V(0, 100));
        // 360 − 2 × 15 = 330.
        train.speed = 15f;
        Engine.Play(2);
        Assert.Equal(330f, train.kMHneedleRotation1.transform.eulerAngles.z, 2);
    }

    [Theory]
    [InlineData(KeyCode.T)]
    [InlineData(KeyCode.Y)]
    public void KeyPutsTheTrainOnItsBranchAndCarriagesNearTheSwitchPointFollow(KeyCode key)
    {
        AirUnitMove train = Train(FollowType.Line, LoopType.Once, V(0, 0), V(0, 100));
        Path main = train.path, branch = Scene.Route("Branch", V(0, 0), V(50, 50));
        GameObject switchPoint = new GameObject("Switch point");
        switchPoint.transform.position = V(0, -40);
        if (key == KeyCode.T)
        {
            train.deg45Path = branch;
            train.deg45PathWaypoint = switchPoint;
        }
        else
        {
            train.deg90Path = branch;
            train.deg90PathWaypoint = switchPoint;
        }
        // This carriage is 20 units from the switch point and must switch. The one at z 10 is 50
        // away and must stay.
        AirUnitMove near = Scene.Carriage(train, V(0, -20));
        AirUnitMove far = Scene.Carriage(train, V(0, 10));
        Engine.Play(1);
        Engine.Press(key);
        Engine.Play(2);
        Assert.Same(branch, train.path);
        Assert.Same(branch, near.path);
        Assert.Same(main, far.path);
    }

    [Fact]
    public void JunctionShowsItsNamesAndActivatePathTakesTheRouteForTrainAndNearCarriage()
    {
        AirUnitMove train = Train(FollowType.Line, LoopType.Once, V(0, 0), V(0, 100));
        Path main = train.path, left = Scene.Route("Left", V(0, 0), V(-50, 50)), right = Scene.Route("Right", V(0, 0), V(50, 50));
        customJunctionData junction = Scene.Trigger("Junction", "junction", V(0, 0), 5f).AddComponent<customJunctionData>();
        junction.junctionName = new[] { "Left", "Right" };
        junction.junctionPathObjects = new[] { left, right };
        AirUnitMove carriage = Scene.Carriage(train, V(0, -25));
        Engine.Play(1);
        Assert.Equal(junction.junctionName, train.textBoxLinks.Select(box => box.text));
        Assert.All(train.textBoxLinks, box => Assert.True(box.gameObject.activeSelf));

        // The index arrives as a string; "1" picks the second entry, "Right".
        train.gameObject.SendMessage("activatePath", "1");
        Assert.Same(right, train.path);
        Assert.All(train.textBoxLinks, box => Assert.False(box.gameObject.activeSelf));
        Engine.Play(1);
        Assert.Same(main, carriage.path);
        // At 25 units from the junction the carriage kept its path; at 15 it takes the new one.
        carriage.transform.position = V(0, -15);
        Engine.Play(1);
        Assert.Same(right, carriage.path);
    }

    [Fact]
    public void StoppedTrainInAStationAddsPassengersOncePerStop()
    {
        AirUnitMove train = Train(FollowType.Line, LoopType.Once, V(0, 0), V(0, 100));
        Scene.Trigger("Station", "stationStop", V(0, 0), 3f);
        passengerCounter counter = train.UIcam.GetComponent<passengerCounter>();
        Engine.Play(10);
        int firstStop = counter.totalPassengers;
        Assert.InRange(firstStop, 10, 39);
        Assert.Equal(firstStop.ToString(), counter.passengerText.text);

        // Leaving the station trigger and coming back counts as a new stop, so passengers are
        // added again.
        train.transform.position = V(0, 50);
        Engine.Play(1);
        train.transform.position = V(0, 0);
        Engine.Play(10);
        Assert.InRange(counter.totalPassengers - firstStop, 10, 39);
    }
}
