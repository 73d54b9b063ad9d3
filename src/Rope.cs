/*
 * Builds a hinged chain of totalNodes nodes spaced along the from-to direction, with each node
 * cloning itself once. Each clone's own Start clones again until the parent holds totalNodes
 * children. The first node is frozen and draws a line through the chain, and the last node is
 * frozen too.
 */
using UnityEngine;

public class Rope : MonoBehaviour
{
    public int totalNodes;
    public Vector3 from;
    public Vector3 to;
    bool root = false;
    LineRenderer rend;

    // Start is called before the first frame update
    void Start()
    {
        Vector3 dis = to - from;
        // For from (0,0,0), to (0,0,4) and 5 nodes, spacing is 1.
        float spacing = dis.magnitude / (totalNodes - 1);
        dis = dis.normalized;
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        // The parent's child count at Start equals this node's place in the chain, since each
        // clone is appended as the last child.
        if (transform.parent.childCount == 1)
        {
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
            root = true;
            rend = GetComponent<LineRenderer>();
            rend.positionCount = totalNodes;
        }
        if (transform.parent.childCount == totalNodes)
        {
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        }
        if (transform.parent.childCount < totalNodes)
        {
            Transform clone = Instantiate(transform, transform.position, Quaternion.identity);
            clone.SetParent(transform.parent);
            clone.position = clone.position + spacing * dis;
            clone.GetComponent<HingeJoint>().connectedBody = GetComponent<Rigidbody>();
            clone.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (root)
        {
            if (transform.parent.childCount == totalNodes)
            {
                for (int i = 0; i < totalNodes; i++)
                {
                    rend.SetPosition(i, transform.parent.GetChild(i).transform.position);
                }
            }

        }
    }
}
