// Stand-in of the Unity engine API, not the engine: only the members that the game's scripts,
// iTween and the example call, with plain objects, frames, coroutines and sphere physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

public class Object {
    public string name;
    internal bool destroyed;

    public static implicit operator bool(Object o) => o is not null && !o.destroyed;

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
        // Only a GameObject can be copied here, as any other Object makes this cast throw; Unity's
        // Instantiate also copies a component together with its object.
        GameObject copy = (GameObject)Instantiate(original);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    // Copies the whole hierarchy field by field; references inside it point at the copies.
    public static Object Instantiate(Object original, Transform parent = null) {
        var map = new Dictionary<object, object>();
        foreach (Transform t in ((GameObject)original).GetComponentsInChildren<Transform>()) {
            foreach (object o in t.gameObject.components.Append<object>(t.gameObject)) map[o] = RuntimeHelpers.GetUninitializedObject(o.GetType());
        }
        foreach (var pair in map) {
            for (Type t = pair.Key.GetType(); t != typeof(object); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) f.SetValue(pair.Value, Copy(f.GetValue(pair.Key), map));
            }
            if (pair.Value is GameObject g) Engine.objects.Add(g);
            // Copies get Start on their first frame; no Awake or OnEnable is ever sent in this
            // stub, while Unity calls Awake during Instantiate.
            if (pair.Value is MonoBehaviour b) b.started = false;
        }
        GameObject root = (GameObject)map[original];
        root.transform.parent = null;
        root.transform.SetParent(parent, false);
        return root;
    }

    private static object Copy(object value, Dictionary<object, object> map) {
        if (value is Object o) return map.GetValueOrDefault(o, o);
        if (value is not IList list) return value;
        IList copy = value is Array a ? (Array)a.Clone() : (IList)Activator.CreateInstance(value.GetType());
        for (int i = 0; i < list.Count; i++) {
            if (copy is Array) copy[i] = Copy(list[i], map); else copy.Add(Copy(list[i], map));
        }
        return copy;
    }

    public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add((Engine.time + t, obj));

    /// <summary>
    /// Inactive objects are searched as well, unlike Unity's FindObjectOfType, which by default
    /// returns only active ones.
    /// </summary>
    public static T FindObjectOfType<T>() => Engine.Live<T>(false).FirstOrDefault();
}

// The stand-in's own calls, used by the example: scenes by index, prefabs, frames.
public static class Engine {
    public static Action[] scenes;
    public static List<GameObject> objects = new();
    internal static double time;
    internal static int level = -1;
    internal static List<(double due, Object obj)> destroys = new();
    private static List<(double due, MonoBehaviour owner, IEnumerator routine)> routines = new();
    private static HashSet<(Collider, Collider)> touching = new();

    // Keeps the object and its children out of the running scene: they get no Start or Update.
    public static GameObject Prefab(GameObject o) {
        foreach (Transform t in o.GetComponentsInChildren<Transform>()) objects.Remove(t.gameObject);
        return o;
    }

    public static void Load(int index) {
        foreach (GameObject o in objects.ToList()) Kill(o);
        destroys.Clear();
        routines.Clear();
        touching.Clear();
        level = -1;
        Application.loadedLevel = index;
        scenes[index]();
    }

