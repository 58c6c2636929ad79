/*
 * Plays this object's clip on every trigger entry and, when the entering object is named as the
 * right or left drumstick, starts that controller vibrating. OnTriggerEnter sets a per-hand
 * running flag and stop time, and Update checks them each frame and stops the vibration once that
 * time passes. A hand that is already vibrating is not restarted, so quick repeat hits do not
 * extend it.
 */
using System;
using UnityEngine;

public class DrumTriggerScript : MonoBehaviour
{
    /// <summary>
    /// Wall-clock stop time for the right controller, read only while hapticsRunningR is true.
    /// </summary>
    private System.DateTime hapticsStopR;
    private System.DateTime hapticsStopL;
    private bool hapticsRunningR = false;
    private bool hapticsRunningL = false;

    public AudioSource audioSource;
    public float HapticFeq = 0.5f;
    public float HapticVol = 0.5f;
    public int HapticDuration = 500;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    private void OnTriggerEnter(Collider other)
    {

        if (!hapticsRunningR && other.gameObject.name == "DKFYB_DrumstickR")
        {
            try
            {
                OVRInput.SetControllerVibration(HapticFeq, HapticVol, OVRInput.Controller.RTouch);
            }
            catch (System.Exception)
            {
            }
            hapticsRunningR = true;
            // With HapticDuration 500, a hit stops vibrating 500 ms later.
            hapticsStopR = System.DateTime.Now.AddMilliseconds(HapticDuration);
        }
        if (!hapticsRunningL && other.gameObject.name == "DKFYB_DrumstickL")
        {
            try
            {
                OVRInput.SetControllerVibration(HapticFeq, HapticVol, OVRInput.Controller.LTouch);
            }
            catch (System.Exception)
            {
            }
            hapticsRunningL = true;
            hapticsStopL = System.DateTime.Now.AddMilliseconds(HapticDuration);
        }
        // Runs for any entering collider, not only the drumsticks.
        PlayAudioClip();
    }

    private void Update()
    {
        if (hapticsRunningL && System.DateTime.Now >= hapticsStopL)
        {
            try
            {
                // Zero frequency and amplitude end the vibration.
                OVRInput.SetControllerVibration(0f, 0f, OVRInput.Controller.LTouch);
            }
            catch (System.Exception)
            {
            }
            hapticsRunningL = false;
        }
        if (hapticsRunningR && System.DateTime.Now >= hapticsStopR)
        {
            try
            {
                OVRInput.SetControllerVibration(0f, 0f, OVRInput.Controller.RTouch);
            }
            catch (System.Exception)
            {
            }
            hapticsRunningR = false;
        }
    }

    public void PlayAudioClip()
    {
        // PlayOneShot lets overlapping hits layer rather than cut each other off.
        audioSource = GetComponent<AudioSource>();
        audioSource.volume = 1f;
        audioSource.PlayOneShot(audioSource.clip);
    }
}
