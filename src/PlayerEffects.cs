/*
 * Spawns a slide dust effect when this object enters a trigger tagged SlideTriggerTag, placing it
 * at DustTransf's world pose under DustTransf's parent. The dust field holds at most one instance,
 * and trigger entries while it is set do nothing. DestroySlideDust stops emission, destroys the
 * effect after DustDeleteTime and clears the field so a later trigger spawns a new one.
 */
using UnityEngine;

public class PlayerEffects : MonoBehaviour {

    public Transform DustTransf;
    public ParticleSystem SlideDustPrefab;
    public string SlideTriggerTag;
    public float DustDeleteTime = 3.8f;
    private ParticleSystem dust;

    void OnTriggerEnter(Collider col)
    {
        if (this.SlideTriggerTag == col.tag)
        {
            if (this.SlideDustPrefab && this.DustTransf && this.dust == null)
            {
                this.dust = (ParticleSystem)Instantiate(this.SlideDustPrefab,
                    new Vector3(this.DustTransf.position.x, DustTransf.position.y, DustTransf.position.z),
                    new Quaternion(DustTransf.rotation.x, DustTransf.rotation.y, DustTransf.rotation.z, DustTransf.rotation.w));
                if (this.DustTransf.parent)
                {
                    this.dust.transform.parent = DustTransf.parent;
                }
            }
        }
    }

    public void DestroySlideDust()
    {
        if (this.dust)
        {
            // Emission stops now, but live particles keep going until the delayed Destroy removes
            // the object.
            this.dust.enableEmission = false;
            Destroy(this.dust.gameObject, this.DustDeleteTime);
            this.dust = null;
        }
    }
}
