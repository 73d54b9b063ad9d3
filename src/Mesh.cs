/*
 * Draws a net across the ropes under RopeContainer. For each node index of the rope at child index
 * 1, one LineRenderer joins that node in every rope, and the nodes of the first and last ropes are
 * frozen in place. Line objects are made from MeshLiner when needed and reused as this object's
 * children on later frames.
 */
using UnityEngine;

public class Mesh : MonoBehaviour
{
    public GameObject RopeContainer;
    public GameObject MeshLiner;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Needs at least two ropes, and every rope needs as many nodes as this one.
        var rope = RopeContainer.transform.GetChild(1);
        for (int j = 0; j < rope.childCount; j++)
        {
            GameObject meshLine;
            if (transform.childCount > j)
            {
                meshLine = transform.GetChild(j).gameObject;
            }
            else
            {
                meshLine = Instantiate(MeshLiner, transform.position, Quaternion.identity);
                meshLine.transform.SetParent(transform);
            }

            meshLine.GetComponent<LineRenderer>().positionCount = RopeContainer.transform.childCount;

            for (int i = 0; i < RopeContainer.transform.childCount; i++)
            {
                if (i == 0 || i == RopeContainer.transform.childCount - 1)
                {
                    RopeContainer.transform.GetChild(i).transform.GetChild(j).GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
                }
                meshLine.GetComponent<LineRenderer>().SetPosition(i, RopeContainer.transform.GetChild(i).transform.GetChild(j).position);
            }
        }
    }
}
