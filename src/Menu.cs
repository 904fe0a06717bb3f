/*
 * Runs the main menu. It hides one object on the first key press and draws the audio source's
 * current spectrum as a line every frame. It also exposes Play, Mute and Quit as public methods.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
    public GameObject toHide;
    public LineRenderer lr;

	void Start () 
    {
        toHide.SetActive(true);
	}
	
	void Update () 
    {
        if(Input.anyKeyDown)
        {
            toHide.SetActive(false);
        }

        float[] spectrum = new float[1024];

        GetComponent<AudioSource>().GetSpectrumData(spectrum, 0, FFTWindow.Rectangular);

        lr.numPositions = spectrum.Length;

        for(int i = 1; i < spectrum.Length -1; i++)
        {
            lr.SetPosition(i, new Vector2(i-1,spectrum[i] * 1000));
        }

        for(int i = spectrum.Length -1; i > 1; i--)
        {
            lr.SetPosition(i, new Vector2(i,spectrum[i] * 1000));
        }
	}

    public void Play()
    {
        Application.LoadLevel(1);
    }

    public void Mute()
    {
        // Any volume other than 1 counts as muted and goes back to 1; full volume goes to 0.
        if(AudioListener.volume != 1)
        {
            AudioListener.volume = 1;
        }
        else
        {
            AudioListener.volume = 0;
        }
    }

    public void Quit()
    {
        Application.Quit();
    }
}
