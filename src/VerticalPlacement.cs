/*
 * Drops this object onto the surface below it once, at Start, by casting a line straight down from
 * RayOrigin plus OriginOffset.
 */
using UnityEngine;

public class VerticalPlacement : MonoBehaviour {

    public Transform RayOrigin;
    public Vector3 OriginOffset = Vector3.zero;
    public float RayDistance = 10f;
    public LayerMask ExcludeLayers = (1<<2);    // Exclude Ignore Raycast
    public Vector3 EndOffset = Vector3.zero;
    public float HitDistance;
    public bool ShowDebugRay = false;
    private RaycastHit hitInfo;

    // Use this for initialization
    void Start () 
    {
        PlaceTransform();
    }

    private void PlaceTransform()
    {
        Transform thisTransf = transform;

        if (!RayOrigin)
        {
            // Without a RayOrigin, the object's own transform is used and stored.
            RayOrigin = thisTransf;
        }

        Vector3 startPoint = RayOrigin.position + OriginOffset;
        Vector3 endPoint = startPoint + Vector3.down * RayDistance;
        // The mask is inverted so that the cast hits every layer except ExcludeLayers.
        int layerMask = ~ExcludeLayers.value;

        // Detect ground
        if (Physics.Linecast(startPoint, endPoint, out hitInfo, layerMask))
        {
            // For example, a hit 3.5 units down puts endPoint 3.5 below the start, and the object
            // is moved there plus EndOffset.
            endPoint = startPoint + Vector3.down * hitInfo.distance;
            if (ShowDebugRay)
            {
                Debug.DrawLine(startPoint, endPoint, Color.cyan);
            }
            HitDistance = hitInfo.distance;
            thisTransf.position = endPoint + EndOffset;
        }
        else
        {
            // If nothing is hit within RayDistance, the object stays where it is and HitDistance
            // reports 0.
            HitDistance = 0f;
        }
    }

}
