// The start: builds one scene in code and does the engine's part for every script in src/ through
// the stand-in Host, about 72 frames a second, until the loading screen has loaded christmas_drums.
// A short scripted input plays at set moments, and each result is printed as it happens.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Assets.Dorvitor.TrainXR;
using Dorvitor.Interactions;
using Dorvitor.TrainXR;
using OVR;
using UnityEngine;
using UnityEngine.XR;
using VRTK;

namespace Example
{
    // The course author's part: answer the question, then take the hinge off, then move on.
    public class Course : Dorvitor_Main
    {
        public Dorvitor_Unscrewable Screw;

        public override void Start()
        {
            // Host calls Start by reflection and stops at the first declared Start it finds, going
            // up from Course. base.Start is therefore called here so that Dorvitor_Main's own
            // Start runs before the steps are added.
            base.Start();
            Program.Print("course", "headset at " + OVRManager.display.displayFrequency + " Hz, eye texture scale " + XRSettings.eyeTextureResolutionScale);
            // The condition only checks that the key exists, so a wrong answer completes this step
            // just as a right one does. The key is written by the QuestionAnsweredEvent handler in
            // Main.
            Dorvitor_ActionStep answer = new Dorvitor_ActionStep("answer the question", false, () => Dorvitor_Globals.Flags.ContainsKey("QuestionAnswered"));
            // The lambda reads Screw when the condition is evaluated, not when the step is built.
            // Screw only has to be set before the step is first checked, and Main sets it before
            // any frame runs.
            Dorvitor_ActionStep unscrew = new Dorvitor_ActionStep("remove the hinge", true, () => Screw.HingeDestroyed);
            answer.ActionStepEvent += (sender, e) => Program.Print("course", e.EventName + ": " + e.State);
            unscrew.ActionStepEvent += (sender, e) => Program.Print("course", e.EventName + ": " + e.State);
            // This handler runs on every event the unscrew step raises, whatever its State. It
            // runs after the print above, because handlers run in the order they were added.
            unscrew.ActionStepEvent += (sender, e) => SwitchToScene("course_complete");
            ActionSteps.Add(answer);
            ActionSteps.Add(unscrew);
        }
    }

    public static class Program
    {
        /// <summary>
        /// Its elapsed time gives both the printed timestamps and the clock that the input schedule
        /// in Main is checked against.
        /// </summary>
        static Stopwatch watch = Stopwatch.StartNew();

        public static void Print(string job, string result)
        {
            // Seconds get at least two integer digits and exactly two decimals, so 3.456 s prints
            // as "03.46s".
            Console.WriteLine(watch.Elapsed.TotalSeconds.ToString("00.00") + "s " + job + ": " + result);
        }

        static string Format(Vector3 v)
        {
            // Up to two decimals with no trailing zeros, so (3, 1.2, -2) prints as "(3, 1.2, -2)".
            return "(" + v.x.ToString("0.##") + ", " + v.y.ToString("0.##") + ", " + v.z.ToString("0.##") + ")";
        }

        static GameObject Make(string name, Vector3 position)
        {
            GameObject obj = new GameObject(name);
            obj.transform.position = position;
            // Host.Enter, Host.Exit and Physics.Raycast all need this Collider. Objects built with
            // only new GameObject can't be hit by a ray.
            obj.AddComponent<Collider>();
            return obj;
        }

        static AudioSource Sound(GameObject obj, string clipName)
        {
            // Each call adds a separate AudioSource, so two sounds on one object keep separate
            // play records for Host.Played.
            AudioSource source = obj.AddComponent<AudioSource>();
            source.clip = new AudioClip();
            source.clip.name = clipName;
            return source;
        }

        static void Grip(float value)
        {
            // All four Axis1D values get the same value. Grip(0f) therefore also resets
            // SecondaryIndexTrigger.
            foreach (OVRInput.Axis1D axis in Enum.GetValues<OVRInput.Axis1D>())
            {
                Host.SetAxis(axis, value);
            }
        }

