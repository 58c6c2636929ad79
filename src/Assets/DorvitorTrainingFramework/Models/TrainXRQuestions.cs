/*
 * Plain data models for questions with three answer texts and two audio clips each, gathered into
 * a list alongside an index field.
 */
using System.Collections.Generic;


namespace Assets.DorvitorTrainingFramework.Models
{

    public class TrainXRQuestion
    {
        /// <summary>
        /// Defaults to "MultiChoice" unless set otherwise.
        /// </summary>
        public string QuestionType = "MultiChoice";
        public string Question;
        public string Answer1;
        public string Answer2;
        public string Answer3;
        public int CorrectAnswer;
        public string AudioClip1;
        public string AudioClip2;
        public int AudioClip1Length;
        public int AudioClip2Length;
        public string SelectItemTag = string.Empty;
    }


    public class TrainXRQuestions
    {
        public List<TrainXRQuestion> Questions;
        public int QuestionIndex = 1;

        public TrainXRQuestions()
        {
            // Starts as an empty list, so questions can be added right away.
            Questions = new List<TrainXRQuestion>();
        }
    }

   

}
