/*
 * Plays a MovieTexture on this object's renderer together with an audio source, and keeps its own
 * playback clock. Play, Pause, Resume and Stop drive the texture and the audio together and set
 * the running flag. Update advances currentTime by frame time only while running, and Stop resets
 * it to zero while Pause keeps it. Start takes the texture's duration as the total, or
 * forceTotalTime when that is set.
 */
using UnityEngine;

public class CrossPlatformMoviePlayer : MonoBehaviour
{   
	public string ps4MoviePath = string.Empty;
    bool _isRunning = false;
    public Shader ps4MovieShader = null;
    public MovieTexture unityMovieTexture = null;
    public AudioSource srcAudio = null;
    public float forceTotalTime = -1.0f; // -1 is disabled. 0.0f and greater will be used instead of unityMovieTexture.duration

    private float currentTime = 0.0f;
    private float totalTime = 0.0f;
	
    public float NormalisedTime
    {
        // Clock time over total time: with forceTotalTime 10 and 2.5 s of running this gives 0.25.
        // Neither value is clamped, so the result can pass 1, and a total of 0 gives infinity or
        // NaN.
        get { return currentTime / totalTime; }
    }

    public float CurrentTime
    {
        get { return currentTime; }
    }

    public float TotalTime
    {
        get { return totalTime; }
    }

    public bool IsRunning
    {
        get { return _isRunning; }
        private set { _isRunning = value; }
    }

    public void Play()
    {
        IsRunning = true;
        unityMovieTexture.Play();
        srcAudio.Play();
    }
    public void Pause()
    {
        IsRunning = false;
        
        unityMovieTexture.Pause();
        srcAudio.Pause();
    }
    public void Resume()
    {
        IsRunning = true;

        unityMovieTexture.Play();
        srcAudio.UnPause();
    }
    public void Stop()
    {
        IsRunning = false;
        currentTime = 0.0f;

        unityMovieTexture.Stop();
        srcAudio.Stop();
    }

    void Start()
    {
        gameObject.GetComponent<Renderer>().material.mainTexture = unityMovieTexture;
        if (unityMovieTexture)
            totalTime = unityMovieTexture.duration;
        else
            Debug.LogWarning("unityMovieTexture is null!");
        

        if (null == srcAudio)
        {
            srcAudio = gameObject.GetComponent<AudioSource>();
        }

        // Any value above -1, including 0, replaces the movie duration.
        if ( -1.0f < forceTotalTime)
            totalTime = forceTotalTime;

        currentTime = 0.0f;
        IsRunning = false;
	}

	void Update()
    {
        if (IsRunning)
            currentTime += Time.deltaTime;
	}
}