        public static void Main()
        {
            // Clears the static objects, input and records that Host keeps. It must run before any
            // GameObject is made, because each new GameObject adds itself to Host's list.
            Host.NewScene();

            // The hands; the right one points with VRTK and pulls distant objects.
            OVRCameraRig cameraRig = new GameObject("OVRCameraRig").AddComponent<OVRCameraRig>();
            GameObject right = Make("RController", new Vector3(0f, 1f, 0f));
            right.AddComponent<Rigidbody>();
            // Facing away from the distant object until the player points at it.
            right.transform.rotation = new Quaternion(0f, 1f, 0f, 0f);
            // With rotation (0, 1, 0, 0), Transform.forward works out to (0, 0, -1), which points
            // away from the ball at z = 6.
            VRTK_InteractGrab grab = right.AddComponent<VRTK_InteractGrab>();
            VRTK_DestinationMarker pointer = right.AddComponent<VRTK_DestinationMarker>();
            VRTK_ControllerEvents controllerEvents = right.AddComponent<VRTK_ControllerEvents>();
            Dorvitor_HandleDistanceGrab handGrab = right.AddComponent<Dorvitor_HandleDistanceGrab>();
            handGrab.CameraRig = cameraRig;
            handGrab.AvatarCollisionRadius = 0.5f;
            GameObject left = Make("LController", new Vector3(-0.5f, 1f, 0f));
            left.AddComponent<Rigidbody>();

            // The course: a question, and a hinge to unscrew.
            GameObject board = new GameObject("QuestionBoard");
            Dorvitor_HandleQuestionPointerInteraction question = board.AddComponent<Dorvitor_HandleQuestionPointerInteraction>();
            question.PointerHit = pointer;
            question.ControllerEvents = controllerEvents;
            question.Question = "Which tool takes the hinge off?";
            question.Answer1 = "Hammer";
            question.Answer2 = "Screwdriver";
            question.Answer3 = "Saw";
            // Index 2 matches Answer2. The scripted input points at answer2Box at 3.5 s.
            question.CorrectAnswer = 2;
            GameObject[] texts = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                // Index 0 becomes QuestionText, and indices 1 to 3 become Answer1Text to
                // Answer3Text, matching the fields assigned below.
                texts[i] = new GameObject(i == 0 ? "QuestionText" : "Answer" + i + "Text");
                texts[i].AddComponent<TextMesh>();
                texts[i].AddComponent<MeshRenderer>();
            }
            question.QuestionText = texts[0];
            question.Answer1Text = texts[1];
            question.Answer2Text = texts[2];
            question.Answer3Text = texts[3];
            // Make gives the box a Collider, and the pointer event at 3.5 s targets this transform
            // directly.
            Transform answer2Box = Make("Answer2Box (1)", new Vector3(-3f, 2f, 3f)).transform;
            // Flags is static and is reached through the type. This instance is used only for the
            // JSON round trip below.
            Dorvitor_Globals globals = new Dorvitor_Globals();
            question.QuestionAnsweredEvent += (sender, e) =>
            {
                Print("question", e.AnswerCorrect == true ? "answered right" : "answered wrong");
                // The indexer overwrites, so a second answer replaces the flag instead of
                // throwing.
                Dorvitor_Globals.Flags["QuestionAnswered"] = e.AnswerCorrect;
                string json = globals.SerializeToJson();
                // Restores from the string just written, so the save format is exercised on every
                // answer. The printed json is the string as serialized.
                globals.DeserializeFromJson(json);
                Print("globals", "saved and restored " + json);
            };
            GameObject door = new GameObject("Door");
            door.AddComponent<HingeJoint>();
            // With two hinges, the unscrew result starts at "2 hinge joint(s)" and is printed only
            // when that count changes.
            door.AddComponent<HingeJoint>();
            GameObject screwdriver = Make("Screwdriver", new Vector3(3f, 1f, 3f));
            // This is a turn of about 11 degrees about x. At 4.5 s it becomes about 35 degrees the
            // other way.
            screwdriver.transform.rotation = new Quaternion(0.1f, 0f, 0f, 0.99f);
            // The screw sits 0.2 units from the screwdriver along z. Position alone sends nothing;
            // the Host.Enter at 4.0 s joins the two.
            GameObject screw = Make("Screw", new Vector3(3f, 1f, 3.2f));
            Dorvitor_Unscrewable unscrewable = screw.AddComponent<Dorvitor_Unscrewable>();
            unscrewable.ObjectWithHinge = door;
            unscrewable.UnscrewObject = screwdriver;
            new GameObject("Course").AddComponent<Course>().Screw = unscrewable;

