// Stand-in for the VRTK toolkit: the pointer and controller events that Host raises, and a grab
// that only counts its attempts.
using System;
using UnityEngine;

namespace VRTK
{
    public class DestinationMarkerEventArgs : EventArgs
    {
        public Transform target;
    }

    public delegate void DestinationMarkerEventHandler(object sender, DestinationMarkerEventArgs e);

    public class VRTK_DestinationMarker : MonoBehaviour
    {
        public event DestinationMarkerEventHandler DestinationMarkerEnter;
        public event DestinationMarkerEventHandler DestinationMarkerExit;

        internal void Point(bool enter, Transform target)
        {
            DestinationMarkerEventArgs args = new DestinationMarkerEventArgs();
            args.target = target;
            DestinationMarkerEventHandler handler = enter == true ? DestinationMarkerEnter : DestinationMarkerExit;
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }

    public class ControllerInteractionEventArgs : EventArgs
    {
    }

    public delegate void ControllerInteractionEventHandler(object sender, ControllerInteractionEventArgs e);

    public class VRTK_ControllerEvents : MonoBehaviour
    {
        public event ControllerInteractionEventHandler TriggerReleased;

        internal void ReleaseTrigger()
        {
            if (TriggerReleased != null)
            {
                TriggerReleased(this, new ControllerInteractionEventArgs());
            }
        }
    }

    public class VRTK_InteractGrab : MonoBehaviour
    {
        internal int attempts = 0;

        public void AttemptGrab()
        {
            // VRTK's own AttemptGrab tries to grab the object the controller touches; this one
            // grabs nothing and only raises the count that the tests read.
            attempts++;
        }
    }
}
