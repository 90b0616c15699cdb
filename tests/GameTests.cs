/*
 * Runs the game frame by frame and checks the intro, the main level's characters, walking, camera,
 * patrols, sight, cars, manhole, win and tutorial. Each test starts a scene with Program.Boot,
 * advances time with Program.Hold, and reads state through static helpers that look objects up
 * again on every call, so they still work after a scene reload. EndsWith checks the shared ending:
 * the message shows, then "main" is loaded again two seconds later. Until waits for a condition
 * within a time limit, and Near compares vectors with a small tolerance.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
    /// <summary>
    /// These helpers search again on every read. A test that must check an object after it is
    /// destroyed keeps its own reference instead, as EndsWith's player argument does.
    /// </summary>
    static GameObject Player { get { return GameObject.FindGameObjectWithTag("Player"); } }
    static Text EndText { get { return GameObject.Find("EndText").GetComponent<Text>(); } }
    static string Scene { get { return SceneManager.GetActiveScene().name; } }

    // The message shows, then "main" is loaded anew.
    static void EndsWith(string message, GameObject player) {
        Assert.True(EndText.enabled);
        Assert.Equal(message, EndText.text);
        Program.Hold(0, 0, 2);
        // A destroyed Unity object converts to false, so this asserts that the old player was
        // removed by the reload.
        Assert.False(player);
        Assert.Equal("main", Scene);
    }

    static void Until(Func<bool> done, float seconds) {
        // Runs at most seconds / Time.deltaTime frames and stops early once done is true. For
        // example, with a 0.02-second step and 3 seconds, that is up to 150 frames. The assert
        // after the loop fails if the limit ran out first.
        for (int i = 0; i < seconds / Time.deltaTime && !done(); i++)
            Engine.Frame();
        Assert.True(done());
    }

    static void Near(Vector3 want, Vector3 got) {
        // Passes when the distance between the two vectors is under 0.1 units. The message prints
        // both vectors when it fails.
        Assert.True((want - got).magnitude < 0.1f, want + " is not " + got);
    }

    [Fact]
    public void IntroRipsThePantsAndCarriesTheLookIntoMain() {
        Program.Boot(0);
        StartAnim anim = Object.FindObjectsOfType<StartAnim>()[0];
        // Takes the pants colour before the rip, so the checks below can prove the title inherits
        // it.
        Color pants = anim.legs[0].material.color;
        Program.Hold(0, 0, 1.1f);
        Assert.Same(anim.bigRip, AudioSource.lastPlayed);
        Assert.True(anim.title.gameObject.activeSelf);
        Assert.Equal(pants, anim.title.color);
        Assert.Equal(pants, anim.title.transform.Cast<Transform>().Single().GetComponent<TextMesh>().color);
        Assert.Equal(anim.particleNum, Object.FindObjectsOfType<PantsParticles>().Length);
        // Each torn particle's starting speed must equal its mForce, to three decimal places.
        Assert.All(Object.FindObjectsOfType<PantsParticles>(), p => Assert.Equal(p.mForce, p.GetComponent<Rigidbody>().velocity.magnitude, 3));
        Program.Hold(0, 0, 0.5f);
        ColorCharacter intro = anim.myColor;
        Assert.All(anim.legs, leg => Assert.Equal(intro.mySkinColor, leg.material.color));
        Program.Hold(0, 0, 1.5f);
        Assert.Equal("main", Scene);
        Assert.Equal(10, Object.FindObjectsOfType<PantsParticles>().Length);
        Assert.Equal(intro.mySkinColor, Player.GetComponent<ColorCharacter>().mySkinColor);
        Assert.Same(intro.myHair, Player.GetComponent<ColorCharacter>().myHair);
    }

    [Fact]
    public void CharactersTakeSkinAndHairFromThePoolsAndPantsOneColour() {
        Program.Boot(1);
        Program.Hold(0, 0, 0.1f);
        HouseKeeping pools = Camera.main.GetComponent<HouseKeeping>();
        ColorCharacter[] all = Object.FindObjectsOfType<ColorCharacter>();
        Assert.Equal(4, all.Length);
        foreach (ColorCharacter c in all) {
            Assert.Contains(c.mySkin[0].material.color, pools.skinColors);
            Assert.Contains(c.myHair, pools.hairStyles);
            // The chosen hair must be the head's only child, and it carries the same name as the
            // pool entry.
            Assert.Equal(c.myHair.name, c.myHead.Cast<Transform>().Single().name);
        }
        GameObject pants = GameObject.Find("Pants");
        Color colour = pants.GetComponent<MeshRenderer>().material.color;
        Assert.Contains(colour, pants.GetComponent<ColorClothing>().possibleColors);
        // Exactly two child legs must share the parent pants' colour.
        Assert.Equal(2, pants.transform.Cast<Transform>().Count(leg => leg.GetComponent<MeshRenderer>().material.color.Equals(colour)));
    }

    [Fact]
    public void PlayerWalksAtItsSpeedFacingTheWayItGoes() {
        Program.Boot(1);
        GameObject player = Player;
        Program.Hold(-1, 0, 1);
        // Going by the asserted position, the pair (-1, 0) held for one second moves the player 4
        // units toward -x, and the player turns to face that way.
        Near(new Vector3(-4, 0, 0), player.transform.position);
        Near(new Vector3(-1, 0, 0), player.transform.forward);
        Assert.True(player.GetComponent<Animator>().GetBool("Walking"));
        Program.Hold(0, 0, 0.2f);
        // Walking must switch off within 0.2 seconds of letting go.
        Assert.False(player.GetComponent<Animator>().GetBool("Walking"));
    }

    [Fact]
    public void CameraFollowsAboveAndBehindInMainOnly() {
        Program.Boot(1);
        Program.Hold(-1, 0, 1);
        Program.Hold(0, 0, 1);
        // In main the camera settles 8 units above and 11 behind the player.
        Near(Player.transform.position + new Vector3(0, 8, -11), Camera.main.transform.position);

        Program.Boot(0);
        Vector3 start = Camera.main.transform.position;
        Player.transform.position = new Vector3(3, 0, 1);
        Program.Hold(0, 0, 0.5f);
        // In the intro the camera stays put. Its target still tracks the moved player.
        Near(start, Camera.main.transform.position);
        Near(Player.transform.position, Camera.main.GetComponent<CameraMovement>().targetObj.position);
    }

    [Fact]
    public void CrossingTheTriggerStartsThePatrolThatEndsWhereItDoesNotLoop() {
        Program.Boot(1);
        NPCNavigation walk = GameObject.Find("Walker").GetComponent<NPCNavigation>();
        GameObject friend = GameObject.Find("Friend"), trigger = GameObject.Find("WalkTrigger");
        // Walking toward -z crosses the trigger. That enables the walker and destroys both Friend
        // and the trigger.
        Program.Hold(0, -1, 2);
        Assert.True(walk.enabled);
        Assert.False(friend);
        Assert.False(trigger);
        Vector3 first = walk.myWaypoints[0].position, second = walk.myWaypoints[1].position;
        Until(() => walk.transform.position == first, 3);
        // The walker must stay at the first waypoint for at least half a second before heading on.
        Program.Hold(0, 0, 0.5f);
        Assert.True(walk.transform.position == first);
        Until(() => walk.transform.position == second, 3);
        Until(() => walk.transform.position == first, 4);
        // Turning looping off mid-patrol makes the walker finish at the second waypoint and then
        // destroy its own component.
        walk.looping = false;
        Until(() => !walk, 6);
        Assert.True(walk.transform.position == second);
    }

    [Fact]
    public void BeingSeenForLookTimeEndsTheRunButNotThroughAWall() {
        Program.Boot(1);
        GameObject guard = GameObject.Find("Guard"), player = Player;
        GameObject mark = guard.GetComponent<NPCFieldOfView>().explamationPoint;
        CameraMovement cam = Camera.main.GetComponent<CameraMovement>();
        GameObject wall = new GameObject("Wall");
        // The wall stands between the player's approach and the guard, so the guard's sight is
        // blocked.
        wall.transform.position = new Vector3(0, 0, 7.5f);
        wall.AddComponent<BoxCollider>().size = new Vector3(4, 2, 0.5f);
        Program.Hold(0, 1, 1.5f);
        Program.Hold(0, 0, 1.1f);
        // Even after a full second in view range, the wall keeps the mark hidden.
        Assert.False(mark.activeSelf);

        Object.Destroy(wall);
        // Once the wall is gone, the guard must spot the player within 0.1 seconds.
        Until(() => mark.activeSelf, 0.1f);
        Program.Hold(0, 0, 0.1f);
        Assert.True(guard.GetComponent<NavMeshAgent>().isStopped);
        Assert.Same(guard.transform, cam.spotter);
        // While spotted, the camera aims at the midpoint between the player and the guard.
        Near((player.transform.position + guard.transform.position) * 0.5f, cam.targetObj.position);
        Program.Hold(0, 0, 1);
        EndsWith("YOU'RE NOT WEARING PANTS!", player);
    }

    [Fact]
    public void CarsKeepTheirHeadingAndLetGoOutOfTheConeWhilePedestriansTurn() {
        Program.Boot(1);
        Program.Hold(0, 0, 0.5f);
        GameObject car = GameObject.FindGameObjectWithTag("Car"), guard = GameObject.Find("Guard");
        NPCFieldOfView sight = car.GetComponent<NPCFieldOfView>();
        NavMeshAgent drive = car.GetComponent<NavMeshAgent>();
        // The car is stopped so that a later restart can be seen in drive.isStopped.
        drive.Stop();
        Vector3 heading = car.transform.forward;
        Player.transform.position = car.transform.position + new Vector3(2, 0, 1);
        Until(() => sight.spottedPlayer, 1.1f);
        Program.Hold(0, 0, 0.5f);
        // A car that spots the player keeps its heading rather than turning toward them.
        Near(heading, car.transform.forward);
        Player.transform.position = car.transform.position + new Vector3(-2, 0, 2);
        Program.Hold(0, 0, 0.6f);
        // Moving the player out of the cone clears the mark and the camera's spotter, and it
        // restarts the car.
        Assert.False(sight.explamationPoint.activeSelf);
        Assert.Null(Camera.main.GetComponent<CameraMovement>().spotter);
        Assert.False(drive.isStopped);

        Player.transform.position = new Vector3(2.4f, 0, 5.6f);
        Until(() => guard.GetComponent<NPCFieldOfView>().spottedPlayer, 1.1f);
        Program.Hold(0, 0, 0.5f);
        // A guard, unlike a car, turns to face the player. 0.6² + 0.8² = 1, so the expected facing
        // is a unit vector.
        Near(new Vector3(0.6f, 0, -0.8f), guard.transform.forward);
    }

    [Fact]
    public void CarsFollowTheirLeaderAndStartAgainAtTheEndOfTheRoad() {
        Program.Boot(1);
        ResetCars reset = Object.FindObjectsOfType<ResetCars>()[0];
        Transform group = reset.myCarObj;
        GameObject car = GameObject.FindGameObjectWithTag("Car");
        float start = car.transform.position.x;
        Program.Hold(0, 0, 1);
        Assert.True(car.transform.position.x > start + 5);
        // At the end of the road the car group is replaced. The old group is destroyed and the new
        // one starts at startPos, with its leader on the shared waypoints and its followers bound
        // to that leader.
        Until(() => reset.myCarObj != group, 10);
        Assert.False(group.gameObject);
        Near(reset.startPos.position, reset.myCarObj.position);
        GameObject leader = GameObject.FindGameObjectWithTag("CarLeader");
        Assert.Same(reset.waypoints, leader.GetComponent<NPCNavigation>().myWaypoints);
        Assert.Same(leader.transform, GameObject.FindGameObjectWithTag("Car").GetComponent<CarFollowLeader>().myLeader);
    }

    [Fact]
    public void ManholeSinksThePlayerAndEndsTheRunOnce() {
        Program.Boot(1);
        GameObject player = Player;
        Program.Hold(1, 0, 3);
        // Walking toward +x for three seconds drops the player into the manhole. Physics, movement
        // and camera following are all stripped.
        Assert.True(player.transform.position.y < 0);
        Assert.Null(player.GetComponent<BoxCollider>());
        Assert.Null(player.GetComponent<Rigidbody>());
        Assert.Null(player.GetComponent<PlayerMovement>());
        Assert.Null(Camera.main.GetComponent<CameraMovement>());
        // A second EndGame request with a different message must not replace the manhole message,
        // so the run ends only once.
        Camera.main.GetComponent<HouseKeeping>().StartCoroutine("EndGame", "YOU'RE NOT WEARING PANTS!");
        EndsWith("You fell down a manhole and died", player);
    }

    [Fact]
    public void ReachingThePantsWinsAndTakesTheirColourToTheIntro() {
        Program.Boot(1);
        GameObject pickup = GameObject.FindGameObjectWithTag("Pants");
        Program.Hold(-1, 0, 3);
        Color colour = pickup.GetComponent<MeshRenderer>().material.color;
        Assert.True(EndText.enabled);
        Assert.Equal("You got pants!", EndText.text);
        Program.Hold(0, 0, 2);
        Assert.Equal("intro", Scene);
        Assert.All(Object.FindObjectsOfType<StartAnim>()[0].legs, leg => Assert.Equal(colour, leg.material.color));
    }

    [Fact]
    public void TutorialTakesThePantsColourAndGoesOnAKeyAfterTwoSeconds() {
        Program.Boot(1);
        Program.Hold(0, 0, 0.1f);
        Color colour = GameObject.FindGameObjectWithTag("Pants").GetComponent<MeshRenderer>().material.color;
        GameObject tutorial = GameObject.Find("Tutorial");
        Assert.Equal(colour, tutorial.GetComponent<Text>().color);
        Assert.Equal(colour, GameObject.Find("TutorialHint").GetComponent<Text>().color);
        Assert.Equal(colour, tutorial.GetComponent<TutorialText>().otherText.color);
        // A key press before two seconds have passed must leave the tutorial in place. The same
        // press afterwards removes it.
        Program.Hold(1, 0, 0.1f);
        Assert.True(tutorial);
        Program.Hold(0, 0, 2);
        Program.Hold(1, 0, 0.1f);
        Assert.False(tutorial);
    }
}
