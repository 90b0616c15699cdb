// A plain stand-in of the Unity engine that runs these scripts outside Unity:
// objects, components, transforms, behaviours and their coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object {
    string myName;
    internal bool destroyed;

    public virtual string name { get { return myName; } set { myName = value; } }

    public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

    public static void Destroy(Object obj) {
        if (!obj)
            return;
        // Destruction here is immediate, whereas Unity delays it until after the current Update
        // loop.
        obj.destroyed = true;
        GameObject g = obj as GameObject;
        if (g == null) {
            ((Component)obj).gameObject.components.Remove((Component)obj);
            return;
        }
        foreach (Transform child in g.transform)
            Destroy(child.gameObject);
        foreach (Component c in g.components)
            c.destroyed = true;
        g.transform.parent = null;
        Engine.objects.Remove(g);
    }

    /// <summary>
    /// Only a GameObject is accepted here, and a component throws an invalid cast; Unity takes a
    /// component too and keeps its whole object.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) { ((GameObject)target).kept = true; }

    public static T[] FindObjectsOfType<T>() where T : Component {
        return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    // Copies the object with its children and components; references into the original point into the copy.
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
        var map = new Dictionary<Object, Object>();
        GameObject copy = Copy((GameObject)original, null, map);
        foreach (Object o in map.Values.ToArray())
            if (!(o is GameObject || o is Transform))
                Remap(o, map);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    static GameObject Copy(GameObject g, Transform parent, Dictionary<Object, Object> map) {
        GameObject c = new GameObject(g.name);
        c.tag = g.tag;
        // A copied root is always active here, whereas Unity's Instantiate keeps the original's
        // own active state.
        c.activeSelf = parent == null || g.activeSelf;
        c.transform.parent = parent;
        c.transform.localPosition = g.transform.localPosition;
        c.transform.localRotation = g.transform.localRotation;
        c.transform.localScale = g.transform.localScale;
        map[g] = c;
        map[g.transform] = c.transform;
        foreach (Component k in g.components.Where(k => !(k is Transform))) {
            Component n = (Component)k.MemberwiseClone();
            map[k] = n;
            c.components.Add(n);
        }
        foreach (Transform child in g.transform)
            Copy(child.gameObject, c.transform, map);
        return c;
    }

    // Public fields, as Unity copies the serialized ones.
    static void Remap(Object o, Dictionary<Object, Object> map) {
        foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
            object v = f.GetValue(o);
            Object[] all = v as Object[];
            if (all != null) {
                all = (Object[])all.Clone();
                for (int i = 0; i < all.Length; i++)
                    all[i] = Mapped(all[i], map);
                f.SetValue(o, all);
            }
            else if (v is Object)
                f.SetValue(o, Mapped((Object)v, map));
            else if (v is Material)
                f.SetValue(o, new Material { color = ((Material)v).color });
        }
    }

    static Object Mapped(Object o, Dictionary<Object, Object> map) {
        Object copy;
        return o != null && map.TryGetValue(o, out copy) ? copy : o;
    }
}

public class GameObject : Object {
    public string tag = "Untagged";
    public Transform transform;
    internal List<Component> components = new List<Component>();
    internal bool kept;

    public GameObject(string name) {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public bool activeSelf { get; internal set; } = true;

    public bool activeInHierarchy {
        get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
    }

    public void SetActive(bool value) { activeSelf = value; }

    public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

    public T AddComponent<T>() where T : Component, new() {
        // No Awake or OnEnable is called here when a component is added, whereas Unity calls Awake
        // at once on an active object; Start still comes later from Engine.Frame.
        T c = new T();
        c.gameObject = this;
        components.Add(c);
        return c;
    }

    public static GameObject FindGameObjectWithTag(string tag) {
        // A tag with no match gives null here, whereas Unity throws for a tag that is not defined.
        return Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public static GameObject Find(string name) {
        return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }
}

public class Component : Object {
    public GameObject gameObject;

    public Transform transform { get { return gameObject.transform; } }
    public string tag { get { return gameObject.tag; } }
    public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

    public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

    // The engine's own work on this component each frame.
    internal virtual void Tick() {
    }
}

public class Transform : Component, IEnumerable {
    Transform myParent;
    List<Transform> children = new List<Transform>();
    internal Vector3 localPosition;
    internal Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    public Vector3 position {
        // World position here ignores localScale, so a parent's scale does not stretch its
        // children's offsets as it does in Unity.
        get { return myParent == null ? localPosition : myParent.position + myParent.rotation * localPosition; }
        set { localPosition = myParent == null ? value : Quaternion.Inverse(myParent.rotation) * (value - myParent.position); }
    }

    public Quaternion rotation {
        get { return myParent == null ? localRotation : myParent.rotation * localRotation; }
        set { localRotation = myParent == null ? value : Quaternion.Inverse(myParent.rotation) * value; }
    }

    public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }

    public Transform parent {
        get { return myParent; }
        set {
            Vector3 p = position;
            Quaternion r = rotation;
            if (myParent != null)
                myParent.children.Remove(this);
            myParent = value;
            if (value != null)
                value.children.Add(this);
            position = p;
            rotation = r;
        }
    }

    public void Translate(Vector3 translation) { position += rotation * translation; }

    public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
}

public class Behaviour : Component {
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
    internal bool started;

    public void StartCoroutine(string methodName, params object[] value) {
        IEnumerator routine = Call(methodName, value) as IEnumerator;
        if (routine == null)
            return;
        Routine r = new Routine { owner = this, name = methodName, routine = routine };
        Engine.routines.Add(r);
        r.Step();
    }

    public void StopCoroutine(string methodName) {
        foreach (Routine r in Engine.routines.Where(r => r.owner == this && r.name == methodName))
            r.done = true;
    }

    // Calls a message such as Start or OnTriggerEnter by name, private or not; a throw is logged.
    internal object Call(string method, params object[] args) {
        MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        try {
            return m == null ? null : m.Invoke(this, args);
        }
        catch (TargetInvocationException e) {
            Engine.Log(this, method, e.InnerException);
            return null;
        }
    }
}

class Routine {
    internal MonoBehaviour owner;
    internal string name;
    internal IEnumerator routine;
    internal float wake;
    internal bool done;

    internal void Step() {
        try {
            done |= !routine.MoveNext();
        }
        catch (Exception e) {
            done = true;
            Engine.Log(owner, name, e);
        }
        WaitForSeconds wait = routine.Current as WaitForSeconds;
        wake = Time.time + (wait == null ? Time.deltaTime : wait.seconds);
    }
}

public class WaitForSeconds {
    internal float seconds;

    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}
