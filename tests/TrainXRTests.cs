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
            Dorvitor_ActionStep parallel = new Dorvitor_ActionStep("Parallel", true, () => Done);
            parallel.ActionStepEvent += (sender, e) => Completed.Add(e.EventName + " " + e.State);
            ActionSteps.Add(new Dorvitor_ActionStep("Sequential", false, () => Ready));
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
            Assert.Equal(72f, OVRManager.display.displayFrequency);
            Assert.Equal(2f, XRSettings.eyeTextureResolutionScale);
            // The sequential step blocks the parallel one behind it.
            Assert.Empty(course.Completed);
            course.Ready = true;
            Host.Frames(3);
            Assert.Equal(new string[] { "Parallel Complete" }, course.Completed);
        }

        [Fact]
        public void SwitchToSceneLoadsIt()
        {
            Host.NewScene();
            Course course = new GameObject("Course").AddComponent<Course>();
            Host.Frames(1);
            course.SwitchToScene("Lesson2");
            Host.Frames(2);
            Assert.Equal("Lesson2", Host.ActiveScene);
        }

        [Fact]
        public void ClockCountsDownThenCompletes()
        {
            Host.NewScene();
            GameObject obj = new GameObject("Clock");
            Dorvitor_Clock clock = obj.AddComponent<Dorvitor_Clock>();
            clock.TextMeshToUpdate = obj.AddComponent<TextMesh>();
            clock.NotifyOnTextUpdate = true;
            clock.CountDownMinute = 0;
            clock.CountDownSecond = 5;
            List<string> events = new List<string>();
            clock.ClockEvent += (sender, e) => events.Add(e.State + " " + clock.TextMeshToUpdate.text);
            clock.StartTimer();
            // One tick short of the minute's end, so the second tick completes the count.
            clock.secondCounter = 59;
            Scene.RunFor(3.2);
            Assert.Equal(new string[] { "ClockTextUpdated 00:04", "Completed 00:04" }, events);
            Assert.False(clock.TimerRunning);
        }

        [Fact]
        public void GlobalsComeBackFromJson()
        {
            Dorvitor_Globals.Timers.Clear();
            Dorvitor_Globals.Flags["Door.Open"] = true;
            Dorvitor_Globals.Numerics["Score"] = 2.5f;
            Dorvitor_Globals.Strings["Trainee"] = "Ada";
            Dorvitor_Globals.CreateTimer("Hint", 1500);
            System.DateTime due = Dorvitor_Globals.Timers["Hint"];
            string json = new Dorvitor_Globals().SerializeToJson();
            Dorvitor_Globals.Flags.Clear();
            Dorvitor_Globals.Numerics.Clear();
            Dorvitor_Globals.Strings.Clear();
            Dorvitor_Globals.Timers.Clear();
            new Dorvitor_Globals().DeserializeFromJson(json);
            Assert.True(Dorvitor_Globals.Flags["Door.Open"]);
            Assert.Equal(2.5f, Dorvitor_Globals.Numerics["Score"]);
            Assert.Equal("Ada", Dorvitor_Globals.Strings["Trainee"]);
            Assert.Equal(due, Dorvitor_Globals.Timers["Hint"]);
        }

        [Fact]
        public void TimerNameInUseThrows()
        {
            Dorvitor_Globals.Timers.Clear();
            Dorvitor_Globals.CreateTimer("Hint", 1500);
            Assert.Throws<System.ArgumentException>(() => Dorvitor_Globals.CreateTimer("Hint", 10));
        }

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
            question.CorrectAnswer = 2;
            List<bool> answers = new List<bool>();
            question.QuestionAnsweredEvent += (sender, e) => answers.Add(e.AnswerCorrect);
            Transform box1 = new GameObject("Answer1Box (1)").transform;
            Transform box2 = new GameObject("Answer2Box (1)").transform;
            Host.Frames(1);
            Assert.Equal("Four", question.Answer2Text.GetComponent<TextMesh>().text);

            Host.PointerEnter(pointer, box2);
            Color highlighted = question.Answer2Text.GetComponent<MeshRenderer>().material.color;
            Assert.Equal(new Color(0, 255, 0), highlighted);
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
