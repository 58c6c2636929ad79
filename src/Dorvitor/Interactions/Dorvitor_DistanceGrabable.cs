/*
 * Lets a rigidbody object be shaken in place and then drawn towards a controller target.
 * Dorvitor_HandleDistanceGrab calls AllowShakeToBegin and BeginShake; BeginShake removes the
 * rigidbody and sets ActivateShake. Update then wobbles the object until the secondary index
 * trigger is pressed, switches to ActivatePull and moves the object towards ControllerTarget each
 * frame. The other class flags arrival and restores the rigidbody. A controller leaving this
 * object's trigger resets the state and sets AllowPull, which Update needs before it moves
 * anything.
 */
using System;
using UnityEngine;
namespace Dorvitor.Interactions { 
 public class Dorvitor_DistanceGrabable : MonoBehaviour
 {
    /// <summary>
    /// Whole seconds that must pass after a controller last left this object before
    /// AllowShakeToBegin returns true.
    /// </summary>
    public int DelayBeforeShakeAfterUngrip = 1;
    public  float speed = .1F;
    public  float shakeSpeed = 5F;
    public  float shakeAmount = .01f;
    public OVRCameraRig cameraRig;
    public Transform ControllerTarget;
    private DateTime timeOfObjectUngrip;
    Transform ObjectToPull;
    Transform OriginalTransform;
    private Rigidbody RigidBody;
    float startX = 0;
    float startY = 0;
    float originMass = 0;
    float originDrag = 0;
    float originAngularDrag = 0;
    public bool AllowPull = false;
    public bool ActivatePull = false;
    public bool ActivateShake = false;
    public bool ReachedTarget = false;
    internal bool ObjectIsCollidingWithHand = false;
    /// <summary>
    /// Time.time when the current pull began; 999 marks that no pull is being timed yet.
    /// </summary>
    private float pullStartTime = 0;
    private float journeyLength = 0;
    public void Reset()
    {
        ReachedTarget = false;
        ActivatePull = false;
        ActivateShake = false;
        ObjectIsCollidingWithHand = false;
    }
    void Start()
    {
        // The rigidbody's mass and drag values are kept so RebuildRb can restore them after
        // DestroyRb, which means a Rigidbody must be present at Start.
        originMass = GetComponent<Rigidbody>().mass;
        originDrag = GetComponent<Rigidbody>().drag;
        originAngularDrag = GetComponent<Rigidbody>().angularDrag;
        timeOfObjectUngrip = DateTime.Now;
        RigidBody = GetComponent<Rigidbody>();
        ObjectToPull = GetComponent<Transform>();
        OriginalTransform = ObjectToPull.transform;
        startX = ObjectToPull.transform.position.x;
        startY = ObjectToPull.transform.position.y;
        pullStartTime = 999F;
    }
    public bool AllowShakeToBegin()
    {
        bool bRet = false;
        // With the default delay of 1, a controller leaving at 10.0 seconds allows shaking from
        // 11.0 seconds on.
        if (DateTime.Now >= timeOfObjectUngrip.AddSeconds(DelayBeforeShakeAfterUngrip))
        {
            bRet = true;
        }
        return bRet;
    }
        public void DestroyRb()
        {
            Destroy(RigidBody);
        }
        public void RebuildRb()
        {
            // Adds a rigidbody only when none is attached, so calling it while one exists leaves
            // that one unchanged.
            if (GetComponent<Rigidbody>() == null)
            {
                RigidBody = gameObject.AddComponent<Rigidbody>();
                RigidBody.mass = originMass;
                RigidBody.drag = originDrag;
                RigidBody.angularDrag = originAngularDrag;
            }
        }
        /// <summary>
        /// Colliders without an attached rigidbody are not hands and are ignored here.
        /// </summary>
        public void OnTriggerExit(Collider other)
        {
            if (other.attachedRigidbody != null && (other.attachedRigidbody.name == "RController"|| other.attachedRigidbody.name == "LController")) { 
                timeOfObjectUngrip = DateTime.Now;
                pullStartTime = 999F;
                AllowPull = true;
                ActivatePull = false;
                ActivateShake = false;
                ObjectIsCollidingWithHand = false;
                ReachedTarget = false;
            }
    }

    public void BeginShake()
    {
        DestroyRb();
        ActivateShake = true;
    }

    public void CancelShake()
    {
        RebuildRb();
        ActivatePull = false;
        pullStartTime = 999F;
        ActivateShake = false;
    }

    void Update()
    {
        if (ActivateShake == false && ActivatePull==false)
        {
            // While idle, the current position becomes the centre of the next shake and the pull
            // timer is cleared.
            OriginalTransform = ObjectToPull.transform;
            startX = ObjectToPull.transform.position.x;
            startY = ObjectToPull.transform.position.y;
            pullStartTime = 999F;
        }

        if (AllowPull==true && ReachedTarget == false) { 
            if (ActivateShake==true && ActivatePull == false)
            {
                if (ObjectIsCollidingWithHand == false)
                {
                    // Both axes get the same sine offset, so the object swings diagonally by up to
                    // shakeAmount around the saved centre. It stays still while it touches a hand.
                    transform.position = new Vector3(startX + Mathf.Sin(Time.time * shakeSpeed) * shakeAmount, startY + Mathf.Sin(Time.time * shakeSpeed) * shakeAmount, transform.position.z);
                }
                if (OVRInput.Get(OVRInput.Axis1D.SecondaryIndexTrigger, OVRInput.Controller.Active) > .5)
                {
                    // The distance at the moment the pull starts stays fixed for the whole pull
                    // and scales its progress.
                    journeyLength = Vector3.Distance(ControllerTarget.position, ObjectToPull.position);
                    ActivatePull = true;
                    ActivateShake = false;
                }
            }
            if (ActivatePull == true)
            {
                if (pullStartTime == 999F)
                {
                    pullStartTime = Time.time;
                }
                // The fraction grows by speed/journeyLength per second. With speed 0.1 and a
                // 2-unit distance it reaches 1 after 20 seconds, where Lerp clamps it and the
                // object sits on the target.
                float distCovered = (Time.time - pullStartTime) * speed;
                float fracJourney = distCovered / journeyLength;
                transform.position = Vector3.Lerp(OriginalTransform.position, ControllerTarget.position, fracJourney);
            }
        }
    }

 }
}
