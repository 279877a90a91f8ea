/*
 * Builds small parks from rows of characters with Program.BuildPark and runs them on the host to
 * check visitors, payments, points and grade, the king's visits and the gizmo spheres. Each row is
 * a grid row and each character selects a block through Program.Blocks, with spaces left empty.
 * Gold changes on PlacementManager are the visible trace of what visitors pay, and PeopleManager
 * holds the points, grade texts and king state that the tests read after stepping.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Visitors, points and grade, the king, and the editor gizmos, on small parks
/// built by the example's scene builder.
/// </summary>
public class ParkTests : HostTest
{
    /// <summary>
    /// Finds every live Person in the scene by scanning for the component, so the king is included
    /// with the visitors.
    /// </summary>
    private static List<Person> Visitors()
    {
        List<Person> found = new List<Person>();
        foreach (Person person in Object.FindObjectsOfType(typeof(Person)))
            found.Add(person);
        return found;
    }

    /// <summary>
    /// The gold taken at each payment while the park runs, admissions included.
    /// </summary>
    private static List<int> Payments(float seconds)
    {
        // Each step that changes gold adds one entry holding the difference. Two payments in the
        // same frame merge into one entry, and a drop in gold would appear as a negative one.
        List<int> payments = new List<int>();
        int gold = PlacementManager.Instance.Gold;
        for (float time = 0; time < seconds; time += Frame)
        {
            Host.Step(Frame);
            if (PlacementManager.Instance.Gold != gold)
                payments.Add(PlacementManager.Instance.Gold - gold);
            gold = PlacementManager.Instance.Gold;
        }
        return payments;
    }

    [Fact]
    public void VisitorPaysAdmissionRidesAndLeavesBrokeWithPoints()
    {
        // The visitor starts with 45 gold. Admission of 25 and two rides at 10 take it to 0, after
        // which it leaves with 2 points scored.
        Program.BuildPark(new[] { "    E   ", " R#####R" });
        PeopleManager people = PeopleManager.Instance;
        people.OnePerson = true;
        people.People[0].Money = 45;

        Assert.Equal(new[] { 25, 10, 10 }, Payments(15f));
        Assert.Empty(Visitors());
        Assert.Equal(2, people.Points);
    }

    [Fact]
    public void VisitorsSeekFoodThenHappinessThenSanitation()
    {
        // The expected payments are admission 25, then F at 5, R at 10 and T at 2. Sanitation is
        // set lowest yet served last, so the order follows food, happiness, sanitation rather than
        // which need is smallest.
        Program.BuildPark(new[] { "   E   ", "F#####T", "R#     " });
        PeopleManager people = PeopleManager.Instance;
        people.OnePerson = true;
        Person template = people.People[0];
        template.Food = 20;
        template.Happiness = 15;
        template.Sanitation = 10;

        Assert.Equal(new[] { 25, 5, 10, 2 }, Payments(12f).GetRange(0, 4));
    }

    [Fact]
    public void StuckVisitorsLeaveWithoutPointsButTheKingStays()
    {
        Program.BuildPark(new[] { "E#" });
        Person visitor = UnityEngineExtensions.Instantiate<Person>(PeopleManager.Instance, PeopleManager.Instance.People[0].gameObject);
        Person king = UnityEngineExtensions.Instantiate<Person>(PeopleManager.Instance, PeopleManager.Instance.King.gameObject);
        Person starved = UnityEngineExtensions.Instantiate<Person>(PeopleManager.Instance, PeopleManager.Instance.People[0].gameObject);
        // The visitor and the king start together at (1, 0, 0). The copy with Food -1 and three
        // places been is the starved one.
        visitor.transform.position = king.transform.position = new Vector3(1, 0, 0);
        starved.Food = -1;
        starved._placesBeen = 3;

        Run(4f);

        // Unity's bool conversion of an object is false once it is destroyed, so this checks that
        // both visitors are gone while the king remains.
        Assert.False(visitor || starved);
        Assert.True(king);
        Assert.Equal(3, PeopleManager.Instance.Points);
    }

    [Fact]
    public void AttractionsChargeRewardAndSeatRidersAtFreePoints()
    {
        // Calling PersonArrived on F, R and T lifts the visitor's food, happiness and sanitation
        // to 140, 130 and 150 and takes 5, 10 and 2 gold.
        Program.BuildPark(new[] { "FRT" });
        Person visitor = PeopleManager.Instance.People[0];
        int gold = PlacementManager.Instance.Gold;
        foreach (char kind in "FRT")
            Program.Blocks[kind].PersonArrived(visitor);
        Assert.Equal(new[] { 140, 130, 150 }, new[] { visitor.Food, visitor.Happiness, visitor.Sanitation });
        Assert.Equal(gold + 5 + 10 + 2, PlacementManager.Instance.Gold);

        BlockStructure ride = PlacementManager.Instance.GetBlock(1, 0);
        // Turning the ride at cell (1, 0) by 90 degrees about Y carries the offset (0.3, 1, 0) of
        // point 1 to (0, 1, -0.3), which puts it near (1, 1, -0.3) in the world.
        ride.transform.localEulerAngles = new Vector3(0, 90, 0);
        Assert.True(Vector3.Distance(new Vector3(1, 1, -0.3f), ride.RandomAttractionPoint(1)) < 0.1f);
        // Two riders get seats 0 and 1 in either order, which is why their sum is 1. A third gets
        // -1 while both are taken, and removing one frees that seat for the next AddRider.
        int first = ride.AddRider();
        int second = ride.AddRider();
        Assert.Equal(1, first + second);
        Assert.Equal(-1, ride.AddRider());
        ride.RemoveRider(second);
        Assert.Equal(second, ride.AddRider());
    }

    [Fact]
    public void PointsLessTheRankGiveTheGradeAndFasterSpawning()
    {
        Program.BuildPark(new[] { "E#R" });
        PeopleManager people = PeopleManager.Instance;
        Host.Step(Frame);
        Assert.Equal("F", people.GradeText.text);

        // Adding 450 points moves the grade from F to C. A further 5 yields 453 rather than 455,
        // so AddPoints does not add its argument unchanged once points have built up.
        people.AddPoints(450);
        Host.Step(Frame);
        Assert.Equal("C", people.GradeText.text);
        Assert.Equal("450", people.PointsText.text);
        people.AddPoints(5);
        Assert.Equal(453, people.Points);

        // The grade reads SSS after both large additions, so more points do not move it past SSS.
        people.AddPoints(1300);
        Host.Step(Frame);
        Assert.Equal("SSS", people.GradeText.text);
        people.AddPoints(1000);
        Host.Step(Frame);
        Assert.Equal("SSS", people.GradeText.text);

        // With this many points, a new visitor is expected within 0.7 seconds.
        int before = Visitors().Count;
        Run(0.7f);
        Assert.Equal(before + 1, Visitors().Count);
    }

    [Fact]
    public void KingArrivesAfterSpendingDemandsAndLeavesWhenPleased()
    {
        Program.BuildPark(new[] { "  R  ", "E###R" });
        PeopleManager people = PeopleManager.Instance;
        // With the spending requirement lowered to 200 and a short demand time, the king is
        // expected within the first second of running.
        people.KingSpendingRequirement = 200;
        people.KingDemandTime = 2f;
        people.KingCameraOffset = new Vector3(0, 10, 0);
        Run(1f);

        Person king = Visitors().Find(person => person.name.Contains("King"));
        Assert.Equal("THE BLING DADDY KING HAS ARRIVED", people.KingDemandText.text);
        Assert.True(people.KingCamScreen.gameObject.activeSelf);
        Assert.True(Vector3.Distance(king.transform.position + people.KingCameraOffset, people.KingCamera.transform.position) < 1f);
        // The spawned king has Food 200 while the King template keeps 100, so arrival changes the
        // copy and not the template.
        Assert.Equal(200, king.Food);
        Assert.Equal(100, people.King.Food);

        // Once the 2-second demand time has passed, a quest text is shown, SpentGold is back to 0
        // and KingDemand holds a value other than -1.
        Run(1.5f);
        Assert.Contains(people.KingDemandText.text, people.KingQuests);
        Assert.Equal(0, PlacementManager.Instance.SpentGold);
        Assert.NotEqual(-1, people.KingDemand);

        // Fulfilling the demand clears it to -1. The king leaves within 0.1 seconds, the camera
        // screen closes and at least 50 points are added.
        people.DemandFufilled();
        Run(0.1f);
        Assert.Equal(-1, people.KingDemand);
        Assert.Equal("THE BLING DADDY KING IS PLEASED", people.KingDemandText.text);
        Assert.False(king);
        Assert.False(people.KingCamScreen.gameObject.activeSelf);
        Assert.True(people.Points >= 50);
    }

    [Fact]
    public void BlocksAndVisitorsDrawTheirGizmoSpheres()
    {
        Program.BuildPark(new[] { "R" });
        Person visitor = UnityEngineExtensions.Instantiate<Person>(PeopleManager.Instance, PeopleManager.Instance.People[0].gameObject);
        visitor.transform.position = new Vector3(4, 0, 4);
        visitor.yOffset = 0.5f;

        // Four spheres are expected. Sphere 3 sits at the visitor's position raised by its yOffset
        // of 0.5, and sphere 2 uses the same (0.3, 1, 0) offset that the turned ride in the
        // attraction test carries to (1, 1, -0.3).
        var spheres = Host.DrawGizmos();

        Assert.Equal(4, spheres.Count);
        Assert.Equal((new Vector3(0, 0, 0), 0.25f, Color.yellow), spheres[0]);
        Assert.Equal((new Vector3(0.3f, 1, 0), 0.25f, Color.green), spheres[2]);
        Assert.Equal((new Vector3(4, 0.5f, 4), 0.25f, Color.yellow), spheres[3]);
    }
}
