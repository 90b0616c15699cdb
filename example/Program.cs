/*
 * Turns each line of standard input, three numbers for the horizontal axis, the vertical axis and
 * a duration in seconds, into that many engine frames with those axes held, then prints the state
 * of the active scene. Boot must run first: it empties the engine, builds prefabs into the static
 * fields and registers the two scene builders, which the engine calls on a load and which read
 * those fields. Show also runs as the engine's beforeLoad hook, so the last state of a scene is
 * printed before its root objects are destroyed.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Does the host's part for the scripts in src/: builds the intro and "main" scenes, holds the
// axes that each line of standard input gives and prints what a screen would show.
public static class Program {
    /// <summary>
    /// Prefabs built by Boot and read by the scene builders; cars is also the template copied for
    /// the live road traffic and is handed to ResetCars as its group.
    /// </summary>
    static GameObject rememberer, particle, cars;
    static GameObject[] hairs;
    /// <summary>
    /// skins goes to each HouseKeeping.skinColors, pants to each ColorClothing.possibleColors.
    /// </summary>
    static Color[] skins = { new Color(0.96f, 0.8f, 0.69f), new Color(0.78f, 0.57f, 0.44f), new Color(0.45f, 0.3f, 0.2f) };
    static Color[] pants = { new Color(0.8f, 0.1f, 0.1f), new Color(0.1f, 0.6f, 0.2f), new Color(0.9f, 0.8f, 0.1f) };

    static void Main() {
        Boot(0);
        // Set only after Boot, so any load during Boot runs with no hook; later loads print the
        // outgoing scene first.
        Engine.beforeLoad = Show;
        string line;
        while ((line = Console.ReadLine()) != null) {
            // Tokens are split on spaces with empties dropped, and a token that will not parse
            // becomes NaN. For example "1 0 0.5" holds right for 0.5 s, while "1 x 2" or "1 0" is
            // skipped with a note on standard error.
            float[] v = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(Parse).ToArray();
            if (v.Length != 3 || v.Any(float.IsNaN)) {
                Console.Error.WriteLine("skipped: " + line);
                continue;
            }
            Hold(v[0], v[1], v[2]);
            Show();
        }
    }

    /// <summary>
    /// The invariant culture makes a decimal point read the same under any locale; NaN marks
    /// failure so Main can reject the whole line.
    /// </summary>
    static float Parse(string s) {
        float f;
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : float.NaN;
    }

    // Starts afresh with the prefabs, kept across loads under an inactive object, and loads a scene.
    public static void Boot(int scene) {
        // Reset empties the object list, coroutines and scene list and zeroes the frame count, so
        // a second Boot starts over and the scenes must be registered again below.
        Engine.Reset();
        GameObject assets = new GameObject("Assets");
        // The inactive Assets root hides the prefabs from FindObjectsOfType, so none of their
        // behaviours get Start or Update, and DontDestroyOnLoad keeps the root through every load.
        assets.SetActive(false);
        GameObject.DontDestroyOnLoad(assets);
        rememberer = Make("Rememberer", 0, 0, assets.transform, "Rememberer");
        rememberer.AddComponent<RememberDetails>();
        particle = Make("PantsParticle", 0, 0, assets.transform);
        particle.AddComponent<MeshRenderer>();
        particle.AddComponent<Rigidbody>();
        particle.AddComponent<PantsParticles>().mForce = 1;
        hairs = new[] { Make("Spikes", 0, 0, assets.transform), Make("Bun", 0, 0, assets.transform) };

        // The cars group: the leader at the group's origin and a follower 5 units behind on x,
        // which stops within 4 units and has a field of view.
        cars = Make("Cars", 0, 0, assets.transform);
        GameObject leader = Make("CarLeader", 0, 0, cars.transform, "CarLeader");
        Box(leader, 2, 1);
        leader.AddComponent<NavMeshAgent>().speed = 8;
        leader.AddComponent<NPCNavigation>();
        GameObject car = Make("Car", -5, 0, cars.transform, "Car");
        Box(car, 2, 1);
        NavMeshAgent follow = car.AddComponent<NavMeshAgent>();
        follow.speed = 8;
        follow.stoppingDistance = 4;
        car.AddComponent<CarFollowLeader>().myLeader = leader.transform;
        Watch(car);

        // Registration order is the build index, so 0 is intro and 1 is main.
        Engine.AddScene("intro", Intro);
        Engine.AddScene("main", MainScene);
        SceneManager.LoadScene(scene);
        // The engine builds a pending scene only at the end of a frame, so one frame is run here.
        Engine.Frame();
    }

    // Holds the axes for that long; a move presses a key in its first frame.
    public static void Hold(float horizontal, float vertical, float seconds) {
        Input.horizontal = horizontal;
        Input.vertical = vertical;
        // A key counts as pressed only when some axis is nonzero, and only in the first frame; the
        // axes themselves stay held after Hold returns, until the next call.
        Input.anyKeyDown = horizontal != 0 || vertical != 0;
        // The frame count is seconds over the 0.02 s step, rounded to even on a half: 0.5 gives 25
        // frames, while 0.01 or a negative time gives none.
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) {
            Engine.Frame();
            Input.anyKeyDown = false;
        }
    }

    static void Intro() {
        MainCamera(2, -6);
        GameObject player = Make("Player", 0, 0, null, "Player");
        ColorCharacter look = Character(player);
        MeshRenderer[] legs = { Leg(player, -0.2f), Leg(player, 0.2f) };
        // The two legs are the same renderers in the character's pants and in the animation's
        // legs, so a colour set through one shows in the other.
        look.myPants = legs;

        GameObject intro = Make("Intro", 0, 2);
        StartAnim anim = intro.AddComponent<StartAnim>();
        anim.myRememberer = rememberer;
        anim.pantsParticle = particle;
        anim.legs = legs;
        anim.myColor = look;
        anim.smallRip = new AudioClip { name = "smallRip" };
        anim.bigRip = new AudioClip { name = "bigRip" };
        anim.particleNum = 10;
        anim.title = Make("Title", 0, 4).AddComponent<TextMesh>();
        anim.title.text = "Title";
        Make("Subtitle", 0, 0, anim.title.transform).AddComponent<TextMesh>().text = "Subtitle";
        // Hiding the title also hides its Subtitle child, which is inactive through its parent.
        anim.title.gameObject.SetActive(false);
        intro.AddComponent<AudioSource>();
        // Animator events go only to behaviours on the Animator's own object, so StartAnim and its
        // AudioSource share this object. The clip fires SmallRip at 0.5 s (25 frames),
        // MakeParticles at 1, ColorLegs at 1.5 and StartTheGame at 3, added in rising time order
        // as the Animator requires.
        Animator clip = intro.AddComponent<Animator>();
        clip.AddEvent(0.5f, "SmallRip");
        clip.AddEvent(1, "MakeParticles");
        clip.AddEvent(1.5f, "ColorLegs");
        clip.AddEvent(3, "StartTheGame");
    }

    static void MainScene() {
        GameObject cam = MainCamera(8, -11);
        Text end = UiText("EndText", "", null);
        // One hidden end text is shared by the camera's HouseKeeping and the pickup's EndScreen.
        end.enabled = false;
        cam.GetComponent<HouseKeeping>().endText = end;

        // The main-scene player is a solid 1 by 1 box with a body; its Animator has no events, and
        // Show reads its Walking flag.
        GameObject player = Make("Player", 0, 0, null, "Player");
        player.AddComponent<Rigidbody>();
        Box(player, 1, 1);
        PlayerMovement move = player.AddComponent<PlayerMovement>();
        move.mSpeed = 4;
        move.rSpeed = 10;
        player.AddComponent<Animator>();
        Character(player);

        Text tutorial = UiText("Tutorial", "Walk with the arrow keys", null);
        UiText("TutorialHint", "Find some pants", tutorial.transform);
        tutorial.gameObject.AddComponent<TutorialText>().otherText = UiText("Warning", "Don't be seen", null);

        // The pants pickup sits 12.5 units left of the start, tagged Pants, with a 2 by 2 trigger;
        // the manhole mirrors it 12.5 units right.
        GameObject pickup = Make("PantsPickup", -12.5f, 0, null, "Pants");
        pickup.AddComponent<MeshRenderer>();
        pickup.AddComponent<ColorClothing>().possibleColors = pants;
        Box(pickup, 2, 2, true);
        EndScreen win = pickup.AddComponent<EndScreen>();
        win.endText = end;
        win.myRememberer = rememberer;

        GameObject manhole = Make("Manhole", 12.5f, 0);
        Box(manhole, 2, 2, true);
        manhole.AddComponent<Manhole>().fSpeed = 2;

        GameObject guard = Npc("Guard", 0, 8.8f);
        // The guard faces -z, towards the player's start 8.8 units away; its two legs hang under a
        // Pants child.
        guard.transform.rotation = Quaternion.LookRotation(new Vector3(0, 0, -1));
        Watch(guard);
        GameObject guardPants = Make("Pants", 0, 0, guard.transform);
        guardPants.AddComponent<MeshRenderer>();
        guardPants.AddComponent<ColorClothing>().possibleColors = pants;
        Leg(guardPants, -0.2f);
        Leg(guardPants, 0.2f);

        // The walker starts disabled, looping between two waypoints at z -14; it and a Friend are
        // given to the TriggerNPCNav on a 6 by 1 trigger at z -5, between the player's start and
        // the walker.
        NPCNavigation walk = Npc("Walker", 3, -10).AddComponent<NPCNavigation>();
        walk.enabled = false;
        walk.looping = true;
        walk.waitTime = 1;
        walk.myWaypoints = new[] { Make("Waypoint", 3, -14).transform, Make("Waypoint", -3, -14).transform };
        GameObject crossing = Make("WalkTrigger", 0, -5);
        Box(crossing, 6, 1, true);
        TriggerNPCNav trigger = crossing.AddComponent<TriggerNPCNav>();
        trigger.myNPCs = new[] { walk };
        trigger.friends = new[] { Npc("Friend", 5, -10) };

        Transform[] road = { Make("Waypoint", 0, 40).transform, Make("Waypoint", 30, 40).transform };
        // Live traffic is a copy of the cars prefab at (-30, 0, 40); the copied follower's
        // myLeader points at the copied leader, not the prefab's. The copy's first child is its
        // CarLeader, made first in Boot, which is sent along the road.
        GameObject live = (GameObject)Object.Instantiate(cars, new Vector3(-30, 0, 40), Quaternion.identity);
        live.transform.Cast<Transform>().First().GetComponent<NPCNavigation>().myWaypoints = road;
        // ResetCars at the road's far end gets the prefab as carGroup and the live copy as
        // myCarObj, plus the start point and the road.
        GameObject roadEnd = Make("RoadEnd", 30, 40);
        Box(roadEnd, 2, 6, true);
        ResetCars reset = roadEnd.AddComponent<ResetCars>();
        reset.carGroup = cars;
        reset.startPos = Make("RoadStart", -30, 40).transform;
        reset.myCarObj = live.transform;
        reset.waypoints = road;
    }

    // Positions are on the ground, relative to the parent.
    static GameObject Make(string name, float x, float z, Transform parent = null, string tag = "Untagged") {
        GameObject g = new GameObject(name);
        g.tag = tag;
        g.transform.parent = parent;
        g.transform.position = (parent == null ? new Vector3() : parent.position) + new Vector3(x, 0, z);
        return g;
    }

    static void Box(GameObject g, float x, float z, bool trigger = false) {
        BoxCollider box = g.AddComponent<BoxCollider>();
        // Every box is 2 high; x and z give the footprint, so (2, 1) is a car and (6, 1) a strip.
        box.size = new Vector3(x, 2, z);
        box.isTrigger = trigger;
    }

    static Text UiText(string name, string text, Transform parent) {
        Text t = Make(name, 0, 0, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static GameObject MainCamera(float height, float z) {
        GameObject cam = Make("Main Camera", 0, z, null, "MainCamera");
        // Make places objects at height 0, so the height is set afterwards.
        cam.transform.position = new Vector3(0, height, z);
        cam.AddComponent<Camera>();
        // Each camera carries the skin and hair palettes for HouseKeeping and a CameraMovement
        // aimed at a new Focus object at the origin.
        HouseKeeping pools = cam.AddComponent<HouseKeeping>();
        pools.skinColors = skins;
        pools.hairStyles = hairs;
        CameraMovement follow = cam.AddComponent<CameraMovement>();
        follow.lSpeed = 5;
        follow.mSpeed = 5;
        follow.height = 8;
        follow.offset = 6;
        follow.targetObj = Make("Focus", 0, 0).transform;
        return cam;
    }

    static ColorCharacter Character(GameObject g) {
        ColorCharacter look = g.AddComponent<ColorCharacter>();
        // Skin is the renderer on the object itself; pants start empty, and Intro replaces them
        // with the legs.
        look.mySkin = new[] { g.AddComponent<MeshRenderer>() };
        look.myPants = new MeshRenderer[0];
        look.myHead = Make("Head", 0, 0, g.transform).transform;
        return look;
    }

    static MeshRenderer Leg(GameObject g, float x) {
        MeshRenderer leg = Make("Leg", x, 0, g.transform).AddComponent<MeshRenderer>();
        leg.material.color = new Color(0.2f, 0.3f, 0.8f);
        return leg;
    }

    static GameObject Npc(string name, float x, float z) {
        GameObject npc = Make(name, x, z);
        Box(npc, 1, 1);
        // NPCs get a solid 1 by 1 box and a default-speed agent, so Show lists them with the cars.
        npc.AddComponent<NavMeshAgent>();
        Character(npc);
        return npc;
    }

    static void Watch(GameObject g) {
        NPCFieldOfView sight = g.AddComponent<NPCFieldOfView>();
        sight.mAngle = 45;
        sight.mCheckRange = 25;
        sight.lookTime = 1;
        // The exclamation mark is a hidden child; Show prints ! while it is active.
        sight.explamationPoint = Make("!", 0, 0, g.transform);
        sight.explamationPoint.SetActive(false);
    }

    public static void Show() {
        // Needs an active Player-tagged object with a ColorCharacter, which both scene builders
        // make; Animator and CameraMovement may be missing, and the intro player has no Animator,
        // so both are checked below.
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        ColorCharacter look = player.GetComponent<ColorCharacter>();
        Animator anim = player.GetComponent<Animator>();
        CameraMovement cam = Camera.main.GetComponent<CameraMovement>();
        Console.WriteLine("{0:F2}s {1}", Time.time, SceneManager.GetActiveScene().name);
        Console.WriteLine("  player {0} skin {1} pants [{2}] hair {3}{4}", player.transform.position, Hex(look.mySkinColor),
            string.Join(" ", look.myPants.Select(p => Hex(p.material.color))), look.myHair.name, anim && anim.GetBool("Walking") ? " walking" : "");
        Console.WriteLine("  camera {0} spotter {1}", Camera.main.transform.position, cam && cam.spotter ? cam.spotter.name : "-");
        // Prefabs under the inactive Assets root are not found, so only the scene's NPCs and the
        // live cars are listed.
        foreach (NavMeshAgent npc in Object.FindObjectsOfType<NavMeshAgent>()) {
            NPCFieldOfView sight = npc.GetComponent<NPCFieldOfView>();
            Console.WriteLine("  {0} {1}{2}", npc.name, npc.transform.position, sight && sight.explamationPoint.activeSelf ? " !" : "");
        }
        // Only enabled texts are printed, so the hidden end text is left out until it is enabled.
        foreach (Text t in Object.FindObjectsOfType<Text>().Where(t => t.enabled))
            Console.WriteLine("  text \"{0}\" {1}", t.text, Hex(t.color));
        foreach (TextMesh t in Object.FindObjectsOfType<TextMesh>())
            Console.WriteLine("  text \"{0}\" {1}", t.text, Hex(t.color));
        Console.WriteLine("  sound {0}, {1} pants particles", AudioSource.lastPlayed ? AudioSource.lastPlayed.name : "-",
            Object.FindObjectsOfType<PantsParticles>().Length);
    }

    static string Hex(Color c) {
        // Each channel is scaled to 0 to 255 and rounded, and alpha is dropped: a channel of 0.2
        // gives 51, printed 33.
        return string.Format("#{0:X2}{1:X2}{2:X2}", (int)Math.Round(c.r * 255), (int)Math.Round(c.g * 255), (int)Math.Round(c.b * 255));
    }
}
