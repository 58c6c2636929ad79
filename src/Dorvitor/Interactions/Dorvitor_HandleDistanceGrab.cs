/*
 * Each frame, casts a ray along the controller's forward axis and acts on the first
 * Dorvitor_DistanceGrabable it hits. Near the player rig it snaps the object to the controller and
 * grabs it through VRTK. Farther away it starts the object's shake once that object is idle and
 * its delay has passed. The trigger callbacks finish a distance pull when the pulled object
 * touches this controller, and clear that object's state when any collider leaves.
 */
using System;
using UnityEngine;
using VRTK;
namespace Dorvitor.Interactions { 
    /// <summary>
    /// Sits on the controller; its forward ray picks the Dorvitor_DistanceGrabable objects to
    /// shake, pull or grab.
    /// </summary>
    public class Dorvitor_HandleDistanceGrab : MonoBehaviour
    {
        GameObject lastObjRef;
        private VRTK_InteractGrab autoIGrabScript;
        public OVRCameraRig CameraRig;
        public float AvatarCollisionRadius;

        /// <summary>
        /// Measures nearness as the horizontal Manhattan distance to the camera rig and ignores
        /// height. An object at x 1, z 2 with the rig at the origin gives 3, which is inside a
        /// radius of 4. The radius sign is ignored.
        /// </summary>
        private bool IsInAvatarRadius(GameObject obj)
    {
        bool bRet = false;

        float x1 = obj.transform.position.x;
        float z1 = obj.transform.position.z;
        float x2 = CameraRig.transform.position.x;
        float z2 = CameraRig.transform.position.z;
        float xDiff = System.Math.Abs(x1 - x2);
        float zDiff = System.Math.Abs(z1 - z2);
        if (xDiff + zDiff < System.Math.Abs(AvatarCollisionRadius))
        {
            bRet = true;
        }
        
        return bRet;
    }
        void Start()
        {
            // Both grab paths need a VRTK_InteractGrab on the same GameObject.
            autoIGrabScript = GetComponent<VRTK_InteractGrab>();
        }
        void Update()
        {
            RaycastHit hit;
            {
                if (Physics.Raycast(transform.position, transform.forward, out hit))
                {
                    Dorvitor_DistanceGrabable distanceGrabScript = hit.collider.gameObject.GetComponent<Dorvitor_DistanceGrabable>();
                    if (distanceGrabScript != null)
                    {
                        if(IsInAvatarRadius(hit.collider.gameObject))
                        {

                            if (OVRInput.Get(OVRInput.Axis1D.SecondaryIndexTrigger, OVRInput.Controller.Active) > 0.5)
                            {
                                // Holding the index trigger past half keeps the object pinned to
                                // the controller on every frame the ray stays on it.
                                hit.collider.gameObject.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                                autoIGrabScript.AttemptGrab();
                            }
                            
                        }
                        else
                            {
                                // A shake starts only from a fully idle object, so an object that
                                // is pulling, shaking, held or already arrived is left alone.
                                if (distanceGrabScript.ReachedTarget == false && distanceGrabScript.ActivatePull == false && distanceGrabScript.ObjectIsCollidingWithHand == false && distanceGrabScript.ActivateShake == false)
                                {
                                    if (distanceGrabScript.AllowShakeToBegin() == true)
                                    {
                                        distanceGrabScript.BeginShake();
                                    }
                                }
                            }
                    }
                }
            }
        }
        
        private void OnTriggerEnter(Collider other)
        {
            Dorvitor_DistanceGrabable distanceGrabScript = other.gameObject.GetComponent<Dorvitor_DistanceGrabable>();
            if(distanceGrabScript!=null)
            {
                // Only an object that is mid-pull counts as arriving. Its rigidbody, removed when
                // the shake began, is restored before the VRTK grab.
                if (distanceGrabScript.ActivatePull == true)
                {
                    distanceGrabScript.ReachedTarget = true;
                    distanceGrabScript.ActivatePull = false;
                    distanceGrabScript.ActivateShake = false;
                    distanceGrabScript.ObjectIsCollidingWithHand = true;
                    distanceGrabScript.RebuildRb();
                    lastObjRef = other.gameObject;

                    autoIGrabScript.AttemptGrab();

                }

            }
        }
        private void ResetGrabbedObject()
        {
            if (lastObjRef!=null)
            {
                Dorvitor_DistanceGrabable distanceGrabScript = lastObjRef.GetComponent<Dorvitor_DistanceGrabable>();
                if (distanceGrabScript!=null)
                {
                    distanceGrabScript.Reset();
                }
            }
        }
        /// <summary>
        /// Any collider leaving this trigger resets the last arrived object, whichever collider it
        /// was. lastObjRef is kept, so later exits reset the same object again.
        /// </summary>
        private void OnTriggerExit(Collider other)
        {
            ResetGrabbedObject();
        }

    }
}
