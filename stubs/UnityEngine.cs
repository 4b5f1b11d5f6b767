// Stand-in for the Unity engine: only what the plug-in, the game stand-in and the host call.
using System.Reflection;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 forward => new Vector3(0, 0, 1);
    public float magnitude => MathF.Sqrt(Dot(this, this));

    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
}

public static class Mathf
{
    public static float Max(float a, float b) => MathF.Max(a, b);
}

public enum QueryTriggerInteraction { Collide }

public struct RaycastHit
{
    public float distance;
    public Transform transform;
}

/// <summary>
/// The layer mask and the trigger query are ignored here, so every collider in the scene counts,
/// whereas Unity filters by both.
/// </summary>
public static class Physics
{
    // Colliders are points: each within radius of the line from origin along direction, and no
    // farther than maxDistance along it, is hit at its distance along the line.
    public static RaycastHit[] SphereCastAll(
        Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction query)
    {
        direction = direction * (1 / direction.magnitude);
        List<RaycastHit> hits = new List<RaycastHit>();
        foreach (GameObject gameObject in GameObject.Scene.Where(o => o.GetComponent<Collider>() != null))
        {
            Vector3 offset = gameObject.transform.position - origin;
            float along = Vector3.Dot(offset, direction);
            if (along >= 0 && along <= maxDistance && (offset - direction * along).magnitude <= radius)
            {
                hits.Add(new RaycastHit { distance = along, transform = gameObject.transform });
            }
        }

        return hits.ToArray();
    }
}

public class GameObject
{
    internal static readonly List<GameObject> Scene = new List<GameObject>();
    private readonly List<Component> components = new List<Component>();
    public readonly string name;
    public readonly Transform transform;

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Scene.Add(this);
    }

    /// <summary>
    /// Removal happens at once here, while Unity defers Destroy to the end of the frame.
    /// </summary>
    public static void Destroy(GameObject gameObject) => Scene.Remove(gameObject);

    // Like the engine, runs the new component's Awake.
    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(component, null);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
}

public class Component
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Vector3 position;
}

public class Collider : Component
{
}

public class MonoBehaviour : Component
{
}
