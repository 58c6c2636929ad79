using UnityEngine;
using System.Collections;
using System;
using UnityEngine.SceneManagement;

public class LoaderScript : MonoBehaviour {

    public GameObject Billboard;
    public Material MessageText;

    private bool IsLoading;

    private DateTime loadTriggerDT;
    private DateTime transitionTriggerDT;

    /// <summary>
    /// Single mode replaces the current scene, so this loader goes away once the load finishes.
    /// </summary>
    IEnumerator LoadYourAsyncScene()
    {
        // The Application loads the Scene in the background as the current Scene runs.
        // This is particularly good for creating loading screens.

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("christmas_drums", LoadSceneMode.Single);

        // Wait until the asynchronous scene fully loads
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
         
    }

    // Use this for initialization
    void Start () {

        // Both times come from the wall clock at Start. The loading text appears after 2 s and the
        // load starts after 14 s. Time.timeScale does not affect either.
        loadTriggerDT = DateTime.Now.AddSeconds(2);  //Time to show the loading screen
        transitionTriggerDT = DateTime.Now.AddSeconds(14); //Time to start the pre-loading

    }
	
	// Update is called once per frame
	void Update () {

        //Make sure we are not already loading
        if (!IsLoading)
        {
            //Show the loading screen
            if (DateTime.Now > loadTriggerDT && Billboard.GetComponent<MeshRenderer>().material != MessageText)
            {
                Billboard.GetComponent<MeshRenderer>().material = MessageText;
            }

            //Begin to load the Scene, since we cannot pause assets based on condition yet, we will have to not actually change scenes
            if (DateTime.Now > transitionTriggerDT)
            {
                // Set before the coroutine starts, so later frames never start a second load or
                // touch the billboard again.
                IsLoading = true;
                StartCoroutine(LoadYourAsyncScene());
            }
        }
    }


}
