/*
 * Runs a three-answer question on world-space text. Start writes the inspector question and
 * answers to the TextMesh objects and subscribes to VRTK pointer enter, pointer exit and trigger
 * release. Hovering an answer box, matched by its exact GameObject name, highlights it and records
 * it as the selection; leaving clears both. Releasing the trigger while a box is hovered passes
 * the selection to SelectAnswer, which compares it with CorrectAnswer and raises
 * QuestionAnsweredEvent with the result, so listeners decide what happens next.
 */
using UnityEngine;
using VRTK;

namespace Dorvitor.TrainXR
{
    /// <summary>
    /// Carries only whether the selected answer matched CorrectAnswer.
    /// </summary>
    public class QuestionAnsweredEventArgs
    {
        public bool AnswerCorrect;

        public QuestionAnsweredEventArgs(bool answerCorrect)
        {
            AnswerCorrect = answerCorrect;
        }
    }
    public class Dorvitor_HandleQuestionPointerInteraction : MonoBehaviour
    {

        public delegate void QuestionAnswerEventHandler(object sender, QuestionAnsweredEventArgs e);

        //When question is answered via pointer tap, we let any listener know by this event
        public event QuestionAnswerEventHandler QuestionAnsweredEvent;

        public VRTK_DestinationMarker PointerHit;
        public VRTK_ControllerEvents ControllerEvents;
        private bool _answer1Hovered = false;
        private bool _answer2Hovered = false;
        private bool _answer3Hovered = false;
        public GameObject QuestionText;
        public GameObject Answer1Text;
        public GameObject Answer2Text;
        public GameObject Answer3Text;
        public string Question;
        public string Answer1;
        public string Answer2;
        public string Answer3;
        /// <summary>
        /// Answer number, 1 to 3, that counts as correct; set from the inspector or through
        /// SetQuestion.
        /// </summary>
        public int CorrectAnswer = -1;
        public int QuestionNumber = 1;
        /// <summary>
        /// Answer under the pointer, 1 to 3, or -1 once the pointer has left a box.
        /// </summary>
        int _selectedAnswer = -1;

        /// <summary>
        /// Raises the event once per call, with true only on an exact match to CorrectAnswer; with
        /// no listeners, nothing happens.
        /// </summary>
        public void SelectAnswer(int answerNumber)
        {
            if (answerNumber == CorrectAnswer)
            {

                if (QuestionAnsweredEvent!=null)
                {
                    QuestionAnsweredEvent(this, new QuestionAnsweredEventArgs(true));
                }
            }
            else
            {
                if (QuestionAnsweredEvent != null)
                {
                    QuestionAnsweredEvent(this, new QuestionAnsweredEventArgs(false));
                }

            }
        }
        public void Unhighlight()
        {
            // Resets all three answers to the plain colour, so each answer object needs a
            // MeshRenderer.
            Answer1Text.GetComponent<MeshRenderer>().material.color = new Color(255, 255, 255);
            Answer2Text.GetComponent<MeshRenderer>().material.color = new Color(255, 255, 255);
            Answer3Text.GetComponent<MeshRenderer>().material.color = new Color(255, 255, 255);
        }
        /// <summary>
        /// The chosen answer turns green and the other two go back to the plain colour; a number
        /// other than 1, 2 or 3 changes nothing.
        /// </summary>
        public void HighlightAnswer(int answerNumber)
        {
            if (answerNumber == 1)
            {
                Answer1Text.GetComponent<MeshRenderer>().material.color = new Color(0, 255, 0);
                Answer2Text.GetComponent<MeshRenderer>().material.color = new Color(255, 255, 255);
                Answer3Text.GetComponent<MeshRenderer>().material.color = new Color(255, 255, 255);
            }
            if (answerNumber == 2)
            {

                Answer1Text.GetComponent<MeshRenderer>().material.color = new Color(255, 255, 255);
                Answer2Text.GetComponent<MeshRenderer>().material.color = new Color(0, 255, 0);
                Answer3Text.GetComponent<MeshRenderer>().material.color = new Color(255, 255, 255);

            }
            if (answerNumber == 3)
            {
                Answer1Text.GetComponent<MeshRenderer>().material.color = new Color(255, 255, 255);
                Answer2Text.GetComponent<MeshRenderer>().material.color = new Color(255, 255, 255);
                Answer3Text.GetComponent<MeshRenderer>().material.color = new Color(0, 255, 0);
            }
        }

        /// <summary>
        /// Only CorrectAnswer and QuestionNumber are stored, while the Question and Answer fields
        /// keep their earlier values. Each of the four text objects needs a TextMesh.
        /// </summary>
        public void SetQuestion(string question, string answer1, string answer2, string answer3, int correctAnswer,int questionNumber)
        {
            QuestionText.GetComponent<TextMesh>().text = question;
            Answer1Text.GetComponent<TextMesh>().text = answer1;
            Answer2Text.GetComponent<TextMesh>().text = answer2;
            Answer3Text.GetComponent<TextMesh>().text = answer3;
            this.QuestionNumber = questionNumber;
            this.CorrectAnswer = correctAnswer;
        }
        void Start()
        {

            // The event subscriptions below are never removed, and the inspector
            // values are pushed to the meshes once at startup.
            SetQuestion(this.Question, this.Answer1, this.Answer2, this.Answer3, this.CorrectAnswer, this.QuestionNumber);
            PointerHit.DestinationMarkerEnter += PointerHit_DestinationMarkerEnter;
            PointerHit.DestinationMarkerExit += PointerHit_DestinationMarkerExit;
            ControllerEvents.TriggerReleased += ControllerEvents_TriggerReleased;

        }

        private void ControllerEvents_TriggerReleased(object sender, ControllerInteractionEventArgs e)
        {
            // A release with no box hovered raises nothing.
            if (_answer1Hovered == true || _answer2Hovered == true || _answer3Hovered == true)
            {
                SelectAnswer(_selectedAnswer);
            }
        }


        private void PointerHit_DestinationMarkerExit(object sender, DestinationMarkerEventArgs e)
        {

            // Leaving any one of the boxes clears the selection and all highlights, even if
            // another box still counts as hovered.
            if (e.target.gameObject.name == "Answer1Box (1)")
            {
                _selectedAnswer = -1;
                _answer1Hovered = false;
                Unhighlight();
            }
            if (e.target.gameObject.name == "Answer2Box (1)")
            {
                _selectedAnswer = -1;
                _answer2Hovered = false;
                Unhighlight();
            }
            if (e.target.gameObject.name == "Answer3Box (1)")
            {
                _selectedAnswer = -1;
                _answer3Hovered = false;
                Unhighlight();
            }
        }

        private void PointerHit_DestinationMarkerEnter(object sender, DestinationMarkerEventArgs e)
        {
            // Box names must match exactly; the checks are independent, so a target with any other
            // name changes nothing.
            if (e.target.gameObject.name == "Answer1Box (1)")
            {
                _answer1Hovered = true;
                _selectedAnswer = 1;
                HighlightAnswer(1);
            }
            if (e.target.gameObject.name == "Answer2Box (1)")
            {
                _answer2Hovered = true;
                _selectedAnswer = 2;
                HighlightAnswer(2);
            }
            if (e.target.gameObject.name == "Answer3Box (1)")
            {
                _answer3Hovered = true;
                _selectedAnswer = 3;
                HighlightAnswer(3);
            }
        }



    }
}
