/*
 * Removes one hinge joint from another object when a named tool touching this trigger is turned
 * far enough. When the object whose name matches UnscrewObject enters, its rotation and a target
 * are recorded. Update compares the tool's rotation against that target. Passing it destroys the
 * chosen joint on ObjectWithHinge and deactivates this GameObject, which ends further updates.
 */
using UnityEngine;

namespace Dorvitor.Interactions
{
    public class Dorvitor_Unscrewable : MonoBehaviour
    {
        public int HingeID;

        public GameObject ObjectWithHinge;
        public GameObject UnscrewObject;
        public bool AllHingeJointsDestroyed = false;
        private bool screwDriverTouching = false;
        private Transform screwDriver;
        private Quaternion startRotation;
        private bool monitorRotationStart = false;
        private Vector3 previousRotation;
        private float startX = 0;
        private float rotationTargetX = 0;
        private HingeJoint[] hingeJoints;
        /// <summary>
        /// Offset added to the x component of the tool's rotation quaternion at entry. A start of
        /// 0.20 with the default -0.35 gives a target of -0.15.
        /// </summary>
        public float rotationDegreeForTrigger = -.35f;
        public bool HingeDestroyed = false;
        void Start()
        {
            // Joints are collected once, so the indices that HingeID picks refer to the joints
            // present at Start.
            hingeJoints = ObjectWithHinge.GetComponents<HingeJoint>();
        }
        
        void Update()
        {
            if (screwDriverTouching == true && monitorRotationStart == true)
            {

                if (screwDriver.rotation.x < rotationTargetX)
                {
                    if (hingeJoints != null)
                    {
                        HingeDestroyed = true;
                        // HingeID 1 removes the second joint the object had at Start and any other
                        // value removes the first, so ObjectWithHinge needs at least two joints for
                        // ID 1.
                        if (HingeID == 1)
                        {
                            Destroy(hingeJoints[1]);
                            gameObject.SetActive(false);
                       }
                        else
                        {
                            Destroy(hingeJoints[0]);
                            gameObject.SetActive(false);
                        }
                    }
                }

            }
        }


        private void OnTriggerEnter(Collider other)

        { 
            if (other.gameObject.name == UnscrewObject.name)
            {

                
                // Re-entry keeps any tool transform already held, but resets the start rotation
                // and the target from the current rotation.
                if (screwDriver == null)
                {
                    screwDriver = other.gameObject.transform;
                }
                startX = other.gameObject.transform.rotation.x;
                startRotation = other.gameObject.transform.rotation;
                rotationTargetX = startRotation.x + rotationDegreeForTrigger;
                screwDriverTouching = true;
                monitorRotationStart = true;
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.gameObject.name == UnscrewObject.name)
            {
                screwDriver = null;
                monitorRotationStart = false;
                screwDriverTouching = false;
            }


        }



    }

}
