using Dorvitor.Interactions;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class InteractionTests
    {
        [Fact]
        public void GrippingHandPullsObjectDown()
        {
            Host.NewScene();
            GameObject lever = new GameObject("Lever");
            lever.transform.position = new Vector3(0f, 1f, 0f);
            Collider leverCollider = lever.AddComponent<Collider>();
            lever.AddComponent<Dorvitor_Pullable>();
            Collider hand = Scene.Hand("RController", new Vector3(0f, 1.2f, 0f));
            Host.Frames(1);
            Host.Enter(hand, leverCollider);
            Host.SetAxis(OVRInput.Axis1D.SecondaryHandTrigger, 1f);
            Host.Frames(1);
            hand.transform.position = new Vector3(0f, 1f, 0f);
            Host.Frames(1);
            Assert.Equal(0.8f, lever.transform.position.y, 4);
            // Without a grip the hand moves alone.
            Host.SetAxis(OVRInput.Axis1D.SecondaryHandTrigger, 0f);
            hand.transform.position = new Vector3(0f, 2f, 0f);
            Host.Frames(1);
            Assert.Equal(0.8f, lever.transform.position.y, 4);
        }

        [Fact]
        public void BothHandsGrippingCarryTheObject()
        {
            Host.NewScene();
            GameObject left = new GameObject("LeftGrip");
            GameObject right = new GameObject("RightGrip");
            GameObject box = new GameObject("Box");
            box.transform.position = new Vector3(0f, 1f, 1f);
            foreach (GameObject obj in new GameObject[] { left, right, box })
            {
                obj.AddComponent<Collider>();
                Dorvitor_Two_Handed_Grip grip = obj.AddComponent<Dorvitor_Two_Handed_Grip>();
                grip.LeftColliderObj = left;
                grip.RightColliderObj = right;
                grip.IsInteractableAttached = obj == box;
            }
            Collider leftHand = Scene.Hand("LController", new Vector3(-0.5f, 1f, 0.5f));
            Collider rightHand = Scene.Hand("RController", new Vector3(0.5f, 1f, 0.5f));
            Host.Frames(1);
            Host.Enter(leftHand, left.GetComponent<Collider>());
            Host.Enter(rightHand, right.GetComponent<Collider>());
            Host.Enter(rightHand, box.GetComponent<Collider>());
            Host.SetAxis(OVRInput.Axis1D.PrimaryIndexTrigger, 1f);
            Host.SetAxis(OVRInput.Axis1D.SecondaryIndexTrigger, 1f);
            Host.SetAxis(OVRInput.Axis1D.PrimaryHandTrigger, 1f);
            Host.SetAxis(OVRInput.Axis1D.SecondaryHandTrigger, 1f);
            Host.Frames(1);
            rightHand.transform.position = new Vector3(1.5f, 2f, 0.5f);
            Host.Frames(1);
            Assert.Equal(new Vector3(1f, 2f, 1f), box.transform.position);
            // One hand leaving its collider stops the carry.
            Host.Exit(leftHand, left.GetComponent<Collider>());
            rightHand.transform.position = new Vector3(0f, 0f, 0f);
            Host.Frames(1);
            Assert.Equal(new Vector3(1f, 2f, 1f), box.transform.position);
        }

        [Fact]
        public void TwistingTheScrewdriverRemovesTheHinge()
        {
            Host.NewScene();
            GameObject door = new GameObject("Door");
            HingeJoint first = door.AddComponent<HingeJoint>();
            door.AddComponent<HingeJoint>();
            GameObject screw = new GameObject("Screw");
            Collider screwCollider = screw.AddComponent<Collider>();
            Dorvitor_Unscrewable unscrewable = screw.AddComponent<Dorvitor_Unscrewable>();
            GameObject driver = new GameObject("Screwdriver");
            Collider driverCollider = driver.AddComponent<Collider>();
            unscrewable.HingeID = 1;
            unscrewable.ObjectWithHinge = door;
            unscrewable.UnscrewObject = driver;
            driver.transform.rotation = new Quaternion(0.1f, 0f, 0f, 0.99f);
            Host.Frames(1);
            Host.Enter(driverCollider, screwCollider);
            // Not yet turned the set amount past the rotation at contact.
            driver.transform.rotation = new Quaternion(-0.2f, 0f, 0f, 0.98f);
            Host.Frames(1);
            Assert.Equal(2, door.GetComponents<HingeJoint>().Length);
            driver.transform.rotation = new Quaternion(-0.3f, 0f, 0f, 0.95f);
            Host.Frames(1);
            Assert.True(unscrewable.HingeDestroyed);
            Assert.Equal(new HingeJoint[] { first }, door.GetComponents<HingeJoint>());
        }
    }
}
