// A plain stand-in for the part of the Unity engine that src/ calls, not the engine itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

// A turn kept as yaw, then pitch: all that the scripts' turns need.
public struct Quaternion
{
    public float yaw, pitch;
    public static Quaternion identity => default;
    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        float c = MathF.Cos(q.pitch), s = MathF.Sin(q.pitch), y = v.y * c - v.z * s, z = v.y * s + v.z * c;
        return new Vector3(v.x * MathF.Cos(q.yaw) + z * MathF.Sin(q.yaw), y, z * MathF.Cos(q.yaw) - v.x * MathF.Sin(q.yaw));
    }
}

public struct Ray { public Vector3 origin, direction; }
public struct RaycastHit { public Vector3 point; }

public struct LayerMask { public int value; public static implicit operator int(LayerMask m) => m.value; }

public enum KeyCode { Q }
public enum ForceMode { Impulse }
public static class Time { public static float deltaTime, time; }

public static class Input
{
    public static Vector3 mousePosition;
    public static readonly HashSet<object> pressed = new();
    public static bool GetMouseButtonDown(int button) => pressed.Contains(button);
    public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
}

public static class Physics
{
    // Hits the level plane through each scene object whose layer is in the mask.
    public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
    {
        float d = Scene.objects.Where(g => (layerMask >> g.layer & 1) != 0).Select(g => (g.transform.position.y - ray.origin.y) / ray.direction.y)
            .Where(t => t >= 0).DefaultIfEmpty(float.PositiveInfinity).Min();
        hit = new RaycastHit { point = ray.origin + ray.direction * d };
        return d <= maxDistance;
    }
}

public class Object
{
    public string name;
    internal float destroyAt = float.MaxValue;

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        // Unlike Unity, which names a copy with a (Clone) suffix and copies its children, this
        // keeps the name, copies no children and shallow-copies each component, so reference
        // fields are shared with the original.
        var g = new GameObject(original.name) { tag = original.tag, layer = original.layer, transform = { localPosition = position, rotation = rotation } };
        foreach (var c in original.components)
            g.Add((Component)c.MemberwiseClone());
        return g;
    }

    public static void Destroy(Object obj, float t = 0) => obj.destroyAt = Math.Min(obj.destroyAt, Time.time + t);
}

public class GameObject : Object
{
    public string tag;
    public int layer;
    public readonly Transform transform;
    internal readonly List<Component> components = new();

    // A new object is in the scene, as in the engine; a prefab is taken out.
    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        Scene.objects.Add(this);
    }

    public T AddComponent<T>() where T : Component, new() => Add(new T());

    internal T Add<T>(T c) where T : Component
    {
        c.gameObject = this;
        components.Add(c);
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public static GameObject[] FindGameObjectsWithTag(string tag) => Scene.objects.Where(g => g.tag == tag).ToArray();
    public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public bool CompareTag(string tag) => gameObject.tag == tag;
    public T GetComponentInParent<T>() where T : class =>
        gameObject.GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
}

public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition;
    public Quaternion rotation;
    public Vector3 position
    {
        // Unlike Unity, setting position writes the local offset unchanged, so on a child the
        // value is not converted from world space; scale is not modelled.
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = value;
    }
    public Vector3 forward => rotation * Vector3.forward;
    public Transform Find(string n) => Scene.objects.FirstOrDefault(g => g.transform.parent == this && g.name == n)?.transform;
    public void Translate(Vector3 v) => position = position + rotation * v;

    public void LookAt(Vector3 point)
    {
        var d = point - position;
        rotation = new Quaternion { yaw = MathF.Atan2(d.x, d.z), pitch = -MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) };
    }
}

public class Behaviour : Component { public bool enabled = true; }

/// <summary>
/// print writes to the console here, whereas Unity sends it to the log as Debug.Log does.
/// </summary>
public class MonoBehaviour : Behaviour { public static void print(object message) => Console.WriteLine(message); }

public class Animator : Behaviour
{
    readonly Dictionary<string, bool> parameters = new();
    public void SetBool(string n, bool v) => parameters[n] = v;
    public bool GetBool(string n) => parameters.GetValueOrDefault(n);
    /// <summary>
    /// A trigger here stays true until ResetTrigger is called, whereas Unity clears it when a
    /// transition consumes it.
    /// </summary>
    public void SetTrigger(string n) => parameters[n] = true;
    public void ResetTrigger(string n) => parameters[n] = false;
}

public class Rigidbody : Component
{
    public Vector3 velocity;
    public float drag;
    /// <summary>
    /// The mode is ignored and there is no mass: the force is added straight to velocity, as an
    /// Impulse on a body of mass 1 would be in Unity.
    /// </summary>
    public void AddForce(Vector3 force, ForceMode mode) => velocity = velocity + force;
}

public class Collider : Behaviour { public float radius; }
public class MeshRenderer : Behaviour { }

public class Camera : Behaviour
{
    public static Camera main;
    // Looks straight down on the ground, one unit a pixel.
    public Ray ScreenPointToRay(Vector3 p) => new Ray { origin = new Vector3(p.x, transform.position.y, p.y), direction = new Vector3(0, -1, 0) };
}

public static class Scene
{
    public static readonly List<GameObject> objects = new();
    static readonly HashSet<MonoBehaviour> started = new();
    static HashSet<(Collider, Collider)> touching = new();

    public static void Clear()
    {
        objects.Clear();
        started.Clear();
        touching.Clear();
        Time.time = 0;
    }

    public static void Frame(float dt)
    {
        Time.deltaTime = dt;
        Time.time += dt;
        foreach (var b in Get<MonoBehaviour>().Where(started.Add))
            Call(b, "Start");
        foreach (var a in Get<AI.NavMeshAgent>().Where(a => a.destination != null))
        {
            var d = a.destination.Value - a.transform.position;
            a.transform.position = a.transform.position + d * Math.Min(1, a.speed * dt / Math.Max(d.magnitude, 1e-6f));
        }
        foreach (var r in Get<Rigidbody>())
        {
            r.transform.position = r.transform.position + r.velocity * dt;
            r.velocity = r.velocity * Math.Max(0, 1 - r.drag * dt);
        }
        var cs = Get<Collider>().Where(c => c.enabled).ToList();
        var now = cs.SelectMany((a, i) => cs.Skip(i + 1)
            .Where(b => (a.transform.position - b.transform.position).magnitude < a.radius + b.radius).Select(b => (a, b))).ToHashSet();
        foreach (var p in now)
            Send(touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter", p);
        foreach (var p in touching.Where(p => !now.Contains(p)))
            Send("OnTriggerExit", p);
        touching = now;
        foreach (var b in Get<MonoBehaviour>().Where(b => b.enabled))
            Call(b, "Update");
        objects.RemoveAll(g => g.destroyAt <= Time.time);
        Input.pressed.Clear();
    }

    static List<T> Get<T>() => objects.SelectMany(g => g.components.OfType<T>()).ToList();

    static void Send(string message, (Collider, Collider) p)
    {
        foreach (var (a, b) in new[] { p, (p.Item2, p.Item1) })
            foreach (var m in a.gameObject.components.OfType<MonoBehaviour>())
                Call(m, message, b);
    }

    // The scripts' messages are private, so they are found by name, as the engine does.
    static void Call(MonoBehaviour b, string message, params object[] args) =>
        b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.Invoke(b, args);
}
