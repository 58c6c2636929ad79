/*
 * Tests the training framework. A Course subclass of Dorvitor_Main adds one sequential and one
 * parallel step, and the tests check step order, display settings and scene switching. Others
 * cover countdown clocks, the round trip of the static globals through JSON, timer restart, and a
 * multiple-choice board answered with a VRTK pointer and a trigger release. The globals are static
 * collections shared across tests, so the tests using them first clear what they depend on.
 */
using System.Collections.Generic;
using Assets.Dorvitor.TrainXR;
using Dorvitor.TrainXR;
using UnityEngine;
using UnityEngine.XR;
using VRTK;
using Xunit;

namespace Tests
{
    // A course as its author writes one: steps are added after base.Start().
    public class Course : Dorvitor_Main
    {
        public bool Ready = false;
        public bool Done = false;
        public List<string> Completed = new List<string>();

        public override void Start()
        {
            base.Start();
            // Only the flag differs between the steps: the test shows the false one holding back
            // the true one behind it until its own condition holds.
            Dorvitor_ActionStep sequential = new Dorvitor_ActionStep("Sequential", false, () => Ready);
            Dorvitor_ActionStep parallel = new Dorvitor_ActionStep("Parallel", true, () => Done);
            sequential.ActionStepEvent += (sender, e) => Completed.Add(e.EventName + " " + e.State);
            parallel.ActionStepEvent += (sender, e) => Completed.Add(e.EventName + " " + e.State);
            ActionSteps.Add(sequential);
            ActionSteps.Add(parallel);
        }
    }

    public class TrainXRTests
    {
        [Fact]
        public void CourseRunsItsStepsInOrder()
        {
            Host.NewScene();
            Course course = new GameObject("Course").AddComponent<Course>();
            course.Done = true;
            Host.Frames(3);
            // After three frames, the base Start is expected to have set the display to 72 and the
            // eye texture scale to 2.
            Assert.Equal(72f, OVRManager.display.displayFrequency);
            Assert.Equal(2f, XRSettings.eyeTextureResolutionScale);
            // The sequential step blocks the parallel one behind it.
            Assert.Empty(course.Completed);
            course.Ready = true;
            Host.Frames(3);
            // Three frames after Ready turns true, both steps complete with the sequential one
            // first, although Done was true all along.
            Assert.Equal(new string[] { "Sequential Complete", "Parallel Complete" }, course.Completed);
        }

        [Fact]
        public void SwitchToSceneLoadsIt()
        {
            Host.NewScene();
            Course course = new GameObject("Course").AddComponent<Course>();
            Host.Frames(1);
            course.SwitchToScene("Lesson2");
            // The scene is only checked two frames after the call, so the load may finish on a
            // later frame.
            Host.Frames(2);
            Assert.Equal("Lesson2", Host.ActiveScene);
        }

        [Fact]
        public void ClockCountsDownThenCompletes()
        {
            Host.NewScene();
            // A two-second clock whose events are recorded, and a one-minute clock that only has
            // its text checked.
            Dorvitor_Clock clock = Clock(0, 2);
            Dorvitor_Clock minute = Clock(1, 0);
            List<string> events = new List<string>();
            // The handler reads the text at the moment of each event, so each entry shows the text
            // that event left.
            clock.ClockEvent += (sender, e) => events.Add(e.State + " " + clock.TextMeshToUpdate.text);
            clock.StartTimer();
            minute.StartTimer();
            // Four wall-clock seconds give the two-second clock time to tick twice and complete.
            Scene.RunFor(4.0);
            Assert.Equal(new string[] { "ClockTextUpdated 00:01", "ClockTextUpdated 00:00", "Completed 00:00" }, events);
            Assert.False(clock.TimerRunning);
            // A full minute goes on from 00:59 down.
            Assert.Equal("00:57", minute.TextMeshToUpdate.text);
        }

        static Dorvitor_Clock Clock(int minutes, int seconds)
        {
            GameObject obj = new GameObject("Clock");
            Dorvitor_Clock clock = obj.AddComponent<Dorvitor_Clock>();
            clock.TextMeshToUpdate = obj.AddComponent<TextMesh>();
            clock.NotifyOnTextUpdate = true;
            clock.CountDownMinute = minutes;
            clock.CountDownSecond = seconds;
            return clock;
        }

