// The start: plays the Unity player's part on the stand-in engine. It builds the title scene,
// registers the park scene "TestScene" with blank prefabs and a park laid from a layout file, and
// runs frames of 1/30 s for the given seconds of game time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Each Host.Step advances Time.time by this amount, so one second of game time takes 30
    /// frames. A run of 10 seconds takes about 300 steps, because the loop stops at the first frame
    /// whose accumulated float time reaches the limit.
    /// </summary>
    private const float FrameTime = 1f / 30f;

    /// <summary>
    /// The blank prefabs of the park last built, by their layout character.
    /// </summary>
    public static Dictionary<char, BlockStructure> Blocks;

    public static int Main(string[] args)
    {
        // The exit codes are 2 for a wrong argument count, 1 for a missing layout file and 0 after
        // a full run.
        if (args.Length != 2)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- <layout file> <seconds>");
            return 2;
        }
        if (!File.Exists(args[0]))
        {
            Console.Error.WriteLine("layout file not found: " + args[0]);
            return 1;
        }
        string[] layout = File.ReadAllLines(args[0]);
        // The invariant culture makes "2.5" parse the same under any system locale. Text that is
        // not a number throws here, before any scene is built.
        float seconds = float.Parse(args[1], CultureInfo.InvariantCulture);

        // Of these system resolutions, only 1280x720 and 1920x1080 equal a size in the
        // SupportedResolutions that BuildTitle gives GameManager.
        Host.Resolutions = new[]
        {
            new Resolution { width = 800, height = 600 },
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1920, height = 1080 }
        };
        // Registration order gives the build indexes: Title is 0 and TestScene is 1. The lambda
        // captures the layout lines, so every load of TestScene rebuilds the park from the same
        // text.
        Host.RegisterScene("Title", BuildTitle);
        Host.RegisterScene("TestScene", () => BuildPark(layout));

        // Report reads the park's managers, so reports wait for the first sceneLoaded event.
        // BuildTitle at startup is called directly and raises none.
        bool loaded = false;
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            loaded = true;
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:F1}s {1} loaded", Time.time, scene.name));
        };

        BuildTitle();
        // nextReport only advances after a report. If TestScene loads at 12 s, the first frame
        // after the load reports at once, and later reports come at 20 s, 30 s and so on.
        float nextReport = 10f;
        while (Time.time < seconds)
        {
            Host.Step(FrameTime);
            if (loaded && Time.time >= nextReport)
            {
                Report();
                nextReport += 10f;
            }
        }
        return 0;
    }

    public static void BuildTitle()
    {
        GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        gameManager.SupportedResolutions = new[]
        {
            new ResolutionOption { Width = 1280, Height = 720 },
            new ResolutionOption { Width = 1920, Height = 1080 }
        };

        TitleFade title = new GameObject("Title").AddComponent<TitleFade>();
        title.FadeMask = new GameObject("FadeMask").AddComponent<CanvasGroup>();
        title.NextLevel = "TestScene";
    }

    /// <summary>
    /// One character a cell, the first line the top row: E entrance, # road, R ride, F food,
    /// T toilet, M big ride (2x2, the cell its top right), space empty.
    /// </summary>
    public static void BuildPark(string[] layout)
    {
        // Every block is built as a prefab, so it stays out of frames and scene searches. Place
        // makes a live copy for each cell.
        BlockStructure entrance = Prefab<BlockStructure>("Entrance");

        Road road = Prefab<Road>("Road");
        road.Cost = 10;
        // Prefab marked the road before these children existed, so Child marks each one itself.
        // The parent setter keeps each child at its world position, which here is the origin.
        road.Up = Child(road, "Up");
        road.T = Child(road, "T");
        road.Cross = Child(road, "Cross");
        road.L = Child(road, "L");

        BlockStructure ride = Prefab<BlockStructure>("Ride");
        ride.Cost = 100;
        ride.HappinessGain = 30;
        ride.PersonPrice = 10;
        ride.RideTime = 1f;
        ride.AttractionOffsets = new[] { new Vector3(0, 1, 0), new Vector3(0.3f, 1, 0) };

        BlockStructure food = Prefab<BlockStructure>("Food");
        food.Cost = 60;
        food.FoodGain = 40;
        food.PersonPrice = 5;
        food.AttractionOffsets = new[] { new Vector3(0, 0.5f, 0) };

        BlockStructure toilet = Prefab<BlockStructure>("Toilet");
        toilet.Cost = 40;
        toilet.SanitaryGain = 50;
        toilet.PersonPrice = 2;
        toilet.AttractionOffsets = new[] { new Vector3(0, 0, 0) };

        MegaBlockStructure bigRide = Prefab<MegaBlockStructure>("BigRide");
        bigRide.Cost = 300;
        bigRide.HappinessGain = 50;
        bigRide.PersonPrice = 15;
        bigRide.RideTime = 2f;
        bigRide.AttractionOffsets = new[] { new Vector3(-0.5f, 2, -0.5f), new Vector3(0, 2, 0), new Vector3(-1, 2, -1) };

        // Characters missing from this map, such as space, make TryGetValue leave prefab null, and
        // that cell is skipped.
        Blocks = new Dictionary<char, BlockStructure>
        {
            { 'E', entrance }, { '#', road }, { 'R', ride }, { 'F', food }, { 'T', toilet }, { 'M', bigRide }
        };

        Person visitor = Prefab<Person>("Visitor");
        Person king = Prefab<Person>("King");

        PlacementManager placementManager = new GameObject("PlacementManager").AddComponent<PlacementManager>();
        PeopleManager peopleManager = new GameObject("PeopleManager").AddComponent<PeopleManager>();
        peopleManager.People = new[] { visitor };
        peopleManager.King = king;
        peopleManager.KingCamera = new GameObject("KingCamera").AddComponent<Camera>();
        peopleManager.KingCamScreen = new GameObject("KingCamScreen").AddComponent<RectTransform>();
        peopleManager.PointsText = new GameObject("Points").AddComponent<Text>();
        peopleManager.GradeText = new GameObject("Grade").AddComponent<Text>();
        peopleManager.KingDemandText = new GameObject("KingDemand").AddComponent<Text>();
        peopleManager.KingQuests = new[] { "BUILD ME A BIGGER RIDE", "FEED MY COURT", "MORE TOILETS" };

        for (int row = 0; row < layout.Length; row++)
        {
            // The first line is the top row. With five layout lines, row 0 becomes y = 4 and row 4
            // becomes y = 0.
            int y = layout.Length - 1 - row;
            for (int x = 0; x < layout[row].Length; x++)
            {
                BlockStructure prefab;
                Blocks.TryGetValue(layout[row][x], out prefab);
                // A failed Place is reported and the loop goes on. Place checks gold before the
                // cells, so a layout of only R cells builds ten rides from the default 1000 gold
                // and reports the eleventh.
                if (prefab != null && placementManager.Place(prefab, x, y) == null)
                    Console.Error.WriteLine(string.Format("could not place {0} at {1},{2}", prefab.name, x, y));
            }
        }
    }

    private static T Prefab<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        T component = go.AddComponent<T>();
        Host.MakePrefab(go);
        return component;
    }

    private static GameObject Child(Component parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        Host.MakePrefab(child);
        return child;
    }

    /// <summary>
    /// FindObjectsOfType skips prefabs, so the Visitor and King prefabs are never counted. Live
    /// copies named from Visitor, such as "Visitor(Clone)", are counted.
    /// </summary>
    private static void Report()
    {
        PlacementManager placementManager = PlacementManager.Instance;
        PeopleManager peopleManager = PeopleManager.Instance;
        int visitors = 0;
        foreach (Person person in UnityEngine.Object.FindObjectsOfType(typeof(Person)))
        {
            if (!person.name.Contains("King"))
                visitors++;
        }
        // Gold and points are right-aligned in fixed widths, and the grade is left-aligned in
        // three characters, so the report lines stay in columns.
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
            "{0,5:F1}s gold {1,5} spent {2,4} visitors {3,3} points {4,4} grade {5,-3} king: {6}",
            Time.time, placementManager.Gold, placementManager.SpentGold, visitors, peopleManager.Points,
            peopleManager.GradeText.text, peopleManager.KingDemandText.text));
    }
}
