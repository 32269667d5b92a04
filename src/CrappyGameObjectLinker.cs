/*
 * Keeps this object at the offset from linkTo that it had at Start, and reapplies that offset
 * every physics step.
 */
using UnityEngine;

public class CrappyGameObjectLinker : MonoBehaviour
{
    public GameObject linkTo;

    Vector3 distanceVec;

    // Use this for initialization
    void Start()
    {
        distanceVec = gameObject.transform.position - linkTo.transform.position;
    }

    private void FixedUpdate()
    {
        gameObject.transform.position = linkTo.transform.position + distanceVec;
    }
}
