/*
 * Persistent sound service built on SoundPlayer. Awake keeps only the SoundManager that Instance
 * resolves to, adds an AudioListener if none is enabled, creates two BGM AudioSources and indexes
 * the inspector clip lists by name. Sound effects play through a pool of AudioSources that grows
 * on demand up to MAX_SE and reuses idle ones. BGM and SE volumes are stored so later plays pick
 * them up, and Start loads them from CommonData. Update must run every frame to advance each
 * player's fades.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    public List<AudioClip>  m_BGMList;
    public List<AudioClip>  m_SEList;

    /// <summary>
    /// When all MAX_SE pooled sources are busy, PlaySE logs and returns null without playing.
    /// </summary>
    public int              MAX_SE = 10;

    private SoundPlayer         m_BgmPlayer     = new SoundPlayer();
    /// <summary>
    /// Second BGM channel, driven only by PlayBGM2 and StopBGM2, so two tracks can sound at once;
    /// both channels share m_BgmVolume.
    /// </summary>
    private SoundPlayer         m_BgmPlayer2    = new SoundPlayer();
    private List<SoundPlayer>   m_SePlayerList  = new List<SoundPlayer>();

    private float       m_BgmVolume;
    private float       m_SEVolume;
    public float        m_DefaultVolume;

    /// <summary>
    /// Keyed by AudioClip.name; if two clips share a name, the first one added is kept.
    /// </summary>
    private Dictionary<string, AudioClip>   m_BgmDict;
    private Dictionary<string, AudioClip>   m_SeDict;

    public enum eTYPE
    {
        GET_ITEM,
    }

    public void Awake()
    {
        // Once Instance is cached, a copy arriving with a later scene finds it pointing at the
        // persistent manager and removes its own whole GameObject.
        if (this != SingletonMonoBehaviour<SoundManager>.Instance)
        {
            Destroy(this.gameObject);
            Destroy(this);
            return;
        }
        
        // シーン間でオブジェクトを破棄しない
        DontDestroyOnLoad(this.gameObject);

        // リスナー
        if (FindObjectsOfType(typeof(AudioListener)).All(o => { return !(o as AudioListener).enabled; }))
        {
            this.gameObject.AddComponent<AudioListener>();
        }

        m_BgmPlayer.Initialize(this.gameObject.AddComponent<AudioSource>());
        m_BgmPlayer2.Initialize(this.gameObject.AddComponent<AudioSource>());

        m_BgmDict = new Dictionary<string, AudioClip>();
        m_SeDict  = new Dictionary<string, AudioClip>();

        //押して登録する作業
        Action<Dictionary<string, AudioClip>, AudioClip> addClipDict = (dict, c) =>
        {
            if (!dict.ContainsKey(c.name))
            {
                dict.Add(c.name, c);
            }
        };

        if (m_BGMList.Count > 0)
        {
            m_BGMList.ForEach(bgm => { addClipDict(m_BgmDict, bgm); });
        }

        if (m_SEList.Count > 0)
        {
            m_SEList.ForEach(se => { addClipDict(m_SeDict, se); });
        }

        m_SEVolume = 1.0f;
        m_BgmVolume = 1.0f;
        // AudioListener.volume is global, so m_DefaultVolume scales every AudioSource in the game,
        // not only this manager's.
        SetMasterVolume( m_DefaultVolume );
    }

    void Start()
    {
        GameObject _commonObj = GameObject.FindGameObjectWithTag( "Common" );

        if ( _commonObj )
        {
            CommonData _commondata = _commonObj.GetComponent<CommonData>();
            if ( _commondata )
            {
                // Saved volumes replace the 1.0 defaults set in Awake; without a "Common" object
                // those defaults remain.
                SetSEVolume( _commondata.m_SEVol );
                SetBGMVolume( _commondata.m_BGMVol );
            }
        }
    }

    void Update()
    {
        m_BgmPlayer.Update();
        m_BgmPlayer2.Update();

        // SoundPlayer is a plain class, not a component, so its fades advance only through these
        // calls.
        foreach (SoundPlayer player in m_SePlayerList)
        {
            player.Update();
        }
    }

    // SE=================================================================================
    /// <summary>
    /// SE再生
    /// </summary>
    public SoundPlayer PlaySE(AudioClip audio, float fadeinTime = 0.0f)
    {
        if (audio)
        {
            return PlaySE(audio, false, fadeinTime);
        }
        return null;
    }
    public SoundPlayer PlaySE(string seName, float fadeinTime = 0.0f)
    {
        return PlaySE(seName, false, fadeinTime);
    }

    public SoundPlayer PlaySE(AudioClip audio, bool bLoop, float fadeinTime = 0.0f)
    {
        // A clip passed in directly is registered under its name so it can later be played or
        // stopped by string; if a different clip already holds that name, the registered one is
        // what plays.
        if (!m_SeDict.ContainsKey(audio.name))
        {
            Action<Dictionary<string, AudioClip>, AudioClip> addClipDict2 = (dict, c) =>
            {
                if (!dict.ContainsKey(c.name))
                {
                    dict.Add(c.name, c);
                }
            };
            addClipDict2(m_SeDict, audio);
        }
        return PlaySE(audio.name, bLoop, fadeinTime);
    }

    /// <summary>
    /// SE再生
    /// </summary>
    public SoundPlayer PlaySE(string seName, bool bLoop, float fadeinTime = 0.0f)
    {
        if (!m_SeDict.ContainsKey(seName))
        {
            throw new ArgumentException(seName + " not found", "seName");
        }

        // The first idle player is reused, and a new AudioSource is added only when all are busy,
        // so the pool never exceeds MAX_SE and never shrinks.
        SoundPlayer player = m_SePlayerList.FirstOrDefault(s => !s.IsPlay());
        if (player == null)
        {
            if (m_SePlayerList.Count >= MAX_SE)
            {
                Debug.Log("SE AudioSource is full");
                return null;
            }

            AudioSource source = this.gameObject.AddComponent<AudioSource>();
            player = new SoundPlayer();
            player.Initialize(source);
            m_SePlayerList.Add(player);
        }

        // The volume is reapplied on every play because a reused player may still hold a faded
        // level, and a fade-in ramps up to this value.
        player.SetVolume(m_SEVolume);
        player.Play(m_SeDict[seName], bLoop, fadeinTime);
        return player;
    }

    public SoundPlayer PlaySE(eTYPE eType, float fadeinTime = 0.0f)
    {
        SoundPlayer player = null;

        // なんのSEを使うか
        string _name = m_SEList[(int)eType].name;

        if (_name != string.Empty)
        {
            player = PlaySE(_name, false, fadeinTime);
        }

        return player;
    }

    /// <summary>
    /// SE停止
    /// </summary>
    public void StopSE()
    {
       m_SePlayerList.ForEach(s => s.Stop());
    }

    public void StopSE(string seName)
    {
        // Players are matched by the clip currently assigned, so an unknown name matches nothing
        // and stops nothing.
        List<SoundPlayer> players = m_SePlayerList.FindAll(s => (m_SeDict.ContainsKey(seName) && s.m_Source.clip == m_SeDict[seName]));

        players.ForEach(s => s.Stop());
    }

    /// <summary>
    /// SE再生中?
    /// </summary>
    public bool IsPlaySE()
    {
        // True when any pooled player is playing.
        SoundPlayer player = m_SePlayerList.Find(s => (s.IsPlay()));

        return (player != null);
    }

    // BGM=================================================================================
    /// <summary>
    /// BGM再生
    /// </summary>
    public void PlayBGM(AudioClip audio, float fadeinTime = 0.0f, bool isLoop = true)
    {
        if (!m_BgmDict.ContainsKey(audio.name))
        {
            Action<Dictionary<string, AudioClip>, AudioClip> addClipDict2 = (dict, c) =>
            {
                if (!dict.ContainsKey(c.name))
                {
                    dict.Add(c.name, c);
                }
            };
            addClipDict2(m_BgmDict, audio);
        }

        PlayBGM(audio.name, fadeinTime, isLoop);
    }

    public void PlayBGM2(AudioClip audio, float fadeinTime = 0.0f, bool isLoop = true)
    {
        if (!m_BgmDict.ContainsKey(audio.name))
        {
            Action<Dictionary<string, AudioClip>, AudioClip> addClipDict2 = (dict, c) =>
            {
                if (!dict.ContainsKey(c.name))
                {
                    dict.Add(c.name, c);
                }
            };
            addClipDict2(m_BgmDict, audio);
        }

        PlayBGM2(audio.name, fadeinTime, isLoop);
    }

    public void PlayBGM(string bgmName, float fadeinTime = 0.0f, bool isLoop = true)
    {
        if (!m_BgmDict.ContainsKey(bgmName))
        {
            throw new ArgumentException(bgmName + " not found", "bgmName");
        }

        // During a fade-out the clip is still assigned, so asking for the same track is ignored
        // and it keeps fading; once the stop completes, the clip is null and the track can start
        // again.
        if (m_BgmPlayer.m_Source.clip == m_BgmDict[bgmName])
        {
            return;     // 同じであれば再生しない
        }

        // Volume is set before Play, so a fade in rises to m_BgmVolume.
        m_BgmPlayer.SetVolume(m_BgmVolume);
        m_BgmPlayer.Play(m_BgmDict[bgmName], isLoop, fadeinTime);
    }

    public void PlayBGM2(string bgmName, float fadeinTime = 0.0f, bool isLoop = true)
    {
        if (!m_BgmDict.ContainsKey(bgmName))
        {
            throw new ArgumentException(bgmName + " not found", "bgmName");
        }

        if (m_BgmPlayer2.m_Source.clip == m_BgmDict[bgmName])
        {
            return;     // 同じであれば再生しない
        }

        m_BgmPlayer2.SetVolume(m_BgmVolume);
        m_BgmPlayer2.Play(m_BgmDict[bgmName], isLoop, fadeinTime);
    }

    /// <summary>
    /// BGM停止
    /// </summary>
    public void StopBGM(float fadeoutTime = 0.0f)
    {
        // Stops both channels; StopBGM2 stops only the second.
        m_BgmPlayer.Stop(fadeoutTime);
        m_BgmPlayer2.Stop(fadeoutTime);
    }

    public void StopBGM2(float fadeoutTime = 0.0f)
    {
        m_BgmPlayer2.Stop(fadeoutTime);
    }

    /// <summary>
    /// BGM再生中?
    /// </summary>
    public bool IsPlayBGM()
    {
        // Reports only the first channel.
        return m_BgmPlayer.IsPlay();
    }

    // 音量=================================================================================
    /// <summary>
    /// マスターボリューム設定
    /// </summary>
    public void SetMasterVolume(float volume)
    {
        AudioListener.volume = volume;
    }

    /// <summary>
    /// BGMボリューム設定
    /// </summary>
    public void SetBGMVolume(float volume)
    {
        // During a fade the next Update recomputes the volume from the level captured when the
        // fade began, so the new value may not stick on a fading channel; m_BgmVolume applies on
        // the next PlayBGM.
        m_BgmPlayer.SetVolume(volume);
        m_BgmPlayer2.SetVolume(volume);
        m_BgmVolume = volume;
    }

    public float GetBGMVolume()
    {
        return m_BgmVolume;
    }

    /// <summary>
    /// SEボリューム設定
    /// </summary>
    public void SetSEVolume(float volume)
    {
        // The sources are set directly rather than through SetVolume, so each player's m_Volume
        // keeps its old value until PlaySE reapplies m_SEVolume.
        m_SePlayerList.ForEach(s => { s.m_Source.volume = volume; });
        m_SEVolume = volume;
    }

    public float GetSEVolume()
    {
        return m_SEVolume;
    }

    [ContextMenu("SoundTest")]
    public void SoundTest()
    {
        // Context-menu checks for pausing and resuming the first BGM channel.
        m_BgmPlayer.Pause();
    }
    [ContextMenu("SoundTest2")]
    public void SoundTest2()
    {
        m_BgmPlayer.Resume();
    }
}