            GameObject clockObject = new GameObject("Clock");
            Dorvitor_Clock clock = clockObject.AddComponent<Dorvitor_Clock>();
            clock.TextMeshToUpdate = clockObject.AddComponent<TextMesh>();
            clock.NotifyOnTextUpdate = true;
            clock.CountDownMinute = 0;
            clock.CountDownSecond = 3;
            // The text is read from the TextMesh when each event fires, not when the handler is
            // added.
            clock.ClockEvent += (sender, e) => Print("clock", e.State + " " + clock.TextMeshToUpdate.text);

            // The interactions.
            GameObject lever = Make("Lever", new Vector3(3f, 1f, -2f));
            // The lever is at (3, 1, -2). The right hand enters 0.2 above it at 5.0 s, then drops
            // to y = 0.9 at 5.5 s while gripping.
            lever.AddComponent<Dorvitor_Pullable>();
            GameObject leftGrip = Make("LeftGrip", new Vector3(-3.5f, 1f, -3f));
            GameObject rightGrip = Make("RightGrip", new Vector3(-2.5f, 1f, -3f));
            // The crate sits midway between the grips: x = -3 between -3.5 and -2.5.
            GameObject crate = Make("Crate", new Vector3(-3f, 1f, -3f));
            foreach (GameObject obj in new GameObject[] { leftGrip, rightGrip, crate })
            {
                Dorvitor_Two_Handed_Grip twoHanded = obj.AddComponent<Dorvitor_Two_Handed_Grip>();
                twoHanded.LeftColliderObj = leftGrip;
                twoHanded.RightColliderObj = rightGrip;
                // Each of the three objects gets its own script sharing the same two grip objects.
                // Only the crate's script has IsInteractableAttached set to true.
                twoHanded.IsInteractableAttached = obj == crate;
            }
            GameObject ball = Make("Ball", new Vector3(0f, 1f, 6f));
            // The distance grab result reports this mass, or "no rigidbody" once the component is
            // gone.
            ball.AddComponent<Rigidbody>().mass = 2f;
            Dorvitor_DistanceGrabable grabable = ball.AddComponent<Dorvitor_DistanceGrabable>();
            grabable.cameraRig = cameraRig;
            // At 8.0 s this hand returns to (0, 1, 0) facing +z, with the ball 6 units straight
            // ahead.
            grabable.ControllerTarget = right.transform;
            grabable.speed = 8f;

            // The drum kit, its loading screen and the sound test.
            GameObject drum = Make("Snare", new Vector3(2f, 0.8f, 1f));
            AudioSource snare = Sound(drum, "snare");
            drum.AddComponent<DrumTriggerScript>();
            GameObject stickR = Make("DKFYB_DrumstickR", new Vector3(2f, 1f, 1f));
            // Both sticks start near the snare, but nothing follows from position. Host.Enter at
            // 1.5 s and 2.0 s sends the trigger messages.
            GameObject stickL = Make("DKFYB_DrumstickL", new Vector3(1.5f, 1f, 1f));
            GameObject kit = new GameObject("DrumKit");
            Main drumKit = kit.AddComponent<Main>();
            drumKit.Kick1 = Sound(kit, "kick");
            // Both sources sit on the kit object itself, each with its own play record.
            drumKit.HiHat1 = Sound(kit, "hi-hat");
            GameObject billboard = new GameObject("Billboard");
            billboard.AddComponent<MeshRenderer>();
            LoaderScript loader = new GameObject("Loader").AddComponent<LoaderScript>();
            loader.Billboard = billboard;
            // This is a new Material, separate from the billboard's own. The loading screen result
            // compares references, so it reads blank until the billboard's material is this one.
            loader.MessageText = new Material();
            TestScript soundTest = new GameObject("SoundTest").AddComponent<TestScript>();
            soundTest.transform.position = new Vector3(1f, 0f, -1f);
            soundTest.testSound1 = new SoundFXRef();
            soundTest.testSound2 = new SoundFXRef();

