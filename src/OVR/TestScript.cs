using UnityEngine;

namespace OVR
{
    /// <summary>
    /// Test script used to test sound features
    /// </summary>
    public class TestScript : MonoBehaviour
    {
        [InspectorNote("Sound Setup", "Press '1' to play testSound1 and '2' to play testSound2")]
        public SoundFXRef testSound1;
        public SoundFXRef testSound2;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                // Plays at this object's position. testSound2 always plays at the world point (5,
                // 0, 0), wherever this object is.
                testSound1.PlaySoundAt(transform.position);
            }

            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                testSound2.PlaySoundAt(new Vector3(5f, 0f, 0f));
            }
        }
    }
}
