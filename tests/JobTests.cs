using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;
using static Host;

// One test a job: objects are built as a scene holds them and frames run as the engine runs them.
public class JobTests
{
    public JobTests()
    {
        // Every object has a Transform, so this destroys each object an earlier test left in the
        // scene. Prefabs moved out by Resources.Add are not in the scene and keep their entries,
        // and the Shadow entry is replaced on the next line.
        Array.ForEach(Object.FindObjectsOfType<Transform>(), t => Object.Destroy(t.gameObject));
        AddShadowPrefab();
    }

    static float Alpha(Component mark) => mark.GetComponent<Renderer>().material.color.a;

    [Fact]
    public void BallSpeedIsPulledBackTowardSix()
    {
        BallBehaviour fast = Piece<BallBehaviour>("Ball", new Vector3(8, 0, 0));
        BallBehaviour slow = Piece<BallBehaviour>("Ball", new Vector3(5, 0, 0));
        // The push added in one frame's Update acts in the next frame's physics step.
        Engine.Frame(0.1f);
        Engine.Frame(0.1f);
        // Going from 8 to 7.8 over one 0.1 s step means a force of -2 along x at mass 1: 8 +
        // (-2)(0.1) = 7.8. The ball at 5 is expected to keep its velocity exactly.
        Assert.Equal(7.8f, fast.rigidBody.velocity.x, 0.0001f);
        Frames(500);
        Assert.InRange(fast.rigidBody.velocity.x, 6f, 6.01f);
        Assert.Equal(new Vector3(5, 0, 0), slow.rigidBody.velocity);
    }

    [Fact]
    public void FastPiecesLeaveMarksThatFade()
    {
        BallBehaviour ball = Piece<BallBehaviour>("Ball", new Vector3(2, 0, 0));
        ChapaBehaviour cap = Piece<ChapaBehaviour>("P11", new Vector3(0, 0, -2));
        cap.transform.position = new Vector3(3, 0, 0);
        // This piece moves at 5 only along y, and only two marks are expected, at the ball and the
        // cap, so it is meant to leave none.
        Piece<BallBehaviour>("Falling", new Vector3(0, -5, 0));
        Collider terrain = new GameObject("Terrain").AddComponent<Collider>();
        Engine.Frame(0.02f);
        ShadowBehaviour[] marks = Marks();
        Assert.Equal(new[] { ball.transform.position, cap.transform.position }, Array.ConvertAll(marks, m => m.transform.position));
        Assert.Equal(0.025f, Alpha(marks[0]));

        foreach ((Component piece, Component other) in new (Component, Component)[] { (ball, cap), (cap, ball) })
        {
            int count = Marks().Length;
            // A hit on the terrain adds no mark. A hit on the other piece adds one at the other's
            // position. Instantiate appends to the scene, so the new mark is found at index count.
            piece.gameObject.SendMessage("OnCollisionEnter", new Collision(terrain));
            Assert.Equal(count, Marks().Length);
            piece.gameObject.SendMessage("OnCollisionEnter", new Collision(other.GetComponent<Collider>()));
            Assert.Equal(other.transform.position, Marks()[count].transform.position);
        }

        marks[0].setRigidBody(ball.rigidBody);
        // With the ball's speed of 2, the expected alpha is 2 / 500 = 0.004.
        Assert.Equal(2f / 500, Alpha(marks[0]));
        ball.rigidBody.velocity = cap.rigidBody.velocity = Vector3.zero;
        Engine.Frame(0.02f);
        Assert.Equal(new Vector3(0.95f, 0.95f, 0.95f), marks[1].transform.localScale);
        // One frame with both pieces stopped is expected to shrink the cap's mark to 0.95 and
        // lower its alpha from 0.025 to 0.024. Thirty frames later every mark should be gone.
        Assert.Equal(0.024f, Alpha(marks[1]), 0.00001f);
        Frames(30);
        Assert.Empty(Marks());
    }

    [Fact]
    public void DragFlicksCapOnce()
    {
        ChapaBehaviour cap = Piece<ChapaBehaviour>("P11", Vector3.zero);
        // 300 pixels over five frames should give 1000. The next frame's step turns that into 1000
        // * 0.02 = 20 along x, and speed falls back to 0.
        Assert.Equal(1000f, Flick(cap, 300, 5));
        Engine.Frame(0.02f);
        Assert.Equal(new Vector3(1, 0, 0) * 1000 * 0.02f, cap.rigidBody.velocity);
        Assert.Equal(0f, cap.speed);
        cap.rigidBody.velocity = Vector3.zero;
        Engine.Frame(0.02f);
        Assert.Equal(Vector3.zero, cap.rigidBody.velocity);
        // The same drag over 101 frames should give no flick, and 60 pixels over five frames about
        // 360.
        Assert.Equal(0f, Flick(cap, 300, 101));
        Assert.Equal(360f, Flick(cap, 60, 5), 0.1f);
    }

    static float Flick(ChapaBehaviour cap, float pixels, int frames)
    {
        Input.mousePosition = new Vector3(100, 100, 0);
        cap.gameObject.SendMessage("OnMouseDown");
        Frames(frames);
        Input.mousePosition = new Vector3(100 + pixels, 100, 0);
        cap.gameObject.SendMessage("OnMouseUp");
        // Read straight after release, before any frame applies the push.
        return cap.speed;
    }

