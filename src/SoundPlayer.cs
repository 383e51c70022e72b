/*
 * Wraps one AudioSource and adds timed linear fades. Play and Stop arm a countdown in m_NowTime,
 * and Update, which its owner must call each frame, scales the volume from that countdown.
 * m_Volume holds the level a fade returns to and is copied into m_FadeStartVol when a fade starts.
 * A fade-in ends at that level; a fade-out stops and clears the clip, then restores m_Volume so
 * the next play is audible.
 */
using UnityEngine;

public class SoundPlayer
{
    public AudioSource m_Source { get; set; }
    public float m_Volume { get; set; }

    private float m_FadeTime;
    private float m_FadeStartVol;
    private float m_NowTime;
    private bool m_isFadein;

    public void Initialize(AudioSource source)
    {
        m_Source = source;
        m_Volume = 1.0f;
    }

    public void Update()
    {
        if (m_NowTime > 0.0f)
        {
            m_NowTime -= Time.deltaTime;
            if (m_isFadein)
            {
                if (m_NowTime < 0.0f)
                {
                    // The countdown is clamped to zero so the formula below gives exactly
                    // m_FadeStartVol on the last step.
                    m_NowTime = 0.0f;
                    m_Volume = m_FadeStartVol;
                }

                // Example: start level 0.8 on a 2 s fade with 0.5 s left gives 0.8 - 0.8 * 0.25 =
                // 0.6.
                float vol = m_FadeStartVol - ((m_FadeStartVol) * (m_NowTime / m_FadeTime));
                SetVolume(vol);
            }
            else
            {
                if (m_NowTime < 0.0f)
                {
                    m_NowTime = 0.0f;
                    m_Volume = m_FadeStartVol;
                    Stop();
                }
                else
                {
                    // Example: the same figures on a fade-out give 0.8 * 0.25 = 0.2.
                    float vol = (m_FadeStartVol) * (m_NowTime / m_FadeTime);
                    SetVolume(vol);
                }
            }

        }
    }

    public void Play(AudioClip clip, bool bLoop, float fadeinTime = 0.0f)
    {
        m_Source.Stop();
        m_Source.clip   = clip;
        m_Source.loop   = bLoop;
        
        if ( fadeinTime > 0.0f )
        {
            m_FadeTime = fadeinTime;
            m_NowTime = m_FadeTime;
            m_FadeStartVol  = m_Volume;
            SetVolume(0.0f);    
            m_isFadein = true;
        }
        else
        {
            // A fade still running belongs to the clip before; it ends here.
            m_NowTime = 0.0f;
            m_Source.volume = m_Volume;
        }
        
        m_Source.Play();
    }

    public void Stop(float fadeoutTime = 0.0f)
    {
        if (fadeoutTime > 0.0f)
        {
            m_FadeTime      = fadeoutTime;
            m_NowTime       = m_FadeTime;
            m_FadeStartVol  = m_Volume;
            m_isFadein      = false;
        }
        else
        {
            m_Source.Stop();
            // Clearing the clip lets SoundManager's same-clip check treat the channel as free
            // again.
            m_Source.clip = null;
        }
    }

    public void SetVolume(float volume)
    {
        m_Source.volume = volume;
        m_Volume = volume;
    }

    public bool IsPlay()
    {
        return m_Source.isPlaying;
    }

    public void Pause()
    {
        m_Source.Pause();
    }

    public void Resume()
    {
        m_Source.UnPause();
    }
}
