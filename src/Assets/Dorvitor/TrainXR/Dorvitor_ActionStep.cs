using System;

namespace Assets.Dorvitor.TrainXR
{
    public enum DorvitorActionStepState
    {
        Complete
    }

    /// <summary>
    /// Carries the step name and new state to ActionStepEvent subscribers.
    /// </summary>
    public class DorvitorActionStepEventArgs : EventArgs
    {
        public string EventName;

        public DorvitorActionStepState State;
    }
        /// <summary>
        /// Wraps a predicate that is polled every frame. The step completes on the first true
        /// result while it is marked running.
        /// </summary>
        public class Dorvitor_ActionStep
    {
        //A helper class to provide extended state for a function
        //This will provide the ability to wait on an action step that may
        //take multiple frames to complete

        //Provides interactivity with a collection of actions that can
        //be sequenced in order provide your app with process

        public string Name { get; set; }
        public string Group { get; set; }
        public bool RunParallel { get; set; }
        public bool IsRunning { get; set; }
        public bool IsComplete { get; set; }
        public delegate bool EvaluateStep();
        EvaluateStep _func;

        public delegate void DorvitorActionStepEventHandler(object sender, DorvitorActionStepEventArgs e);
        public event DorvitorActionStepEventHandler ActionStepEvent;
        public bool Evaluate()
        {
            bool bRet = false;
           
            // The predicate is called on every Evaluate, even after completion. A null func throws
            // here.
            bRet = _func();
            // Requiring IsRunning means the complete event fires at most once per run, and never
            // if the caller did not set IsRunning.
            if (bRet == true && IsRunning == true)
            {
                IsRunning = false;
                IsComplete = true;

                if (ActionStepEvent != null)
                {
                    DorvitorActionStepEventArgs argsToSend = new DorvitorActionStepEventArgs();
                    argsToSend.State = DorvitorActionStepState.Complete;
                    argsToSend.EventName = this.Name;
                    ActionStepEvent.Invoke(this, argsToSend);

                }
            }
            return bRet;
        }


        public Dorvitor_ActionStep(string name, bool runParallel, EvaluateStep func)
        {
            _func = func;
            this.Name = name;
            this.RunParallel = runParallel;
            this.IsRunning = false;
            this.IsComplete = false;
        }


    }
}
