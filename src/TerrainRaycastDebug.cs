/*
 * Each frame casts a line straight down from RayOrigin over RayDistance, skipping the layers in
 * ExcludeLayers. It draws the hit span in cyan and stores the hit distance, or 0 on a miss.
 */
using UnityEngine;

public class TerrainRaycastDebug : MonoBehaviour {

    public Transform RayOrigin;
    public LayerMask ExcludeLayers = 0x4;
    public float RayDistance = 10;
    public float HitDistance;
    private RaycastHit hitInfo;

	void LateUpdate ()
    {
        if (!RayOrigin)
            return;

        // This is an end point RayDistance below the origin, which Linecast uses.
        Vector3 rayEnd = RayOrigin.position + Vector3.down * RayDistance;

        int layerMask = ~ExcludeLayers.value;
        if (Physics.Linecast(RayOrigin.position, rayEnd, out hitInfo, layerMask))
        {
            // ajusta a direção do raio para ser igual a distancia da colisão
            rayEnd = RayOrigin.position + Vector3.down * hitInfo.distance;

            Debug.DrawLine(RayOrigin.position, rayEnd, Color.cyan);
            this.HitDistance = hitInfo.distance;
        }
        else
        {
            HitDistance = 0;
        }
	}
}