            // What the player does, in seconds from the start.
            List<KeyValuePair<double, Action>> input = new List<KeyValuePair<double, Action>>();
            // Entries must stay in ascending time order. The loop walks them with one index and
            // stops at the first entry not yet due.
            input.Add(new KeyValuePair<double, Action>(0.2, () => clock.StartTimer()));
            // Host.Frames clears released buttons at the end of the next frame, so GetUp is true
            // for that frame only. Key presses at 2.5 s and 3.0 s work the same way.
            input.Add(new KeyValuePair<double, Action>(0.5, () => Host.Release(OVRInput.Button.One)));
            input.Add(new KeyValuePair<double, Action>(1.0, () => Host.Release(OVRInput.Button.Two)));
            input.Add(new KeyValuePair<double, Action>(1.5, () => Host.Enter(stickR.GetComponent<Collider>(), drum.GetComponent<Collider>())));
            input.Add(new KeyValuePair<double, Action>(2.0, () => Host.Enter(stickL.GetComponent<Collider>(), drum.GetComponent<Collider>())));
            input.Add(new KeyValuePair<double, Action>(2.5, () => Host.PressKey(KeyCode.Alpha1)));
            input.Add(new KeyValuePair<double, Action>(3.0, () => Host.PressKey(KeyCode.Alpha2)));
            input.Add(new KeyValuePair<double, Action>(3.5, () => Host.PointerEnter(pointer, answer2Box)));
            input.Add(new KeyValuePair<double, Action>(3.7, () => Host.ReleaseTrigger(controllerEvents)));
            input.Add(new KeyValuePair<double, Action>(4.0, () => Host.Enter(screwdriver.GetComponent<Collider>(), screw.GetComponent<Collider>())));
            input.Add(new KeyValuePair<double, Action>(4.5, () => screwdriver.transform.rotation = new Quaternion(-0.3f, 0f, 0f, 0.95f)));
            // All three steps happen before the next Host.Frames. That frame's Update sees the
            // hand inside the lever's trigger and every axis at 1.
            input.Add(new KeyValuePair<double, Action>(5.0, () => { right.transform.position = new Vector3(3f, 1.2f, -2f); Host.Enter(right.GetComponent<Collider>(), lever.GetComponent<Collider>()); Grip(1f); }));
            input.Add(new KeyValuePair<double, Action>(5.5, () => right.transform.position = new Vector3(3f, 0.9f, -2f)));
            // The grip is let go before the exit message is sent.
            input.Add(new KeyValuePair<double, Action>(6.0, () => { Grip(0f); Host.Exit(right.GetComponent<Collider>(), lever.GetComponent<Collider>()); }));
            input.Add(new KeyValuePair<double, Action>(6.5, () =>
            {
                left.transform.position = new Vector3(-3.5f, 1f, -2.5f);
                right.transform.position = new Vector3(-2.5f, 1f, -2.5f);
                Host.Enter(left.GetComponent<Collider>(), leftGrip.GetComponent<Collider>());
                Host.Enter(right.GetComponent<Collider>(), rightGrip.GetComponent<Collider>());
                // The right hand enters both its grip and the crate, so the crate's script also
                // gets a trigger enter.
                Host.Enter(right.GetComponent<Collider>(), crate.GetComponent<Collider>());
                Grip(1f);
            }));
            // Both hands move +1 along x and +0.5 in y, keeping them 1 apart.
            input.Add(new KeyValuePair<double, Action>(7.0, () => { left.transform.position = new Vector3(-2.5f, 1.5f, -2.5f); right.transform.position = new Vector3(-1.5f, 1.5f, -2.5f); }));
            input.Add(new KeyValuePair<double, Action>(7.5, () =>
            {
                Grip(0f);
                Host.Exit(left.GetComponent<Collider>(), leftGrip.GetComponent<Collider>());
                Host.Exit(right.GetComponent<Collider>(), rightGrip.GetComponent<Collider>());
                Host.Exit(right.GetComponent<Collider>(), crate.GetComponent<Collider>());
            }));
            input.Add(new KeyValuePair<double, Action>(8.0, () =>
            {
                // Back at the start, the right hand lets go of the ball's grip range and points at it.
                right.transform.position = new Vector3(0f, 1f, 0f);
                // The identity rotation turns forward to (0, 0, 1), so the ball at (0, 1, 6) lies
                // 6 units ahead on the line.
                right.transform.rotation = new Quaternion(0f, 0f, 0f, 1f);
                // Host.Exit sends OnTriggerExit to both sides even though no enter with the ball
                // was sent before.
                Host.Exit(right.GetComponent<Collider>(), ball.GetComponent<Collider>());
            }));
            // Grip(0f) at 7.5 s left every axis at 0, so only this trigger reads 1.
            input.Add(new KeyValuePair<double, Action>(9.5, () => Host.SetAxis(OVRInput.Axis1D.SecondaryIndexTrigger, 1f)));
            // Grip(0f) also sets the trigger from 9.5 s back to 0.
            input.Add(new KeyValuePair<double, Action>(11.0, () => { Host.Enter(right.GetComponent<Collider>(), ball.GetComponent<Collider>()); Grip(0f); }));

