/*
 * Replays the attached AudioSource's clip in a loop of two phases: a playing phase of `duration`
 * seconds, then a silent wait of `interval` seconds. Set starts a new playing phase with the timer
 * at zero, and Update flips phases when the timer passes the current limit.
 */
using UnityEngine;

public class IntervalPlaySound : MonoBehaviour
{
    private AudioSource ads;
    /// <summary>
    /// Looks up the AudioSource on first use and caches it; while none is found, Update does
    /// nothing.
    /// </summary>
    AudioSource ADS
    {
        get
        {
            if (ads == null)
            {
                ads = transform.GetComponent<AudioSource>();
            }
            return ads;
        }
    }

    [SerializeField]
    private float duration;

    [SerializeField]
    private float interval;

    [SerializeField]
    private float timer;

    [SerializeField]
    private bool isPlaying;

    public void Set(float duration, float interval)
    {
        this.duration = duration;
        this.interval = interval;
        isPlaying = true;
        timer = 0;
    }

    /// <summary>
    /// The phase flag does not stop or start audio by itself; only the end of the wait calls Play.
    /// With Set(2, 3), the first phase ends after 2 s, and Play runs once the wait passes 3 s.
    /// </summary>
    private void Update()
    {
        if (ADS != null)
        {
            timer += Time.deltaTime;
            if (isPlaying)
            {
                if (timer > duration)
                {
                    isPlaying = false;
                    timer = 0;

                }
            }
            else
            {
                if (timer > interval)
                {
                    // With no clip assigned, the timer keeps growing, so the clip plays on the
                    // first frame after one is set.
                    if (ads.clip != null)
                    {
                        ads.Play();
                        isPlaying = true;
                        timer = 0;
                    }


                }
            }
        }
    }
}
