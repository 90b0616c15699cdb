// A plain stand-in of the Unity engine that runs these scripts outside Unity: the frame, scene loads,
// box physics, nav agents, animator events and the other components. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine;

// The host's side: it registers the scenes in build order and runs the frames.
public static class Engine {
    internal static List<GameObject> objects = new List<GameObject>();
    internal static List<Routine> routines = new List<Routine>();
    internal static List<(string name, Action build)> scenes = new List<(string, Action)>();
    internal static int frame, pending = -1, loads;
    internal static Scene active;
    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    public static Action beforeLoad;

    public static void AddScene(string name, Action build) {
        scenes.Add((name, build));
    }

    public static void Reset() {
        objects.Clear();
        routines.Clear();
        scenes.Clear();
        frame = 0;
        pending = -1;
        AudioSource.lastPlayed = null;
    }

    public static void Frame() {
        frame++;
        Starts();
        foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
            if (b && b.enabled && b.started)
                b.Call("Update");
        foreach (Routine r in routines.ToArray())
            if (!r.done && r.owner && Time.time >= r.wake - 1e-4f)
                r.Step();
        routines.RemoveAll(r => r.done || !r.owner);
        foreach (Component c in Object.FindObjectsOfType<Component>())
            if (c)
                c.Tick();
        // Trigger messages come here after Update, coroutines and movement of the same frame;
        // Unity sends them from its physics step, before Update.
        Triggers();
        Starts();
        if (pending >= 0)
            Load();
    }

    static void Starts() {
        foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
            if (b && b.enabled && !b.started) {
                b.started = true;
                b.Call("Start");
            }
    }

    static void Load() {
        if (beforeLoad != null)
            beforeLoad();
        foreach (GameObject g in objects.ToArray())
            if (g.transform.parent == null && !g.kept)
                Object.Destroy(g);
        int i = pending;
        pending = -1;
        active = new Scene { handle = ++loads, name = scenes[i].name };
        scenes[i].build();
    }

    static void Triggers() {
        Collider[] all = Object.FindObjectsOfType<Collider>();
        var now = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < all.Length; i++)
            for (int j = i + 1; j < all.Length; j++) {
                Collider a = all[i], b = all[j];
                // A pair fires when either collider is a trigger, with no Rigidbody needed, and
                // only OnTriggerEnter is sent; Unity needs a Rigidbody on one of the two and also
                // sends OnTriggerStay and OnTriggerExit.
                if (!a || !b || !(a.isTrigger || b.isTrigger) || !a.Overlaps(b))
                    continue;
                if (now.Add((a, b)) && !touching.Contains((a, b))) {
                    Send(a, "OnTriggerEnter", b);
                    Send(b, "OnTriggerEnter", a);
                }
            }
        touching = now;
    }

    internal static void Send(Component to, string method, params object[] args) {
        if (to)
            foreach (MonoBehaviour b in to.gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (b)
                    b.Call(method, args);
    }

    internal static void Log(MonoBehaviour b, string method, Exception e) {
        Console.Error.WriteLine(b.GetType().Name + "." + method + ": " + e.GetType().Name + ": " + e.Message);
    }
}

public class Collider : Component {
    public bool isTrigger;
    public Vector3 size = Vector3.one;

    /// <summary>
    /// Boxes here are centred on the transform with fixed axes, ignoring rotation and scale, unlike
    /// a Unity BoxCollider, which has a center offset and turns and scales with its transform.
    /// </summary>
    internal bool Overlaps(Collider o) {
        Vector3 d = o.transform.position - transform.position;
        for (int i = 0; i < 3; i++)
            if (Math.Abs(d[i]) > (size[i] + o.size[i]) / 2)
                return false;
        return true;
    }

    // How far along the ray it enters this box; -1 where it misses or starts inside.
    internal float Enter(Vector3 origin, Vector3 direction) {
        float near = 0, far = float.MaxValue;
        for (int i = 0; i < 3; i++) {
            float lo = transform.position[i] - size[i] / 2 - origin[i], hi = lo + size[i];
            if (Math.Abs(direction[i]) < 1e-6f) {
                if (lo > 0 || hi < 0)
                    return -1;
                continue;
            }
            near = Math.Max(near, Math.Min(lo / direction[i], hi / direction[i]));
            far = Math.Min(far, Math.Max(lo / direction[i], hi / direction[i]));
        }
        return near > 0 && near <= far ? near : -1;
    }
}

public class BoxCollider : Collider {
}

public struct RaycastHit {
    public Collider collider;
}

public static class Physics {
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
        hitInfo = new RaycastHit();
        // Triggers are always skipped here, whereas Unity's Raycast hits triggers by default.
        foreach (Collider c in Object.FindObjectsOfType<Collider>().Where(c => !c.isTrigger)) {
            float d = c.Enter(origin, direction.normalized);
            if (d >= 0 && d <= maxDistance) {
                maxDistance = d;
                hitInfo.collider = c;
            }
        }
        return hitInfo.collider != null;
    }
}

public enum ForceMode { Impulse }

public class Rigidbody : Component {
    public Vector3 velocity;

    public void AddForce(Vector3 force, ForceMode mode) { velocity += force; }

    /// <summary>
    /// Bodies here only drift at their velocity, with no gravity, drag or collision, whereas a
    /// Unity Rigidbody falls under gravity by default.
    /// </summary>
    internal override void Tick() { transform.position += velocity * Time.deltaTime; }
}

// Goes straight to its destination.
public class NavMeshAgent : Behaviour {
    public float speed = 3.5f;
    public float stoppingDistance;
    public bool isStopped;
    Vector3? destination;

    public void SetDestination(Vector3 target) { destination = target; }
    public void Stop() { isStopped = true; }
    public void Resume() { isStopped = false; }

    internal override void Tick() {
        if (destination == null || isStopped)
            return;
        Vector3 d = destination.Value - transform.position;
        if (d.magnitude <= stoppingDistance)
            return;
        transform.rotation = Quaternion.LookRotation(d);
        transform.position += d.normalized * Math.Min(speed * Time.deltaTime, d.magnitude);
    }
}

public class Animator : Behaviour {
    Dictionary<string, bool> bools = new Dictionary<string, bool>();
    List<(float time, string method)> events = new List<(float, string)>();
    float played;
    int next;

    public void SetBool(string name, bool value) { bools[name] = value; }

    public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }

    // The host adds its clip's events in time order.
    public void AddEvent(float time, string functionName) {
        events.Add((time, functionName));
    }

    internal override void Tick() {
        played += Time.deltaTime;
        for (; next < events.Count && events[next].time <= played + 1e-4f; next++)
            Engine.Send(this, events[next].method);
    }
}

public class AudioClip : Object {
}

public class AudioSource : Behaviour {
    // What the host shows instead of a sound.
    public static AudioClip lastPlayed;
    public AudioClip clip;

    public void Play() { lastPlayed = clip; }
}

public class Material {
    public Color color = new Color(1, 1, 1);
}

public class MeshRenderer : Component {
    public Material material = new Material();
}

public class Camera : Behaviour {
    public static Camera main {
        get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
    }
}

public class TextMesh : Component {
    public string text;
    public Color color;
}