            // What is printed when it changes.
            List<KeyValuePair<string, Func<string>>> results = new List<KeyValuePair<string, Func<string>>>();
            // Host sets ActiveScene at the end of the frame in which a load finishes.
            results.Add(new KeyValuePair<string, Func<string>>("scene", () => "active scene " + Host.ActiveScene));
            results.Add(new KeyValuePair<string, Func<string>>("distance grab", () =>
                (grabable.ReachedTarget == true ? "grabbed, grab attempts " + Host.GrabAttempts(grab) : grabable.ActivatePull == true ? "pulled toward the hand" : grabable.AllowPull == true && grabable.ActivateShake == true ? "shaking" : "resting")
                + (ball.GetComponent<Rigidbody>() == null ? ", no rigidbody" : ", rigidbody of mass " + ball.GetComponent<Rigidbody>().mass)));
            results.Add(new KeyValuePair<string, Func<string>>("pullable", () => "lever at " + Format(lever.transform.position)));
            results.Add(new KeyValuePair<string, Func<string>>("two-handed grip", () => "crate at " + Format(crate.transform.position)));
            results.Add(new KeyValuePair<string, Func<string>>("unscrew", () => door.GetComponents<HingeJoint>().Length + " hinge joint(s) on the door"));
            // Index 1 of Host.Vibration is the amplitude, which is 0 for a controller that was
            // never set.
            results.Add(new KeyValuePair<string, Func<string>>("drum", () => "snare played " + Host.Played(snare).Count + " time(s), vibration right " + Host.Vibration(OVRInput.Controller.RTouch)[1] + ", left " + Host.Vibration(OVRInput.Controller.LTouch)[1]));
            results.Add(new KeyValuePair<string, Func<string>>("drum buttons", () => "kick played " + Host.Played(drumKit.Kick1).Count + " time(s), hi-hat " + Host.Played(drumKit.HiHat1).Count));
            results.Add(new KeyValuePair<string, Func<string>>("loading screen", () => billboard.GetComponent<MeshRenderer>().material == loader.MessageText ? "billboard shows the message" : "billboard blank"));
            results.Add(new KeyValuePair<string, Func<string>>("sound test", () => "sound 1 at " + string.Join(" ", Host.PlayedAt(soundTest.testSound1).Select(Format)) + ", sound 2 at " + string.Join(" ", Host.PlayedAt(soundTest.testSound2).Select(Format))));
            // Priming with the starting values means only changes are printed; the initial state
            // never is.
            string[] shown = new string[results.Count];
            for (int i = 0; i < results.Count; i++)
            {
                shown[i] = results[i].Value();
            }

            int next = 0;
            // The condition is checked before each frame, so the loop ends just after the frame
            // that finished loading christmas_drums.
            for (int frame = 1; Host.ActiveScene != "christmas_drums"; frame++)
            {
                // Several due entries can run before one frame. Input always comes before
                // Host.Frames, so that frame's scripts see it.
                while (next < input.Count && input[next].Key <= watch.Elapsed.TotalSeconds)
                {
                    input[next].Value();
                    next++;
                }
                // Time.time in Host advances a fixed 1/72 s per frame, while the schedule uses
                // wall time. The two agree only while the loop keeps pace.
                Host.Frames(1);
                for (int i = 0; i < results.Count; i++)
                {
                    string result = results[i].Value();
                    if (result != shown[i])
                    {
                        shown[i] = result;
                        Print(results[i].Key, result);
                    }
                }
                // Frame n should end at n × 1000 / 72 ms. At frame 72 that is 1000 ms, so after
                // 990 ms the loop sleeps 10. When behind, wait is 0 or less and frames run back to
                // back until they catch up.
                int wait = (int)(frame * 1000.0 / 72.0 - watch.Elapsed.TotalMilliseconds);
                if (wait > 0)
                {
                    Thread.Sleep(wait);
                }
            }
        }
    }
}
