/*
 * Plain data model for one training action step, holding nested steps of the same type.
 */
using System.Collections.Generic;

namespace Assets.DorvitorTrainingFramework.Models
{
    public class TrainXRActionStep
    {
        public string ActionType = string.Empty;
        public string TargetObjectName = string.Empty;
        public int TimerLength = -1;
        public string AudioClipOnStart = string.Empty;
        public string AudioClipOnEnd = string.Empty;
        public List<TrainXRActionStep> ConcurrentSteps;

        public TrainXRActionStep()
        {
            // Starts as an empty list so steps can be added right after construction.
            this.ConcurrentSteps = new List<TrainXRActionStep>();
        }
    }  
}
