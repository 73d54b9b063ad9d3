// The host's part, done by the engine and its editor in the game: builds the table with the
// stand-in of stubs/, then plays it, printing what the scripts computed.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;
using static Host;

new GameObject("Terrain").AddComponent<Collider>();
// The Shadow prefab must be registered before any ball or cap exists, because those pieces load it
// by name.
AddShadowPrefab();

BallBehaviour ball = Piece<BallBehaviour>("Ball");
RestartPositions restart = new GameObject("Restart").AddComponent<RestartPositions>();
restart.ball = ball.gameObject;
// Ten caps, P11 to P15 then P21 to P25, so caps[0] is P11.
ChapaBehaviour[] caps = "11 12 13 14 15 21 22 23 24 25".Split(' ').Select(n => Piece<ChapaBehaviour>("P" + n)).ToArray();
// Each cap is stored by reflection in the RestartPositions field of the same name. A cap name with
// no such public field makes GetField return null, and SetValue then throws.
Array.ForEach(caps, cap => typeof(RestartPositions).GetField(cap.name).SetValue(restart, cap.gameObject));
ChapaBehaviour p11 = caps[0];

GameObject net = new GameObject("RopeContainer");
// Three ropes at z = -1, 0 and 1. Each is a Rope parent under the container holding one Node, and
// the chained assignment below also puts that node at its rope's start point.
for (int i = 0; i < 3; i++)
{
    GameObject node = new GameObject("Node");
    node.transform.SetParent(new GameObject("Rope" + i).transform);
    node.transform.parent.SetParent(net.transform);
    node.AddComponent<Rigidbody>();
    node.AddComponent<HingeJoint>();
    node.AddComponent<LineRenderer>();
    Rope rope = node.AddComponent<Rope>();
    rope.totalNodes = 4;
    rope.from = node.transform.position = new Vector3(5, 0, i - 1);
    rope.to = new Vector3(5, 3, i - 1);
}
GameObject liner = new GameObject("MeshLiner");
liner.AddComponent<LineRenderer>();
Resources.Add("MeshLiner", liner);
Mesh mesh = new GameObject("Net").AddComponent<Mesh>();
mesh.RopeContainer = net;
mesh.MeshLiner = liner;

// JobTests expects this call to throw NullReferenceException until the ball and all ten caps are
// assigned, which is why they are wired in first.
restart.OnPointerDown(new PointerEventData());
Console.WriteLine($"1. restart: Ball {ball.transform.position}, " + string.Join(", ", caps.Select(c => $"{c.name} {c.transform.position}")));

// A drag of 300 pixels along x over five frames. JobTests expects the same drag to give a speed of
// 1000.
Input.mousePosition = new Vector3(100, 100, 0);
p11.gameObject.SendMessage("OnMouseDown");
Frames(5);
Input.mousePosition = new Vector3(400, 100, 0);
p11.gameObject.SendMessage("OnMouseUp");
float speed = p11.speed;
// The push reaches the velocity only in this frame's physics step, so speed is read just before
// it.
Frames(1);
Console.WriteLine($"2. flick P11: speed {speed}, then velocity {p11.rigidBody.velocity}, marks {Marks().Length}");

ball.rigidBody.velocity = new Vector3(8, 0, 0);
// Nothing detects contacts, so the collision is delivered by hand to both bodies, each given the
// other's collider.
p11.gameObject.SendMessage("OnCollisionEnter", new Collision(ball.GetComponent<Collider>()));
ball.gameObject.SendMessage("OnCollisionEnter", new Collision(p11.GetComponent<Collider>()));
Console.Write("3. P11 hits the ball: ball speed");
for (int i = 0; i < 4; i++)
{
    Frames(25);
    Console.Write($" {ball.rigidBody.velocity.magnitude:F2} ({Marks().Length} marks)");
}
restart.OnPointerDown(new PointerEventData());
Frames(60);
Console.WriteLine($"; restart, 60 frames later: {Marks().Length} marks");

foreach (Transform rope in Enumerable.Range(0, 3).Select(net.transform.GetChild))
{
    Console.WriteLine($"4. {rope.name}: " + string.Join(" ", Enumerable.Range(0, rope.childCount).Select(i => rope.GetChild(i).position)));
}
LineRenderer[] lines = Enumerable.Range(0, mesh.transform.childCount).Select(j => mesh.transform.GetChild(j).GetComponent<LineRenderer>()).ToArray();
Console.WriteLine($"4. net: {lines.Length} lines: " + string.Join(" / ", lines.Select(l => string.Join(" ", Enumerable.Range(0, l.positionCount).Select(l.GetPosition)))));

// The host's helpers, which the tests use too.
public static class Host
{
    // The trail mark prefab that the ball and the caps load by name.
    public static void AddShadowPrefab()
    {
        GameObject shadow = new GameObject("Shadow");
        shadow.AddComponent<Renderer>();
        shadow.AddComponent<ShadowBehaviour>();
        // Resources.Add takes the prefab out of the scene, so its own ShadowBehaviour is neither
        // counted by Marks() nor run by Engine.Frame.
        Resources.Add("Shadow", shadow);
    }

    public static T Piece<T>(string name, Vector3 velocity = default) where T : MonoBehaviour, new()
    {
        GameObject go = new GameObject(name);
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.velocity = velocity;
        go.AddComponent<Collider>();
        T behaviour = go.AddComponent<T>();
        // This runs after AddComponent has already sent Awake, so Awake still sees rigidBody
        // unset, while a Start runs on the first Engine.Frame and sees it. T needs a public field
        // named rigidBody, or SetValue throws.
        typeof(T).GetField("rigidBody").SetValue(behaviour, body);
        return behaviour;
    }

    // The trail marks now in the scene.
    public static ShadowBehaviour[] Marks() => Object.FindObjectsOfType<ShadowBehaviour>();

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame(0.02f);
        }
    }
}
