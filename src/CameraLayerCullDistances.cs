/*
 * Applies per-layer cull distances and the spherical-or-planar choice once at start, either to
 * this object's camera or to both the current and main cameras.
 */
using UnityEngine;

public class CameraLayerCullDistances : MonoBehaviour
{
    [LeftSideBool]
    public bool ApplyToCameraInTransform = false;

    public bool UseSphericalCull = true;
    /// <summary>
    /// There is one entry per Unity layer, 32 in all; a distance of 0 leaves that layer culled at
    /// the far clip plane.
    /// </summary>
    [LayersCullName(172f)]
    public float[] LayerDistances = new float[32];


	void Start ()
    {
        if (ApplyToCameraInTransform)
        {
            Camera cam = this.transform.GetComponent<Camera>();
            if (cam)
            {
                cam.layerCullSpherical = UseSphericalCull;
                cam.layerCullDistances = LayerDistances; 
            }
        } else
        {
            Camera cam = Camera.current;
            if (cam)
            {
                cam.layerCullSpherical = UseSphericalCull;
                cam.layerCullDistances = LayerDistances;
            }
            cam = Camera.main;
            if (cam)
            {
                cam.layerCullSpherical = UseSphericalCull;
                cam.layerCullDistances = LayerDistances;
            }           
        }  
	}
}