    [Fact]
    public void RestartStopsPiecesOnKickoffSpots()
    {
        RestartPositions button = new GameObject("Restart").AddComponent<RestartPositions>();
        BallBehaviour ball = Piece<BallBehaviour>("Ball", new Vector3(3, 0, 1));
        button.ball = ball.gameObject;
        string[] names = { "P11", "P12", "P13", "P14", "P15", "P21", "P22", "P23", "P24", "P25" };
        float[] x = { -3.95f, -2.72f, -2.72f, -1.2f, -1.2f, 4.1f, 2.72f, 2.72f, 1.2f, 1.2f };
        float[] z = { 0, 1, -1, 1.4f, -1.4f, 0, 1, -1, -1.4f, 1.4f };
        Rigidbody[] bodies = new Rigidbody[10];
        for (int i = 0; i < 10; i++)
        {
            // Checked once before each of the ten cap fields is filled in, so a throw is expected
            // while any piece is still unassigned.
            Assert.Throws<NullReferenceException>(() => button.OnPointerDown(new PointerEventData()));
            bodies[i] = Piece<ChapaBehaviour>(names[i], new Vector3(1, 0, 1)).rigidBody;
            bodies[i].angularVelocity = new Vector3(0, 5, 0);
            typeof(RestartPositions).GetField(names[i]).SetValue(button, bodies[i].gameObject);
        }
        ball.rigidBody.angularVelocity = new Vector3(0, 5, 0);
        button.OnPointerDown(new PointerEventData());
        // Expected end state: the ball at (0, 2, 0), each cap at its kickoff x and z with y =
        // 1.49, and every velocity and angular velocity zero.
        Assert.Equal(new Vector3(0, 2, 0), ball.transform.position);
        Assert.Equal(new[] { Vector3.zero, Vector3.zero }, new[] { ball.rigidBody.velocity, ball.rigidBody.angularVelocity });
        for (int i = 0; i < 10; i++)
        {
            Assert.Equal(new Vector3(x[i], 1.49f, z[i]), bodies[i].transform.position);
            Assert.Equal(new[] { Vector3.zero, Vector3.zero }, new[] { bodies[i].velocity, bodies[i].angularVelocity });
        }
    }

    [Fact]
    public void RopeGrowsIntoPinnedHingedChain()
    {
        GameObject node = new GameObject("Node");
        node.transform.SetParent(new GameObject("Rope").transform);
        node.AddComponent<Rigidbody>();
        node.AddComponent<HingeJoint>();
        LineRenderer line = node.AddComponent<LineRenderer>();
        Rope rope = node.AddComponent<Rope>();
        rope.totalNodes = 5;
        rope.to = new Vector3(8, 0, 0);
        Frames(6);
        Transform parent = node.transform.parent;
        // The single node is expected to become five, spaced 8 / 4 = 2 apart from the default
        // start at the origin to (8, 0, 0).
        Assert.Equal(5, parent.childCount);
        for (int i = 0; i < 5; i++)
        {
            Transform n = parent.GetChild(i);
            Assert.Equal(new Vector3(2 * i, 0, 0), n.position);
            Assert.Equal(n.position, line.GetPosition(i));
            // i % 4 == 0 picks the two end nodes, which are expected fully frozen. Each hinge
            // should link to the previous node's body, and the first hinge to none.
            RigidbodyConstraints pinned = i % 4 == 0 ? RigidbodyConstraints.FreezeAll : RigidbodyConstraints.FreezeRotation;
            Assert.Equal(pinned, n.GetComponent<Rigidbody>().constraints);
            Assert.Same(i == 0 ? null : parent.GetChild(i - 1).GetComponent<Rigidbody>(), n.GetComponent<HingeJoint>().connectedBody);
        }
    }

    [Fact]
    public void NetDrawsLineJThroughNodeJOfEachRope()
    {
        GameObject container = new GameObject("RopeContainer");
        for (int i = 0; i < 3; i++)
        {
            Transform rope = new GameObject("Rope").transform;
            rope.SetParent(container.transform);
            for (int j = 0; j < 4; j++)
            {
                GameObject node = new GameObject("Node");
                node.AddComponent<Rigidbody>();
                node.transform.position = new Vector3(i, j, 0);
                node.transform.SetParent(rope);
            }
        }
        GameObject liner = new GameObject("MeshLiner");
        liner.AddComponent<LineRenderer>();
        Resources.Add("MeshLiner", liner);
        Mesh net = new GameObject("Net").AddComponent<Mesh>();
        net.RopeContainer = container;
        net.MeshLiner = liner;
        Frames(2);
        // Line j should pass through node j of each rope. The outer ropes' nodes should be frozen
        // and the middle rope's left free.
        Assert.Equal(4, net.transform.childCount);
        for (int j = 0; j < 4; j++)
        {
            LineRenderer line = net.transform.GetChild(j).GetComponent<LineRenderer>();
            Assert.Equal(3, line.positionCount);
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(new Vector3(i, j, 0), line.GetPosition(i));
                RigidbodyConstraints pinned = i == 1 ? RigidbodyConstraints.None : RigidbodyConstraints.FreezeAll;
                Assert.Equal(pinned, container.transform.GetChild(i).GetChild(j).GetComponent<Rigidbody>().constraints);
            }
        }
    }
}
