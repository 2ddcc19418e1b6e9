// Does the engine's part: builds the scene in code, plays it frame by frame and acts as the player.
using System;
using System.Collections;
using UnityEngine;
using EnvironmentData;

static class Program
{
    static void Main()
    {
        Console.WriteLine("== Lobby");
        ChatHolder chat = new ChatHolder();
        chat.AddMsg("Anna: ready");
        chat.AddMsg("Ben: ready");
        chat.AddMsg("Cleo: go!");
        Console.WriteLine("chat: " + string.Join(" | ", chat.msgs));

        ArrayList players = new ArrayList
        {
            new UserClass { name = "Cleo", score = 40 },
            new UserClass { name = "Anna", score = 75 },
            new UserClass { name = "Ben", score = 15 },
        };
        players.Sort(new CompareByName());
        PrintPlayers("by name", players);
        players.Sort(new CompareByScore());
        PrintPlayers("by score", players);

        Console.WriteLine("== Train");
        Path mainRoute = Scene.Route("Main route", new Vector3(0, 0, 0), new Vector3(0, 0, 40), new Vector3(0, 0, 150));
        Path northRoute = Scene.Route("North route", new Vector3(0, 0, 40), new Vector3(0, 0, 200));
        Path eastRoute = Scene.Route("East route", new Vector3(0, 0, 40), new Vector3(30, 0, 70), new Vector3(30, 0, 200));

        customJunctionData junction = Scene.Trigger("Junction", "junction", new Vector3(0, 0, 40), 5f).AddComponent<customJunctionData>();
        junction.junctionName = new[] { "North", "East" };
        junction.junctionPathObjects = new[] { northRoute, eastRoute };
        GameObject station = Scene.Trigger("Station", "stationStop", new Vector3(30, 0, 110), 4f);

        AirUnitMove train = Scene.Train(mainRoute, FollowType.Line, LoopType.Once);
        Scene.Carriage(train, new Vector3(0, 0, -6));
        passengerCounter passengers = train.UIcam.GetComponent<passengerCounter>();

        moveTo glider = new GameObject("Glider").AddComponent<moveTo>();
        glider.speed = 2f;
        glider.target = new GameObject("Glider target").transform;
        glider.target.position = new Vector3(20, 0, 0);

        train.accelerator.Value = 0.5f;
        train.gameObject.SendMessage("setSpeed");
        bool routeChosen = false, braking = false;
        for (int frame = 1; frame <= 1000; frame++)
        {
            Engine.Play(1);
            if (!routeChosen && train.textBoxLinks[1].gameObject.activeSelf)
            {
                Console.WriteLine("junction shows: " + train.textBoxLinks[0].text + ", " + train.textBoxLinks[1].text + "; taking " + train.textBoxLinks[1].text);
                train.gameObject.SendMessage("activatePath", "1");
                routeChosen = true;
            }
            if (!braking && Vector3.Distance(train.transform.position, station.transform.position) < 17f)
            {
                Console.WriteLine("braking for the station");
                train.gameObject.SendMessage("autoSpeedToZero");
                braking = true;
            }
            if (frame % 50 == 0)
                Console.WriteLine($"{frame / 50,2}s  train {train.transform.position}  speed {train.speed,5:F2}  needle {train.kMHneedleRotation1.transform.eulerAngles.z,3:F0}  glider {glider.transform.position}  passengers {passengers.totalPassengers}");
        }
    }

    static void PrintPlayers(string order, ArrayList players)
    {
        Console.Write("players " + order + ":");
        foreach (UserClass player in players)
            Console.Write(" " + player.name + " " + player.score);
        Console.WriteLine();
    }
}
