using System;
using System.Threading;
using UnityEngine;
using Xunit;

// The stand-ins' state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Helpers that build and run a scene the way the engine and the editor would.
    static class Scene
    {
        // A controller as the scripts look it up: a collider with a rigidbody of the hand's name.
        public static Collider Hand(string name, Vector3 position)
        {
            GameObject hand = new GameObject(name);
            hand.transform.position = position;
            hand.AddComponent<Rigidbody>();
            return hand.AddComponent<Collider>();
        }

        // Runs frames for as long on the wall clock, for scripts that time themselves by it.
        public static void RunFor(double seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                Host.Frames(1);
                Thread.Sleep(20);
            }
        }
    }
}
