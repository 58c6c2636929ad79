// Stand-in for the Oculus headset SDK (OVRInput, OVRManager, OVRCameraRig) and its audio manager
// (OVR.SoundFXRef, OVR.InspectorNote): there is no device and no sound; Host sets the input and
// reads what the scripts set.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class OVRInput
{
    public enum Button
    {
        One,
        Two
    }

    public enum Axis1D
    {
        PrimaryIndexTrigger,
        SecondaryIndexTrigger,
        PrimaryHandTrigger,
        SecondaryHandTrigger
    }

    public enum Controller
    {
        Active,
        LTouch,
        RTouch
    }

    internal static Dictionary<Axis1D, float> axes = new Dictionary<Axis1D, float>();
    internal static HashSet<Button> released = new HashSet<Button>();
    internal static Dictionary<Controller, float[]> vibrations = new Dictionary<Controller, float[]>();

    /// <summary>
    /// The controller argument is ignored in this stub, so every controller reads the same axis.
    /// The Oculus SDK returns the axis of the given controller.
    /// </summary>
    public static float Get(Axis1D axis, Controller controller)
    {
        float value = 0f;
        axes.TryGetValue(axis, out value);
        return value;
    }

    public static bool GetUp(Button button)
    {
        return released.Contains(button);
    }

    public static void SetControllerVibration(float frequency, float amplitude, Controller controller)
    {
        vibrations[controller] = new float[] { frequency, amplitude };
    }
}

public class OVRDisplay
{
    public float displayFrequency;
}

public class OVRManager
{
    public static OVRDisplay display = new OVRDisplay();
}

public class OVRCameraRig : MonoBehaviour
{
}

namespace OVR
{
    [AttributeUsage(AttributeTargets.Field)]
    public class InspectorNote : Attribute
    {
        public InspectorNote(string title, string note)
        {
        }
    }

    public class SoundFXRef
    {
        internal List<Vector3> playedAt = new List<Vector3>();

        public void PlaySoundAt(Vector3 position)
        {
            playedAt.Add(position);
        }
    }
}
