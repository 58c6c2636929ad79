/*
 * Exercises the hand interaction scripts through Host: a pullable lever, a box carried by two
 * grips, a distance grab that either snaps a near cube to the controller or shakes a far one and
 * flies it in, and screws that remove a door's hinges when a screwdriver is twisted. Hands are
 * colliders made by Scene.Hand, and grip and trigger pressure are set as OVRInput axes. Each
 * change is followed by frames so the scripts' updates see it.
 */
using Dorvitor.Interactions;
using UnityEngine;
using VRTK;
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
            // The grip was taken with the hand at y 1.2, so moving it to y 1 is a drop of 0.2, and
            // the lever is expected to go from 1 to 0.8, following only the hand's change since
            // the grip.
            hand.transform.position = new Vector3(0f, 1f, 0f);
            Host.Frames(1);
            Assert.Equal(0.8f, lever.transform.position.y, 4);
            // Without a grip the hand moves alone.
            Host.SetAxis(OVRInput.Axis1D.SecondaryHandTrigger, 0f);
            hand.transform.position = new Vector3(0f, 2f, 0f);
            Host.Frames(1);
            Assert.Equal(0.8f, lever.transform.position.y, 4);
            // A new grip goes on from where the lever is.
            Host.SetAxis(OVRInput.Axis1D.SecondaryHandTrigger, 1f);
            Host.Frames(1);
            // The new grip starts at hand y 2, so moving to 1.9 is a drop of 0.1 and the lever
            // goes from 0.8 to 0.7; the ungripped rise from 1 to 2 does not count.
            hand.transform.position = new Vector3(0f, 1.9f, 0f);
            Host.Frames(1);
            Assert.Equal(0.7f, lever.transform.position.y, 4);
            // A collider that is no hand is ignored.
            Collider wall = new GameObject("Wall").AddComponent<Collider>();
            // No assertion follows: these calls only have to pass without an exception, since the
            // wall has neither a hand's name nor a rigidbody.
            Host.Enter(wall, leverCollider);
            Host.Exit(wall, leverCollider);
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
                // All three objects get the script with the same two grip objects; only the box
                // has IsInteractableAttached set, so it is the one expected to move.
                grip.IsInteractableAttached = obj == box;
            }
            Collider leftHand = Scene.Hand("LController", new Vector3(-0.5f, 1f, 0.5f));
            Collider rightHand = Scene.Hand("RController", new Vector3(0.5f, 1f, 0.5f));
            Host.Frames(1);
            Host.Enter(leftHand, left.GetComponent<Collider>());
            Host.Enter(rightHand, right.GetComponent<Collider>());
            Host.Enter(rightHand, box.GetComponent<Collider>());
            // A collider that is no hand is ignored.
            Collider wall = new GameObject("Wall").AddComponent<Collider>();
            Host.Enter(wall, left.GetComponent<Collider>());
            Host.Exit(wall, left.GetComponent<Collider>());
            // Both index triggers and both hand triggers are pressed fully, while the right hand
            // is inside both its grip and the box.
            Host.SetAxis(OVRInput.Axis1D.PrimaryIndexTrigger, 1f);
            Host.SetAxis(OVRInput.Axis1D.SecondaryIndexTrigger, 1f);
            Host.SetAxis(OVRInput.Axis1D.PrimaryHandTrigger, 1f);
            Host.SetAxis(OVRInput.Axis1D.SecondaryHandTrigger, 1f);
            Host.Frames(1);
            rightHand.transform.position = new Vector3(1.5f, 2f, 0.5f);
            Host.Frames(1);
            // The right hand moved by (1, 1, 0) and the box moved by exactly that from (0, 1, 1),
            // not by the (0.5, 0.5, 0) that the hands' midpoint moved.
            Assert.Equal(new Vector3(1f, 2f, 1f), box.transform.position);
            // One hand leaving its collider stops the carry.
            Host.Exit(leftHand, left.GetComponent<Collider>());
            rightHand.transform.position = new Vector3(0f, 0f, 0f);
            Host.Frames(1);
            Assert.Equal(new Vector3(1f, 2f, 1f), box.transform.position);
        }

        // The camera rig at the origin, a controller with the distance grab at head height, and a
        // grabable cube straight in front of it.
        static Dorvitor_DistanceGrabable GrabScene(float distance, float reach, out VRTK_InteractGrab grab)
        {
            Host.NewScene();
            OVRCameraRig rig = new GameObject("OVRCameraRig").AddComponent<OVRCameraRig>();
            Collider controller = Scene.Hand("RController", new Vector3(0f, 1f, 0f));
            grab = controller.gameObject.AddComponent<VRTK_InteractGrab>();
            Dorvitor_HandleDistanceGrab hand = controller.gameObject.AddComponent<Dorvitor_HandleDistanceGrab>();
            hand.CameraRig = rig;
            hand.AvatarCollisionRadius = reach;
            GameObject cube = new GameObject("Cube");
            cube.transform.position = new Vector3(0f, 1f, distance);
            cube.AddComponent<Collider>();
            Rigidbody body = cube.AddComponent<Rigidbody>();
            // These values are set so the far grab test can check that the body put back after the
            // flight has the same mass, drag and angular drag.
            body.mass = 2f;
            body.drag = 0.5f;
            body.angularDrag = 0.25f;
            Dorvitor_DistanceGrabable grabable = cube.AddComponent<Dorvitor_DistanceGrabable>();
            grabable.cameraRig = rig;
            grabable.ControllerTarget = controller.transform;
            // With no delay, the shake can begin on the first frames after the hand lets go.
            grabable.DelayBeforeShakeAfterUngrip = 0;
            grabable.speed = 36f;
            return grabable;
        }

        [Fact]
        public void FarObjectShakesThenFliesToTheHand()
        {
            VRTK_InteractGrab grab;
            // The cube is 5 away against an AvatarCollisionRadius of 0.5, so it is out of reach;
            // the reach test uses 0.8 against 1 and snaps instead.
            Dorvitor_DistanceGrabable grabable = GrabScene(5f, 0.5f, out grab);
            Collider cube = grabable.GetComponent<Collider>();
            Collider controller = grabable.ControllerTarget.GetComponent<Collider>();
            // The hand letting go of the cube allows the pull.
            Host.Exit(controller, cube);
            // Three frames after the ungrip, the cube is expected to be shaking sideways with its
            // Rigidbody removed.
            Host.Frames(3);
            Assert.True(grabable.ActivateShake);
            Assert.NotEqual(0f, cube.transform.position.x);
            Assert.Null(cube.GetComponent<Rigidbody>());
            Host.SetAxis(OVRInput.Axis1D.SecondaryIndexTrigger, 1f);
            Host.Frames(2);
            // Two frames after the trigger, the cube is on its way: nearer than its start at z 5,
            // but not yet at the controller.
            Assert.InRange(cube.transform.position.z, 1f, 4.9f);
            Host.Frames(20);
            // Twenty more frames at speed 36 are expected to bring it onto the controller.
            Assert.Equal(0f, Vector3.Distance(cube.transform.position, controller.transform.position), 4);
            Host.Enter(controller, cube);
            // Once the controller enters the cube, exactly one grab attempt is expected, and the
            // cube gets back a single Rigidbody with the values GrabScene gave it.
            Assert.Equal(1, Host.GrabAttempts(grab));
            Rigidbody body = Assert.Single(cube.gameObject.GetComponents<Rigidbody>());
            Assert.Equal(new float[] { 2f, 0.5f, 0.25f }, new float[] { body.mass, body.drag, body.angularDrag });
        }

        [Fact]
        public void ObjectInReachSnapsToTheHand()
        {
            VRTK_InteractGrab grab;
            Dorvitor_DistanceGrabable grabable = GrabScene(0.8f, 1f, out grab);
            Host.SetAxis(OVRInput.Axis1D.SecondaryIndexTrigger, 1f);
            // Within reach there is no shake or flight: one frame puts the cube on the controller,
            // a grab is attempted, and the Rigidbody stays.
            Host.Frames(1);
            Assert.Equal(grabable.ControllerTarget.position, grabable.transform.position);
            Assert.Equal(1, Host.GrabAttempts(grab));
            Assert.NotNull(grabable.GetComponent<Rigidbody>());
        }

        [Fact]
        public void TwistingTheScrewdriverRemovesTheHinge()
        {
            Host.NewScene();
            GameObject door = new GameObject("Door");
            door.AddComponent<HingeJoint>();
            HingeJoint second = door.AddComponent<HingeJoint>();
            GameObject driver = new GameObject("Screwdriver");
            Collider driverCollider = driver.AddComponent<Collider>();
            // Screw 0 and screw 1 name the door's first and second HingeJoint, and both work with
            // the same screwdriver.
            Dorvitor_Unscrewable top = Screw(0, door, driver);
            Dorvitor_Unscrewable bottom = Screw(1, door, driver);
            driver.transform.rotation = new Quaternion(0.1f, 0f, 0f, 0.99f);
            Host.Frames(1);
            // The driver's rotation at contact is the reference the turn is measured from.
            Host.Enter(driverCollider, top.GetComponent<Collider>());
            // Not yet turned the set amount past the rotation at contact.
            driver.transform.rotation = new Quaternion(-0.2f, 0f, 0f, 0.98f);
            Host.Frames(1);
            Assert.Equal(2, door.GetComponents<HingeJoint>().Length);
            // From x 0.1 at contact, x -0.2 (roughly a 35 degree turn about x) is too small and x
            // -0.3 (roughly 46 degrees) is enough, so the set amount lies between them.
            driver.transform.rotation = new Quaternion(-0.3f, 0f, 0f, 0.95f);
            Host.Frames(1);
            Assert.True(top.HingeDestroyed);
            Assert.Equal(new HingeJoint[] { second }, door.GetComponents<HingeJoint>());
            // The other screw still holds the joint it was set to.
            driver.transform.rotation = new Quaternion(0.1f, 0f, 0f, 0.99f);
            // Entering the bottom screw takes a fresh reference at x 0.1, so the same turn to -0.3
            // removes the remaining joint.
            Host.Enter(driverCollider, bottom.GetComponent<Collider>());
            driver.transform.rotation = new Quaternion(-0.3f, 0f, 0f, 0.95f);
            Host.Frames(1);
            Assert.Empty(door.GetComponents<HingeJoint>());
        }

        static Dorvitor_Unscrewable Screw(int hingeID, GameObject door, GameObject driver)
        {
            // Each screw is its own object with a collider the screwdriver can enter, pointing at
            // the door and the driver.
            GameObject screw = new GameObject("Screw" + hingeID);
            screw.AddComponent<Collider>();
            Dorvitor_Unscrewable unscrewable = screw.AddComponent<Dorvitor_Unscrewable>();
            unscrewable.HingeID = hingeID;
            unscrewable.ObjectWithHinge = door;
            unscrewable.UnscrewObject = driver;
            return unscrewable;
        }
    }
}