        [Fact]
        public void GlobalsComeBackFromJson()
        {
            // Only Timers is cleared first; the other keys are set directly, so leftovers from
            // other tests cannot change the asserts.
            Dorvitor_Globals.Timers.Clear();
            Dorvitor_Globals.Flags["Door.Open"] = true;
            Dorvitor_Globals.Numerics["Score"] = 2.5f;
            Dorvitor_Globals.Strings["Trainee"] = "Ada";
            // The due time is kept so the round trip can be checked to the exact DateTime.
            Dorvitor_Globals.CreateTimer("Hint", 1500);
            System.DateTime due = Dorvitor_Globals.Timers["Hint"];
            string json = new Dorvitor_Globals().SerializeToJson();
            Dorvitor_Globals.Flags.Clear();
            Dorvitor_Globals.Numerics.Clear();
            Dorvitor_Globals.Strings.Clear();
            Dorvitor_Globals.Timers.Clear();
            // Deserializing on a new instance refills the static collections, which shows the JSON
            // holds all four of them.
            new Dorvitor_Globals().DeserializeFromJson(json);
            Assert.True(Dorvitor_Globals.Flags["Door.Open"]);
            Assert.Equal(2.5f, Dorvitor_Globals.Numerics["Score"]);
            Assert.Equal("Ada", Dorvitor_Globals.Strings["Trainee"]);
            Assert.Equal(due, Dorvitor_Globals.Timers["Hint"]);
        }

        [Fact]
        public void TimerNameInUseRestartsTheTimer()
        {
            Dorvitor_Globals.Timers.Clear();
            Dorvitor_Globals.CreateTimer("Hint", 1500);
            Dorvitor_Globals.CreateTimer("Hint", 10);
            // This holds only if the second call replaced the first due time with one less than a
            // second ahead.
            Assert.True(Dorvitor_Globals.Timers["Hint"] < System.DateTime.Now.AddSeconds(1));
        }

        /// <summary>
        /// The labels need a TextMesh for the text the script writes and a MeshRenderer for the
        /// color it sets.
        /// </summary>
        static GameObject Text(string name)
        {
            GameObject obj = new GameObject(name);
            obj.AddComponent<TextMesh>();
            obj.AddComponent<MeshRenderer>();
            return obj;
        }

        [Fact]
        public void PointedAnswerIsSubmittedOnTriggerRelease()
        {
            Host.NewScene();
            GameObject board = new GameObject("Board");
            Dorvitor_HandleQuestionPointerInteraction question = board.AddComponent<Dorvitor_HandleQuestionPointerInteraction>();
            VRTK_DestinationMarker pointer = board.AddComponent<VRTK_DestinationMarker>();
            VRTK_ControllerEvents controller = board.AddComponent<VRTK_ControllerEvents>();
            question.PointerHit = pointer;
            question.ControllerEvents = controller;
            question.QuestionText = Text("QuestionText");
            question.Answer1Text = Text("Answer1Text");
            question.Answer2Text = Text("Answer2Text");
            question.Answer3Text = Text("Answer3Text");
            question.Answer2 = "Four";
            // Answer 2 is correct, so submitting it should report true and submitting answer 1
            // should report false.
            question.CorrectAnswer = 2;
            List<bool> answers = new List<bool>();
            question.QuestionAnsweredEvent += (sender, e) => answers.Add(e.AnswerCorrect);
            // These boxes are linked to the question only by their names, which the pointed
            // transform carries.
            Transform box1 = new GameObject("Answer1Box (1)").transform;
            Transform box2 = new GameObject("Answer2Box (1)").transform;
            Host.Frames(1);
            Assert.Equal("Four", question.Answer2Text.GetComponent<TextMesh>().text);

            Host.PointerEnter(pointer, box2);
            Color highlighted = question.Answer2Text.GetComponent<MeshRenderer>().material.color;
            // Hovering colors the answer (0, 255, 0) and leaving colors it (255, 255, 255), both
            // outside Unity's usual 0 to 1 color range.
            Assert.Equal(new Color(0, 255, 0), highlighted);
            // The release comes while box 2 is still hovered, which is what makes it a submission.
            Host.ReleaseTrigger(controller);
            Host.PointerExit(pointer, box2);
            Assert.Equal(new Color(255, 255, 255), question.Answer2Text.GetComponent<MeshRenderer>().material.color);
            Host.PointerEnter(pointer, box1);
            Host.ReleaseTrigger(controller);
            Host.PointerExit(pointer, box1);
            // With nothing hovered a release submits nothing.
            Host.ReleaseTrigger(controller);
            Assert.Equal(new bool[] { true, false }, answers);
        }
    }
}
