/*
 * Moves an object with the right controller while both hands are in place and all four triggers
 * are held. The component sits on the moved object and on two collider objects. Enter and exit
 * callbacks on any of them write the left-hand flag into LeftColliderObj's component and the
 * right-hand flag into RightColliderObj's, so these flags are shared state. The instance whose
 * IsInteractableAttached is set reads them. Its FixedUpdate captures the offset to the right hand
 * on the first gripped step, then keeps the object at that offset, moving position only.
 */
using UnityEngine;

namespace Dorvitor.Interactions
{
    public class Dorvitor_Two_Handed_Grip : MonoBehaviour
    {
        public GameObject LeftColliderObj;
        public GameObject RightColliderObj;
        public bool IsInteractableAttached = false;

        private Dorvitor_Two_Handed_Grip LeftHandedGrip;
        private Dorvitor_Two_Handed_Grip RightHandedGrip;
        private GameObject LHand;
        private GameObject RHand;
        internal bool leftHandCollide = false;
        internal bool rightHandCollide = false;
        private bool _isCollided = false;
        private bool _gripStarted = false;
        private float deltaX = 0;
        private float deltaY = 0;
        private float deltaZ = 0;

        void Start()
        {
            // Start needs LeftColliderObj and RightColliderObj each to carry this component; the
            // trigger callbacks and FixedUpdate use the references found here.
            LeftHandedGrip = LeftColliderObj.GetComponent<Dorvitor_Two_Handed_Grip>();
            RightHandedGrip = RightColliderObj.GetComponent<Dorvitor_Two_Handed_Grip>();

        }

        private void OnTriggerEnter(Collider other)
        {
            // _isCollided is never set, so only a collider without a rigidbody
            // is skipped here.
            if (_isCollided == false && other.attachedRigidbody != null)
            {
                if (other.attachedRigidbody.name == "LController")
                {
                    LHand = other.gameObject;
                    LeftHandedGrip.leftHandCollide = true;
                }
                if (other.attachedRigidbody.name == "RController")
                {
                    // RHand is a field of this instance, so the moving instance needs the right
                    // controller to have entered its own trigger before FixedUpdate can follow it.
                    RHand = other.gameObject;
                    RightHandedGrip.rightHandCollide = true;
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.attachedRigidbody != null && other.attachedRigidbody.name == "RController")
            {
                RightHandedGrip.rightHandCollide = false;
            }
            if (other.attachedRigidbody != null && other.attachedRigidbody.name == "LController")
            {
                LeftHandedGrip.leftHandCollide = false;
            }
        }

        private bool BothHandsInsideColliders()
        {
            bool bRet = false;
            if (LeftHandedGrip.leftHandCollide == true &&
                RightHandedGrip.rightHandCollide == true)
            {
                bRet = true;
            }
            return bRet;
        }
        private bool IsGripping()
        {
            bool bRet = false;
            // All four index and hand triggers must be nearly fully pressed: at 0.9 or more, or
            // above 0.9 for the primary hand trigger.
            if (OVRInput.Get(OVRInput.Axis1D.SecondaryIndexTrigger, OVRInput.Controller.Active) >= .9 && OVRInput.Get(OVRInput.Axis1D.SecondaryHandTrigger, OVRInput.Controller.Active) >= .9 &&
            OVRInput.Get(OVRInput.Axis1D.PrimaryIndexTrigger, OVRInput.Controller.Active) >= .9 && OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.Active) > .9)
            {
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Checks the two shared contact flags, not any button state.
        /// </summary>
        private bool IsRightAndLeftHandGripped()
        {
            bool bRet = false;
            if (RightHandedGrip.rightHandCollide == true && LeftHandedGrip.leftHandCollide == true)
            {
                bRet = true;
            }
            return bRet;
                

        }

        private void FixedUpdate()
        {
            if (IsInteractableAttached == true)
            {
                if (IsGripping() == true)
                {
                    if (IsRightAndLeftHandGripped() == true)
                    {
                        if (_gripStarted == true)
                        {
                            transform.position = new Vector3(deltaX + RHand.transform.position.x, deltaY + RHand.transform.position.y, deltaZ + RHand.transform.position.z);
                        }
                        else
                        {
                            // Offset example: an object at (1, 1, 1) and a right hand at (0.5, 1,
                            // 0.8) give (0.5, 0, 0.2). When the hand moves to (0.6, 1.1, 0.8), the
                            // object goes to (1.1, 1.1, 1.0).
                            deltaX = transform.position.x - RHand.transform.position.x;
                            deltaY = transform.position.y - RHand.transform.position.y;
                            deltaZ = transform.position.z - RHand.transform.position.z;
                            _gripStarted = true;
                        }

                    }
                }
                else
                {
                    // Releasing any trigger drops the stored offset, so the next grip measures it
                    // again; the object stays where it was left.
                    _gripStarted = false;
                }
            }
        }
    }
}
