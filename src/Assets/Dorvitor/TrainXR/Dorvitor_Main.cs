using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

namespace Assets.Dorvitor.TrainXR
{
    /// <summary>
    /// Runs ActionSteps in order, one step started or checked per frame. A sequential step blocks
    /// until its Evaluate returns true. A parallel step is only started, and the sequence moves on
    /// without waiting for it.
    /// </summary>
    public class Dorvitor_Main : MonoBehaviour
    {   
        protected int CurrentStep = 0;
        private List<int> _runningSteps;
        protected List<Dorvitor_ActionStep> ActionSteps;

        public Dorvitor_Main()
        {

        }

        // Use this for initialization
        public virtual void Start()
        {
            //we are using 72 Hz for all our training courses and the timing will be off if we have vsync on
            OVRManager.display.displayFrequency = 72f;

            //Set the Up Scaling of the Eye Textures for HTC 
            UnityEngine.XR.XRSettings.eyeTextureResolutionScale = 2f; 
            // Update reads both lists, so an override of Start must call base.Start or Update will
            // throw.
            _runningSteps = new List<int>();
            ActionSteps = new List<Dorvitor_ActionStep>();
        }

        // Update is called once per frame
        public virtual void Update()
        {
            if (ActionSteps.Count > 0)
            {
                if (CurrentStep < ActionSteps.Count)
                {
                    // A parallel step is also evaluated in the loop below on the frame it is
                    // started.
                    if (ActionSteps[CurrentStep].RunParallel)
                    {
                        _runningSteps.Add(CurrentStep);
                        ActionSteps[CurrentStep].IsRunning = true;
                        CurrentStep++;
                    }
                    else
                    {
                        ActionSteps[CurrentStep].IsRunning = true;
                        if (ActionSteps[CurrentStep].Evaluate())
                        {
                            //if the sub class returned TRUE then everything is good and we can move to the next
                            CurrentStep++;
                        }
                    }
                }

                //need to run all parrallel steps
                foreach (var step in _runningSteps)
                {
                    // Entries are never removed from _runningSteps; a parallel step keeps being
                    // evaluated every frame until its IsRunning is cleared.
                    if (ActionSteps[step].IsRunning)
                    {
                        ActionSteps[step].Evaluate();
                    }
                }
            }
        }

        private IEnumerator LoadScene(string sceneName)
        {
            //Begin to load the Scene, since we cannot pause assets based on condition yet, we will have to not actually change scenes
            AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneName);

            // Wait until the scene is fully loaded before making the actual switch
            while (!asyncLoad.isDone)
            {
                // Checks once per frame; the switch happens when the load completes.
                yield return null;
            }
        }

        public void SwitchToScene(string sceneName)
        {
            //Triggers asset pre-load scene
            StartCoroutine(LoadScene(sceneName));
        }

    }


}
