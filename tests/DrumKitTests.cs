/*
 * Checks the drum kit's scripts from the outside. Each test builds objects on a fresh Host scene,
 * steps frames or wall-clock time, and feeds in collisions, button releases or key presses through
 * Host. It then asserts what Host recorded: played clips, sound positions, controller vibration,
 * billboard material or active scene.
 */
using OVR;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DrumKitTests
    {
        [Fact]
        public void StickHitPlaysDrumAndVibratesItsHand()
        {
            Host.NewScene();
            GameObject drum = new GameObject("Drum");
            AudioSource source = drum.AddComponent<AudioSource>();
            source.clip = new AudioClip();
            Collider drumCollider = drum.AddComponent<Collider>();
            DrumTriggerScript script = drum.AddComponent<DrumTriggerScript>();
            // A zero duration lets the pulse end on the very next frame, which the last assertion
            // relies on.
            script.HapticDuration = 0;
            // Only the stick's name ties it to a hand: the asserts expect this collider to vibrate
            // RTouch and leave LTouch at zero.
            Collider stick = new GameObject("DKFYB_DrumstickR").AddComponent<Collider>();
            Host.Frames(1);
            Host.Enter(stick, drumCollider);
            Assert.Equal(new AudioClip[] { source.clip }, Host.Played(source));
            Assert.Equal(new float[] { 0.5f, 0.5f }, Host.Vibration(OVRInput.Controller.RTouch));
            Assert.Equal(new float[] { 0f, 0f }, Host.Vibration(OVRInput.Controller.LTouch));
            // The pulse stops once its duration is over.
            Host.Frames(1);
            Assert.Equal(new float[] { 0f, 0f }, Host.Vibration(OVRInput.Controller.RTouch));
        }

        [Fact]
        public void ButtonsPlayKickAndHiHatOnRelease()
        {
            Host.NewScene();
            GameObject kit = new GameObject("DrumKit");
            Main main = kit.AddComponent<Main>();
            main.Kick1 = kit.AddComponent<AudioSource>();
            main.Kick1.clip = new AudioClip();
            main.HiHat1 = kit.AddComponent<AudioSource>();
            main.HiHat1.clip = new AudioClip();
            Host.Frames(1);
            // Button One is expected to play Kick1 only and Button Two HiHat1 only, each once
            // after its release.
            Host.Release(OVRInput.Button.One);
            Host.Frames(2);
            Assert.Equal(new AudioClip[] { main.Kick1.clip }, Host.Played(main.Kick1));
            Assert.Empty(Host.Played(main.HiHat1));
            Host.Release(OVRInput.Button.Two);
            Host.Frames(1);
            Assert.Equal(new AudioClip[] { main.HiHat1.clip }, Host.Played(main.HiHat1));
        }

        [Fact]
        public void LoaderShowsMessageThenLoadsDrums()
        {
            Host.NewScene();
            GameObject billboard = new GameObject("Billboard");
            Material blank = billboard.AddComponent<MeshRenderer>().material;
            LoaderScript loader = new GameObject("Loader").AddComponent<LoaderScript>();
            loader.Billboard = billboard;
            loader.MessageText = new Material();
            // RunFor adds up on the wall clock. At 1.5 s the billboard keeps its material, by 2.5
            // s it shows MessageText, at 13.3 s ActiveScene is still empty, and by 14.8 s it is
            // christmas_drums, so this test takes about fifteen real seconds.
            Scene.RunFor(1.5);
            Assert.Same(blank, billboard.GetComponent<MeshRenderer>().material);
            Scene.RunFor(1);
            Assert.Same(loader.MessageText, billboard.GetComponent<MeshRenderer>().material);
            Scene.RunFor(10.8);
            Assert.Equal(string.Empty, Host.ActiveScene);
            Scene.RunFor(1.5);
            Assert.Equal("christmas_drums", Host.ActiveScene);
        }

        [Fact]
        public void KeysPlayTheTestSounds()
        {
            Host.NewScene();
            GameObject speaker = new GameObject("Speaker");
            speaker.transform.position = new Vector3(1f, 2f, 3f);
            TestScript script = speaker.AddComponent<TestScript>();
            script.testSound1 = new SoundFXRef();
            script.testSound2 = new SoundFXRef();
            Host.Frames(1);
            Host.PressKey(KeyCode.Alpha1);
            Host.Frames(2);
            // testSound1 plays at the speaker's own position, while testSound2 is expected at (5,
            // 0, 0) wherever the speaker is.
            Assert.Equal(new Vector3[] { new Vector3(1f, 2f, 3f) }, Host.PlayedAt(script.testSound1));
            Assert.Empty(Host.PlayedAt(script.testSound2));
            Host.PressKey(KeyCode.Alpha2);
            Host.Frames(1);
            Assert.Equal(new Vector3[] { new Vector3(5f, 0f, 0f) }, Host.PlayedAt(script.testSound2));
        }
    }
}
