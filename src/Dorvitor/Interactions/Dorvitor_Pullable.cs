/*
 * Lets a hand drag this object straight up or down while the hand is inside its trigger and a hand
 * trigger is held. OnTriggerEnter records which controller touched it. On the first gripped step,
 * FixedUpdate stores the hand and object heights; on each later step it moves the object by the
 * hand's vertical change since then. Letting go, or any collider leaving, resets the start so the
 * next grip measures afresh. The object's x and z never change.
 */
using UnityEngine;

namespace Dorvitor.Interactions
{
    public class Dorvitor_Pullable : MonoBehaviour
    {
        public GameObject LHand;
        public GameObject RHand;
        private float yCurrent = 0;
        /// <summary>
        /// Hand height and object height at the start of the current pull; the object's y is offset
        /// from yObjStart by the hand's change from yPrimaryStart.
        /// </summary>
        private float yPrimaryStart = 0;
        private bool _pullStarted = false;
        private float yObjStart = 0;
        private bool leftHandGripped = false;
        private bool rightHandGripped = false;
        private bool _isCollided = false;
        void Start()
        {

        }

        /// <summary>
        /// Once one controller is inside, _isCollided blocks the other controller's entry, so only
        /// the first hand to arrive drives the pull.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (_isCollided == false && other.attachedRigidbody != null)
            {
                if (other.attachedRigidbody.name == "LController")
                {
                    LHand = other.gameObject;
                    yPrimaryStart = other.transform.position.y;
                    yObjStart = transform.position.y;
                    _isCollided = true;
                    leftHandGripped = true;
                }
                if (other.attachedRigidbody.name == "RController")
                {
                    RHand = other.gameObject;
                    yPrimaryStart = other.transform.position.y;
                    yObjStart = transform.position.y;
                    _isCollided = true;
                    rightHandGripped = true;
                }

            }
        }

        /// <summary>
        /// Any collider leaving ends the contact and the pull, but only a controller's exit clears
        /// its own gripped flag.
        /// </summary>
        private void OnTriggerExit(Collider other)
        {
            _isCollided = false;
            _pullStarted = false;
            if (other.attachedRigidbody != null)
            {
                if (other.attachedRigidbody.name == "RController")
                {
                    rightHandGripped = false;
                }
                else if (other.attachedRigidbody.name == "LController")
                {
                    leftHandGripped = false;
                }
            }
        }

        /// <summary>
        /// True when either the primary or the secondary hand trigger reads above zero, whichever
        /// hand is in contact.
        /// </summary>
        private bool IsGripping()
        {
            bool bRet = false;
            if (OVRInput.Get(OVRInput.Axis1D.SecondaryHandTrigger, OVRInput.Controller.Active) > 0 && OVRInput.Get(OVRInput.Axis1D.SecondaryHandTrigger, OVRInput.Controller.Active) > 0)
            {
                bRet = true;
            }
            if (OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.Active) > 0 && OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, OVRInput.Controller.Active) > 0)
            {
                bRet = true;
            }
            return bRet;
        }
        
        private void FixedUpdate()
        {
            if (_isCollided == true)
            {
                if (IsGripping() == true)
                {
                    //In the second version of the two handed grip I allow grip to occur even if grips do not occur at the same time, it could 
                    //also be trigger not hand release
                    if (leftHandGripped == true)
                    {
                        if (_pullStarted == true)
                        {
                            // The object follows the hand's vertical change. A hand that started
                            // at 1.2 and is now at 1.0 gives a deltaY of 0.2, which moves an
                            // object that started at 0.8 to 0.6.
                            float deltaY = yPrimaryStart - LHand.transform.position.y;
                            transform.position = new Vector3(transform.position.x, yObjStart - deltaY, transform.position.z);
                        }
                        else
                        {
                            // The first gripped step only records the starting heights; movement
                            // starts on the next step.
                            yPrimaryStart = LHand.transform.position.y;
                            yObjStart = transform.position.y;
                            _pullStarted = true;
                        }
                    }
                    if (rightHandGripped == true)
                    {
                        if (_pullStarted == true)
                        {
                            float deltaY = yPrimaryStart - RHand.transform.position.y;
                            transform.position = new Vector3(transform.position.x, yObjStart - deltaY, transform.position.z);
                        }
                        else
                        {
                            yPrimaryStart = RHand.transform.position.y;
                            yObjStart = transform.position.y;
                            _pullStarted = true;
                        }
                    }



                }
                else
                {
                    // Releasing the grip lets the next grip take new hand and object start
                    // heights, so the object stays where the last pull left it.
                    _pullStarted = false;
                }

            }

        }


    }
}
