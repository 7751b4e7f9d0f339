/*
 * Each frame places this object at the anchor's z, offset along -x by the camera's far clip
 * distance less 15.
 */
using UnityEngine;

public class CullingPlaneController : MonoBehaviour
{
    public Camera cm;

    public CameraClippingPerformance clippingDistance;

    public Transform anchor;

    public float distance;

    protected float performanceHelper;

    void Update()
    {
        transform.position = new Vector3(anchor.position.x - cm.farClipPlane + 15f, transform.position.y, anchor.position.z);
    }
}
