// Stand-in for the Unity engine (UnityEngine). Engine.Frame is the host's frame entry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public class SerializeField : Attribute { }
public class HideInInspector : Attribute { }
/// <summary>
/// Destroy removes the object from the scene list at once; Unity defers destruction to the end of
/// the current frame.
/// </summary>
public class Object { public static void Destroy(GameObject o) => Engine.objects.Remove(o); }
public class ScriptableObject : Object { }

public class GameObject : Object
{
    public string name;
    public int layer;
    public Transform transform;
    internal List<Component> components = new();
    public GameObject(string name) { this.name = name; transform = AddComponent<Transform>(); Engine.objects.Add(this); }
    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        Engine.fresh.Add(c);
        Engine.Send(c, "Awake");
        return c;
    }
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(IEnumerator routine) => Engine.Run(routine);
    public static void print(object message) => Console.WriteLine(message);
}

public class WaitForSeconds { internal float seconds; public WaitForSeconds(float s) => seconds = s; }

public static class Engine
{
    internal static List<GameObject> objects = new();
    internal static List<Component> fresh = new();
    static List<(IEnumerator routine, double at)> routines = new();
    static HashSet<(Collider, Collider)> touching = new();
    static double now;

    public static void Reset()
    {
        foreach (var list in new IList[] { objects, fresh, routines }) list.Clear();
        touching.Clear();
        (now, Random.generator) = (0, new(1));
    }

    internal static void Run(IEnumerator r) { if (r.MoveNext()) routines.Add((r, now + ((r.Current as WaitForSeconds)?.seconds ?? 0))); }

    internal static IEnumerable<T> All<T>() => objects.ToList().SelectMany(o => o.components.OfType<T>());

    internal static void Send(object o, string message, params object[] args)
    {
        if (o is GameObject g) foreach (var c in g.components.ToList()) Send(c, message, args);
        else o.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(o, args);
    }

    public static void Frame(float deltaTime, IEnumerable<KeyCode> keys = null, float mouseX = 0, float mouseY = 0)
    {
        (Input.before, Input.held, Input.axes, Time.deltaTime) = (Input.held, new(keys ?? new KeyCode[0]), (mouseX, mouseY), deltaTime);
        Time.time = (float)(now += deltaTime);
        foreach (var c in fresh.ToList()) { fresh.Remove(c); Send(c, "Start"); }
        foreach (var o in objects.ToList()) Send(o, "Update");
        foreach (var r in routines.Where(r => r.at <= now + 1e-6).ToList()) { routines.Remove(r); Run(r.routine); }
        foreach (var agent in All<AI.NavMeshAgent>()) agent.Walk(deltaTime);

        // Physics runs once per frame, after Update and coroutines, over that frame's deltaTime;
        // Unity steps physics at a fixed timestep before Update.
        var colliders = All<Collider>().ToList();
        foreach (var body in All<Rigidbody>())
        {
            body.velocity.y -= 9.81f * deltaTime;
            var own = body.GetComponent<Collider>();
            own.transform.position += body.velocity * deltaTime;
            var ground = colliders.FirstOrDefault(c => !c.isTrigger && c != own && own.Overlaps(c));
            // Contacts are resolved only upward: the body is set on top of the first solid
            // collider it overlaps, unlike Unity's solver, which pushes bodies apart in any
            // direction.
            if (ground != null)
            {
                (own.transform.localPosition.y, body.velocity.y) = (ground.transform.position.y + (ground.size.y + own.size.y) / 2, 0);
                if (!body.landed) Send(body.gameObject, "OnCollisionEnter", new Collision { gameObject = ground.gameObject });
            }
            body.landed = ground != null;
        }
        // Only the trigger's object is told, and only about colliders on objects with a Rigidbody;
        // Unity sends OnTriggerEnter to both objects, needs a Rigidbody on either side, and also
        // sends OnTriggerExit.
        foreach (var trigger in colliders.Where(c => c.isTrigger))
            foreach (var other in colliders.Where(c => c.gameObject != trigger.gameObject && c.GetComponent<Rigidbody>() != null))
                if (!trigger.Overlaps(other)) touching.Remove((trigger, other));
                else if (touching.Add((trigger, other)) && objects.Contains(trigger.gameObject)) Send(trigger.gameObject, "OnTriggerEnter", other);
    }
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
    internal N.Vector3 V => new(x, y, z);
    public static Vector3 zero => new();
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 down => new(0, -1, 0);
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.V + b.V);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.V - b.V);
    public static Vector3 operator *(Vector3 a, float k) => new(a.V * k);
    public Vector3 normalized => new(N.Vector3.Normalize(V));
    public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(a.V, b.V);
    public static float Dot(Vector3 a, Vector3 b) => N.Vector3.Dot(a.V, b.V);
    public static Vector3 Cross(Vector3 a, Vector3 b) => new(N.Vector3.Cross(a.V, b.V));
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

// Euler angles, applied z, x, then y, as in Unity.
public struct Quaternion
{
    internal Vector3 e;
    internal N.Quaternion Q => N.Quaternion.CreateFromYawPitchRoll(e.y * Deg, e.x * Deg, e.z * Deg);
    const float Deg = MathF.PI / 180;
    public static Quaternion identity => new();
    public static Quaternion Euler(float x, float y, float z) => new() { e = new(x, y, z) };
    /// <summary>
    /// Gives the angles as set, wrapped into 0 to 360; Unity recomputes them from the rotation, so
    /// it can return a different triple for the same rotation.
    /// </summary>
    public Vector3 eulerAngles => new((e.x % 360 + 360) % 360, (e.y % 360 + 360) % 360, (e.z % 360 + 360) % 360);
}

