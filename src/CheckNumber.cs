/*
 * Checks a row of digit tiles every frame against a target number. On a match it runs a success
 * sequence: it plays a sound, fires events, waits, switches the background through BgChanger and
 * swaps part objects. Digits are spread over the TouchChangeTex list from the last entry
 * backwards, with the last tile holding the ones digit. The same spread is used when the tiles are
 * set to the start value and when they are compared with the answer. The step machine runs from
 * CHECK through WAIT and CHANGE_BG to END and then stays idle, so a success is handled once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events; //UnityEventを使うときに必要

public class CheckNumber : MonoBehaviour 
{
    [Header("・チェック対象のTouchChangeTexリスト")]
    public List<TouchChangeTex> m_CheckScript;

    [Header("・初期値")]
    public int m_InitNo;

    [Header("・答え")]
    public long m_AnsNo;

    [Header("・切り替える背景")]
    public GameObject m_ChangeBg;

    [Header("・背景切り替え時の演出の種類")]
    public eBGCHANGE_TYPE_LIST m_eBGChangeType;

    [Header("・正解時に一時的に無効にするObj")]
    public List<GameObject> m_SucInvalidList;

    [Header("・正解時に消えるObj")]
    public List<GameObject> m_ErasePartObj;

    [Header("・正解時に表示されるObj")]
    public List<GameObject> m_VisiblePartObj;

    [Header("・切替時にリセットする")]
    public bool m_bChangeReset = false;

    [Header("・成功時のＳＥ")]
    public AudioClip m_SucSe;

    [Header("・画面切り替え時のＳＥ")]
    public AudioClip m_ChangeSe;

    [Header("・成功時に実行されるイベント")]
    public UnityEvent m_Events;

    private BgChanger m_BgChanger;

    /// <summary>
    /// ＢＧ演出
    /// </summary>
    public enum eBGCHANGE_TYPE_LIST
    {
        FADE,
        INSTANT,
    }

    private eSTEP_LIST m_eStep = eSTEP_LIST.NONE;

    //処理ステップ
    public enum eSTEP_LIST
    {
        NONE,
        CHECK,
        WAIT,
        CHANGE_BG,
        END,
        MAX,
    }

    [Header("・正解時のウェイト時間")]
    public float m_WaitTime = 1.0f;

    private float m_Time;

	// Use this for initialization
	void Start () 
    {
        if (m_BgChanger == null)
        {
            m_BgChanger = FindObjectOfType<BgChanger>();
        }

        //数値最初に一回セットする
        ResetNo();

        // Checking begins only after the tiles hold the start value.
        m_eStep = eSTEP_LIST.CHECK;
	}

    // Update is called once per frame
    void Update () 
    {
        switch (m_eStep)
        {
            case eSTEP_LIST.CHECK:
                {
                    bool isMiss = false;
                    // For example, answer 305 with three tiles expects 3, 0, 5 from first to last.
                    // With four tiles the first must show 0, and digits beyond the tile count are
                    // ignored.
                    long clone = m_AnsNo;

                    for (int i = m_CheckScript.Count - 1; i >= 0; i--)
                    {
                        long no = clone % 10;
                        clone /= 10;

                        // Stops at the first mismatch; the whole check is repeated on the next
                        // frame.
                        if (m_CheckScript[i].m_NowNo != no)
                        {
                            isMiss = true;
                            break;
                        }
                    }

                    //みつけたら
                    if (isMiss == false)
                    {
                        //無効化する
                        foreach (GameObject obj in m_SucInvalidList)
                        {
                            obj.SetActive(false);
                        }

                        foreach (TouchChangeTex script in m_CheckScript)
                        {
                            script.enabled = false;
                        }

                        if (m_SucSe)
                        {
                            SoundManager.Instance.PlaySE(m_SucSe, 0.0f);
                        }

                        m_Events.Invoke();

                        // The wait starts after the events fire, so m_WaitTime is the pause before
                        // the background change.
                        m_Time = m_WaitTime;
                        m_eStep = eSTEP_LIST.WAIT;
                    }
                }
                break;
            case eSTEP_LIST.WAIT:
                m_Time -= Time.deltaTime;

                if (m_Time < 0.0f)
                {
                    m_eStep = eSTEP_LIST.CHANGE_BG;
                }
                break;
            case eSTEP_LIST.CHANGE_BG:
                // Without both a changer and a target background, no switch happens and the object
                // is not destroyed, but the rest of this step still runs.
                if (m_BgChanger && m_ChangeBg)
                {
                    if(m_eBGChangeType == eBGCHANGE_TYPE_LIST.FADE)
                    {
                        m_BgChanger.Change(m_ChangeBg, null, null);
                    }
                    else
                    {
                        m_BgChanger.InstantChange(m_ChangeBg);
                    }

                    //切り替わったら消す
                    Destroy(gameObject);
                }

                // Destroy takes effect at the end of the frame, so the sound and the object swaps
                // below still run.
                if (m_ChangeSe)
                {
                    SoundManager.Instance.PlaySE(m_ChangeSe, 0.0f);
                }

                // Objects disabled on success come back now, before the erase and visible lists
                // are applied.
                foreach (GameObject obj in m_SucInvalidList)
                {
                    obj.SetActive(true);
                }

                foreach (GameObject obj in m_ErasePartObj)
                {
                    if (obj)
                    {
                        obj.SetActive(false);
                    }
                }

                foreach (GameObject obj in m_VisiblePartObj)
                {
                    if (obj)
                    {
                        obj.SetActive(true);
                    }
                }

                // After END the step becomes NONE, so nothing in the sequence runs again.
                m_eStep = eSTEP_LIST.END;
                break;
            case eSTEP_LIST.END:
                m_eStep = eSTEP_LIST.NONE;
                break;
        }
    }

    private void OnDisable()
    {
        // This also runs when the object is destroyed after the background change, since Unity
        // calls OnDisable before destroying an enabled component.
        if (m_bChangeReset)
        {
            ResetNo();
        }
    }

    private void ResetNo()
    {
        // Uses the same digit spread as the answer check; for example, 12 over three tiles sets 0,
        // 1, 2.
        int clone = m_InitNo;

        for (int i = m_CheckScript.Count - 1; i >= 0; i--)
        {
            int no = clone % 10;
            clone /= 10;

            m_CheckScript[i].SetNo(no);
        }
    }
}
