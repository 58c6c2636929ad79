using UnityEngine;
using UnityEngine.SceneManagement;

public class Main : MonoBehaviour {

    //Can use these to trigger system events
    public GameObject Environment;

    //Audio Clips for drum kit
    public AudioSource Kick1;
    public AudioSource HiHat1;

    public Main()
    {

    }

    //start and update -- required by unity
    public void Start () {

    }
	
	// Update is called once per frame
	public void Update () {

        //Kick / trigger as needed
        if (OVRInput.GetUp(OVRInput.Button.One))
        {
            //Play the Kick Sound
            PlayAudioClip(Kick1);
        }

        // Checked separately from Button.One, so both sounds can fire in one frame. GetUp fires on
        // release, not on press.
        if (OVRInput.GetUp(OVRInput.Button.Two))
        {
            //Play the Hat
            PlayAudioClip(HiHat1);
        }
    }

    /// <summary>
    /// Volume is reset to full before each play. PlayOneShot layers the clip over any sound already
    /// playing.
    /// </summary>
    private void PlayAudioClip(AudioSource audioSource)
    {
        AudioClip _recording = audioSource.clip;
        audioSource.volume = 1f;

        //Force playback and start from the top so multipe plays do not conflict
        audioSource.PlayOneShot(_recording);
    }

}