    internal static List<T> Live<T>(bool active = true) => objects.Where(o => !active || o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToList();

    internal static void Resume(MonoBehaviour owner, IEnumerator routine) {
        if (routine.MoveNext()) routines.Add((time + (routine.Current is WaitForSeconds w ? w.seconds : 0.001), owner, routine));
    }

    // In the engine's order: Start for new behaviours, physics, Update, coroutines, destroys, a load.
    public static void Frame() {
        time += Time.deltaTime;
        var behaviours = Live<MonoBehaviour>();
        foreach (MonoBehaviour b in behaviours.FindAll(b => !b.started)) {
            b.started = true;
            b.Send("Start");
        }
        foreach (Rigidbody r in Live<Rigidbody>()) {
            r.transform.position += r.velocity * Time.deltaTime;
            r.velocity *= Mathf.Clamp01(1 - r.drag * Time.deltaTime);
        }
        var colliders = Live<Collider>().FindAll(c => c.enabled);
        var now = new HashSet<(Collider, Collider)>();
        foreach (Collider a in colliders) {
            foreach (Collider b in colliders) {
                // Overlapping spheres only report a touch and nothing is pushed apart, whereas
                // Unity's physics keeps colliders from passing through each other; no Rigidbody is
                // needed for the report here, while Unity needs one.
                if (a.transform.root != b.transform.root && (a.transform.position - b.transform.position).magnitude < a.radius + b.radius) now.Add((a, b));
            }
        }
        foreach (var (a, b) in now.Except(touching)) {
            foreach (MonoBehaviour m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) {
                m.Send("OnCollisionEnter", new Collision { gameObject = b.transform.root.gameObject, collider = b });
            }
        }
        touching = now;
        foreach (MonoBehaviour b in behaviours) {
            if (b && b.gameObject.activeInHierarchy) b.Send("Update");
        }
        foreach (var r in Due(routines)) {
            // Coroutines stop here only when their owner is destroyed; Unity also stops them when
            // the owner's GameObject is deactivated.
            if (r.owner) Resume(r.owner, r.routine);
        }
        foreach (var d in Due(destroys)) Kill(d.obj);
        Input.anyKeyDown = false;
        if (level >= 0) Load(level);
    }

    private static List<T> Due<T>(List<T> list) where T : ITuple {
        var due = list.FindAll(e => (double)e[0] <= time + 1e-4);
        list.RemoveAll(due.Contains);
        return due;
    }

    private static void Kill(Object o) {
        o.destroyed = true;
        if (o is Component c) c.gameObject.components.Remove(c);
        if (o is not GameObject g) return;
        objects.Remove(g);
        g.transform.parent?.children.Remove(g.transform);
        foreach (Component k in g.components) k.destroyed = true;
        foreach (Transform t in g.transform.children.ToList()) Kill(t.gameObject);
    }
}

public class GameObject : Object {
    internal List<Component> components = new();
    public Transform transform;
    public bool activeSelf { get; private set; } = true;
    internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public GameObject() {
        AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    // A RectTransform takes the place of the Transform; public lists start empty, as serialized.
    public T AddComponent<T>() where T : Component, new() {
        T c = new T { gameObject = this };
        if (c is Transform t) {
            // A plain Transform is swapped in here; Unity allows only one Transform per object and
            // refuses to add another.
            components.Remove(transform);
            transform = t;
        }
        components.Add(c);
        foreach (FieldInfo f in typeof(T).GetFields().Where(f => f.FieldType.Name == "List`1" && f.GetValue(c) == null)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T[] GetComponentsInChildren<T>() => components.OfType<T>().Concat(transform.children.SelectMany(t => t.GetComponentsInChildren<T>())).ToArray();

    /// <summary>
    /// No OnEnable or OnDisable is sent, unlike Unity; inactive objects here just skip Update and
    /// collisions.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
}

public class Component : Object {
    public GameObject gameObject;
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
}

public class Transform : Component {
    public Vector3 localPosition, localScale = Vector3.one;
    public Quaternion localRotation;
    internal Transform parent;
    internal List<Transform> children = new();

    public Transform root => parent == null ? this : parent.root;
    public Vector3 forward => rotation * new Vector3(0, 0, 1);

    public Vector3 position {
        // A parent's localScale is ignored here; in Unity it scales the child's local position.
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : new Quaternion(-parent.rotation.yaw) * (value - parent.position);
    }

    public Quaternion rotation {
        get => parent == null ? localRotation : new Quaternion(parent.rotation.yaw + localRotation.yaw);
        set => localRotation = new Quaternion(value.yaw - (parent == null ? 0 : parent.rotation.yaw));
    }

    public void SetParent(Transform p, bool worldPositionStays) {
        (Vector3 at, Quaternion turn) = (position, rotation);
        parent?.children.Remove(this);
        parent = p;
        p?.children.Add(this);
        if (worldPositionStays) (position, rotation) = (at, turn);
    }
}

public class RectTransform : Transform {
    public Vector2 anchoredPosition, sizeDelta;
}

public class MonoBehaviour : Component {
    internal bool started;

    // Runs at once to the first yield, then after a WaitForSeconds or on the next frame.
    public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);

    public void StartCoroutine(string methodName, object value) => StartCoroutine((IEnumerator)Send(methodName, value));

    internal object Send(string methodName, params object[] args) => GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
}

public class WaitForSeconds {
    internal float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public enum ForceMode { Impulse, Acceleration }

public class Rigidbody : Component {
    public float mass = 1, drag;
    public Vector3 velocity;
    public Quaternion rotation => transform.rotation;

    public void AddForce(Vector3 force, ForceMode mode) => velocity += mode == ForceMode.Impulse ? force / mass : force * Time.deltaTime;

    public void MoveRotation(Quaternion rot) => transform.rotation = rot;
}

// A sphere around its object's position.
public class Collider : Component {
    public float radius = 0.5f;
    public bool enabled = true;
}

public class Collision {
    public GameObject gameObject;
    public Collider collider;
}

public class Material {
    private Dictionary<string, Color> colors = new();

    public void SetColor(string name, Color value) => colors[name] = value;

    public Color GetColor(string name) => colors.GetValueOrDefault(name);
}

public class Renderer : Component {
    public Material material = new();
}

public class AudioClip : Object {
}

public class AudioSource : Component {
    // There is no sound device: plays nothing.
    public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {
    }
}

public enum KeyCode {
    Joystick1Button0, Joystick1Button1, Joystick1Button2, Joystick1Button3,
    Joystick2Button0, Joystick2Button1, Joystick2Button2, Joystick2Button3,
    Joystick3Button0, Joystick3Button1, Joystick3Button2, Joystick3Button3,
    Joystick4Button0, Joystick4Button1, Joystick4Button2, Joystick4Button3
}

// Held keys and axis values are set from outside; anyKeyDown lasts one frame.
public static class Input {
    public static HashSet<KeyCode> keys = new();
    public static Dictionary<string, float> axes = new();
    public static bool anyKeyDown;

    /// <summary>
    /// An axis never set reads 0 here; Unity throws for a name missing from its input settings.
    /// </summary>
    public static float GetAxis(string name) => axes.GetValueOrDefault(name);

    public static bool GetKey(KeyCode key) => keys.Contains(key);
}

public static class Application {
    public static int loadedLevel { get; internal set; }

    public static void LoadLevel(int index) => Engine.level = index;
}

public static class Time {
    /// <summary>
    /// Every frame lasts exactly 0.02 seconds here; Unity's deltaTime follows the real frame time.
    /// </summary>
    public const float deltaTime = 0.02f;
}

public static class Random {
    private static System.Random random = new();

    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Mathf {
    public static float Clamp01(float value) => Math.Clamp(value, 0, 1);

    public static float Floor(float value) => MathF.Floor(value);
}

public struct Vector2 {
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);
}

public struct Vector3 {
    public float x, y, z;
    public static Vector3 zero => new();
    public static Vector3 one => new(1, 1, 1);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => a * (1 / d);
    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

// Turns about the vertical only, the one kind of rotation that the game makes.
public struct Quaternion {
    internal float yaw;
    public static Quaternion identity => new();

    internal Quaternion(float yaw) => this.yaw = yaw;

    // A zero vector gives the identity.
    public static Quaternion LookRotation(Vector3 forward) => new(MathF.Atan2(forward.x, forward.z));

    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new(a.yaw + MathF.IEEERemainder(b.yaw - a.yaw, 2 * MathF.PI) * Mathf.Clamp01(t));

    public static Vector3 operator *(Quaternion q, Vector3 v) {
        float cos = MathF.Cos(q.yaw), sin = MathF.Sin(q.yaw);
        return new(v.x * cos + v.z * sin, v.y, v.z * cos - v.x * sin);
    }
}

public struct Color {
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

    public static Color Lerp(Color a, Color b, float t) {
        t = Mathf.Clamp01(t);
        return new(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }

    public override string ToString() => $"({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
}
