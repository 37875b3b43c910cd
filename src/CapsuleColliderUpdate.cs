/*
 * Keeps this object's capsule collider height and center equal to those of a reference object's
 * CharacterController, or of its CapsuleCollider when it has no controller, copying them in every
 * LateUpdate.
 */
using UnityEngine;

public class CapsuleColliderUpdate : MonoBehaviour {

    CapsuleCollider mCollider;
    CapsuleCollider mReferenceCollider;
    CharacterController mCharacterCtrl;
    public Transform ReferenceObject;

    public bool UpdateHeight = true;
    public bool UpdateCenter = true;

	// Use this for initialization
	void Start () 
    {
        // The reference components are looked up only here, so changes to ReferenceObject made
        // afterwards are not picked up.
        mCollider = (CapsuleCollider)collider;

        if (ReferenceObject != null)
        {

            mCharacterCtrl = ReferenceObject.GetComponent<CharacterController>();

            if (mCharacterCtrl == null)
            {
                // The capsule is taken only when no CharacterController exists, so at most one
                // source is set.
                CapsuleCollider setCol = ReferenceObject.GetComponent<CapsuleCollider>();

                if (setCol)
                {
                    mReferenceCollider = setCol;
                }
            }


        }

       

    }
	
	// Update is called once per frame
	void LateUpdate () {

        // Values are written only when they differ; UpdateHeight and UpdateCenter pick which ones
        // are copied.
        if (mCollider)
        {

            if (mReferenceCollider)
            {

                if (UpdateHeight)
                {

                    if (mCollider.height != mReferenceCollider.height)
                    {
                        mCollider.height = mReferenceCollider.height;
                    }

                }

                if (UpdateCenter)
                {
                    if (mCollider.center != mReferenceCollider.center)
                    {
                        mCollider.center = mReferenceCollider.center;
                    }
                }

            }
            else if (mCharacterCtrl)
            {

                if (UpdateHeight)
                {

                    if (mCollider.height != mCharacterCtrl.height)
                    {
                        mCollider.height = mCharacterCtrl.height;
                    }

                }

                if (UpdateCenter)
                {
                    if (mCollider.center != mCharacterCtrl.center)
                    {
                        mCollider.center = mCharacterCtrl.center;
                    }
                }


            }
        }

	}
}