public static class Mathf
{
    public const float Infinity = float.PositiveInfinity, Rad2Deg = 57.29578f;
    public static float Clamp(float v, float min, float max) => Math.Clamp(v, min, max);
    public static float Min(float a, float b) => Math.Min(a, b);
    public static float Max(float a, float b) => Math.Max(a, b);
    public static float Acos(float v) => MathF.Acos(v);
    public static float Sign(float v) => v >= 0 ? 1 : -1;
}

public static class Random
{
    /// <summary>
    /// Seeded with 1 and reseeded by Engine.Reset, so runs repeat; Unity seeds its generator
    /// differently at each start.
    /// </summary>
    internal static System.Random generator = new(1);
    public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    public static int Range(int min, int max) => generator.Next(min, max);
}

public class Transform : Component
{
    Transform above;
    public Vector3 localPosition;
    public Quaternion localRotation;
    public Transform parent { get => above; set { var p = position; above = value; position = p; } }
    internal N.Quaternion rotation => above == null ? localRotation.Q : above.rotation * localRotation.Q;
    internal static Vector3 Turn(Vector3 v, N.Quaternion q) => new(N.Vector3.Transform(v.V, q));
    public Vector3 position
    {
        get => above == null ? localPosition : above.position + Turn(localPosition, above.rotation);
        set => localPosition = above == null ? value : Turn(value - above.position, N.Quaternion.Inverse(above.rotation));
    }
    public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation.e = value; }
    public Vector3 forward => Turn(Vector3.forward, rotation);
    public Vector3 right => Turn(new(1, 0, 0), rotation);
    // Adds to the Euler angles: exact for turning about one axis, as the scripts do.
    public void Rotate(float x, float y, float z) => localEulerAngles += new Vector3(x, y, z);
}

public enum KeyCode { W, A, S, D, Space, LeftShift }
public enum CursorLockMode { None, Locked }

public static class Input
{
    internal static HashSet<KeyCode> held = new(), before = new();
    internal static (float x, float y) axes;
    public static bool GetKey(KeyCode k) => held.Contains(k);
    public static bool GetKeyDown(KeyCode k) => held.Contains(k) && !before.Contains(k);
    public static bool GetKeyUp(KeyCode k) => !held.Contains(k) && before.Contains(k);
    /// <summary>
    /// Any name other than "Mouse X" returns the y axis; Unity throws for an axis name it does not
    /// know.
    /// </summary>
    public static float GetAxis(string axis) => axis == "Mouse X" ? axes.x : axes.y;
}

public static class Time { public static float deltaTime, time; }
public static class Cursor { public static CursorLockMode lockState; public static bool visible = true; }

public class Collider : Component
{
    public Vector3 size = new(1, 1, 1);
    public bool isTrigger;
    internal bool Overlaps(Collider o)
    {
        // Boxes stay aligned to the world axes and ignore rotation, unlike Unity's BoxCollider.
        Vector3 d = transform.position - o.transform.position, s = size + o.size;
        return Math.Abs(d.x) * 2 < s.x && Math.Abs(d.y) * 2 < s.y && Math.Abs(d.z) * 2 < s.z;
    }
}

public class Collision { public GameObject gameObject; }

// Mass 1; a force acts over one 0.02 s step.
public class Rigidbody : Component
{
    public Vector3 velocity;
    internal bool landed;
    public void AddForce(Vector3 force) => velocity += force * 0.02f;
}

public struct RaycastHit { public Vector3 point; }

public static class Physics
{
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
    {
        // direction is ignored: this finds the highest top face under origin within maxDistance
        // below it, while Unity casts along direction.
        hit = new() { point = new(0, float.NegativeInfinity, 0) };
        foreach (var c in Engine.All<Collider>().Where(c => (layerMask >> c.gameObject.layer & 1) == 1))
        {
            Vector3 p = c.transform.position, top = new(origin.x, p.y + c.size.y / 2, origin.z);
            if (Math.Abs(origin.x - p.x) * 2 <= c.size.x && Math.Abs(origin.z - p.z) * 2 <= c.size.z && top.y <= origin.y && origin.y - top.y <= maxDistance && top.y > hit.point.y)
                hit.point = top;
        }
        return hit.point.y > float.NegativeInfinity;
    }
}

// events: the animation event fired by the clip of a bool or a trigger.
public class Animator : Component
{
    Dictionary<string, bool> bools = new();
    public Dictionary<string, string> events = new();
    public bool GetBool(string name) => bools.GetValueOrDefault(name);
    public void SetBool(string name, bool value)
    {
        if (value && !GetBool(name)) SetTrigger(name);
        bools[name] = value;
    }
    public void SetTrigger(string name) { if (events.TryGetValue(name, out var e)) Engine.Send(gameObject, e); }
}

public class AudioSource : Component { public void Play() => Console.WriteLine($"{gameObject.name} sound plays"); }
public class Light : Component { public float intensity; }

// Pinhole, onto an 800 by 600 screen.
public class Camera : Component
{
    public Vector3 WorldToScreenPoint(Vector3 p)
    {
        var v = Transform.Turn(p - transform.position, N.Quaternion.Inverse(transform.rotation));
        return new(400 + 500 * v.x / v.z, 300 + 500 * v.y / v.z, v.z);
    }
}
