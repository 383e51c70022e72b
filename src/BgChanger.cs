/*
 * Switches the active background object among a list in one of three ways: instantly, through a
 * fade to black and back, or by zooming the new background in from an offset. Change and
 * ScaleChange only record the target and a first step. Update then advances a step machine once
 * per frame; the fade path uses the shared fade board reached through CommonData. IsChange reports
 * whether a step is still running. m_NowBg tracks the background currently shown and starts as the
 * first list entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement; //シーン遷移を行うときに必要！

public class BgChanger : MonoBehaviour
{
    [Header("・背景リスト")]
    public List<GameObject> m_BgList = new List<GameObject>();

    //背景として使う
    private GameObject m_NowBg;
    private GameObject m_NextBg;

    //暗転用
    private float m_ScaleTime = 0.5f;
    /// <summary>
    /// Fade length passed to the fade board for both the fade-out and the fade-in.
    /// </summary>
    private float m_FadeTime = 0.08f;
    /// <summary>
    /// Extra pause held on a fully black screen before the backgrounds swap.
    /// </summary>
    private float m_WaitTime = 0.05f;
    /// <summary>
    /// Countdown shared by the WAIT step and the zoom steps.
    /// </summary>
    private float m_Time = 0.0f;
    /// <summary>
    /// Target scale of the zoomed background, read from its x scale and applied to both x and y.
    /// </summary>
    private float m_DefaultScale;
    private Vector3 m_StartPos;

    //最初の表示するリスト
    private List<GameObject> m_VisibleList;

    //表示しないリスト
    private List<GameObject> m_InvisibleList;

    //ステップリスト
    enum eSTEP_LIST
    {
        NONE,
        FADEOUT,
        WAIT,
        FADEIN,
        SCALE_START,
        SCALE_WAIT,
        SCALE_END,
    }
    /// <summary>
    /// NONE means idle; any other value makes IsChange return true.
    /// </summary>
    private eSTEP_LIST m_eStep = eSTEP_LIST.NONE;

    //共通データ参照用
    private CommonData m_CommonData;

	// Use this for initialization
    void Start()
    {
        GameObject kanriObj = GameObject.FindGameObjectWithTag("Common");
        m_CommonData = kanriObj.GetComponent<CommonData>();

        if (m_BgList.Count > 0)
        {
            // With an empty list m_NowBg stays null.
            m_NowBg = m_BgList[0];
        }
    }

	// Update is called once per frame
    void Update()
    {
        switch (m_eStep)
        {
            case eSTEP_LIST.FADEOUT:
                FadeBoard fade = m_CommonData.GetFadeBoard();
                // Only the fade is started here; on the next frame the WAIT step waits for it to
                // finish.
                fade.Start(FadeBoard.eTYPE_LIST.FADEOUT, FadeBoard.eCOLOR_LIST.BLACK, m_FadeTime);

                m_Time = m_WaitTime;

                m_eStep = eSTEP_LIST.WAIT;
                break;
            case eSTEP_LIST.WAIT:
                FadeBoard fadewait = m_CommonData.GetFadeBoard();
                // The countdown does not start until the fade board is back in NONE, so the pause
                // is measured from full black.
                if (fadewait.GetState() == FadeBoard.eSTEP_LIST.NONE)
                {
                    m_Time -= Time.deltaTime;

                    if (m_Time < 0.0f)
                    {
                        // The swap happens while the screen is covered, so the change itself is
                        // not seen.
                        m_NowBg.SetActive(false);
                        m_NextBg.SetActive(true);
                        m_NowBg = m_NextBg;

                        fadewait.Start(FadeBoard.eTYPE_LIST.FADEIN, FadeBoard.eCOLOR_LIST.BLACK, m_FadeTime);

                        if (m_InvisibleList != null)
                        {
                            // The invisible list is applied first, then the visible one, so an
                            // object named in both ends up shown. Either list may be null.
                            foreach (GameObject obj in m_InvisibleList)
                            {
                                if (obj)
                                {
                                    obj.SetActive(false);
                                }
                            }
                        }

                        if (m_VisibleList != null)
                        {
                            foreach (GameObject obj in m_VisibleList)
                            {
                                if (obj)
                                {
                                    obj.SetActive(true);
                                }
                            }
                        }


                        m_eStep = eSTEP_LIST.FADEIN;
                    }
                }
                break;
            case eSTEP_LIST.FADEIN:
                FadeBoard fadein = m_CommonData.GetFadeBoard();

                if (fadein.GetState() == FadeBoard.eSTEP_LIST.NONE)
                {
                    m_eStep = eSTEP_LIST.NONE;
                }
                break;
            case eSTEP_LIST.SCALE_START:
                m_NextBg.SetActive(true);

                // The current x scale is stored before shrinking to zero, so it can be restored
                // exactly at the end.
                m_DefaultScale = m_NextBg.transform.localScale.x;
                m_NextBg.transform.SetLocalScale(0, 0, 1);

                // The zoom starts offset from this point and slides to the centre, at the same
                // depth, while growing.
                m_StartPos = new Vector3(2.0f, 2.8f, -1.0f);

                m_Time = m_ScaleTime;
                m_eStep = eSTEP_LIST.SCALE_WAIT;
                break;
            case eSTEP_LIST.SCALE_WAIT:
                m_Time -= Time.deltaTime;

                // Progress runs from 0 to 1 as m_Time falls. For example, with 0.5 s total and
                // 0.25 s left, progress is 0.5, the size is half the default and the position is
                // halfway, at (1, 1.4, -1).
                float size = (1.0f - (m_Time / m_ScaleTime)) * m_DefaultScale;
                m_NextBg.transform.SetLocalScale(size, size, 1);

                m_NextBg.transform.localPosition = Vector3.Lerp(m_StartPos, new Vector3(0,0,-1), 1.0f - (m_Time / m_ScaleTime));

                // On the last frame m_Time is negative and progress passes 1, so scale and
                // position are snapped to their exact end values here.
                if (m_Time < 0.0f)
                {
                    m_NextBg.transform.SetLocalScale(m_DefaultScale, m_DefaultScale, 1);
                    m_NextBg.transform.SetLocalPosition(0, 0, -1);
                    m_eStep = eSTEP_LIST.SCALE_END;
                }
                break;
            case eSTEP_LIST.SCALE_END:
                // The old background is hidden only after the new one has fully grown over it.
                m_NowBg.SetActive(false);
                m_NowBg = m_NextBg;
                m_eStep = eSTEP_LIST.NONE;
                break;
        }
    }

    /// <summary>
    /// 滲んで切り替え
    /// </summary>
    /// <param name="obj">次に切り替えるもの</param>
    public void Change(GameObject obj, List<GameObject> visibleList, List<GameObject> invisibleList)
    {
        // Asking for the background already shown does nothing. A call during a transition
        // replaces the target and restarts at FADEOUT.
        if (m_NowBg != obj)
        {            
            m_InvisibleList = invisibleList;
            m_VisibleList = visibleList;
            m_NextBg = obj;
            m_eStep = eSTEP_LIST.FADEOUT;
        }
    }

    /// <summary>
    /// 即時切り替え
    /// </summary>
    /// <param name="obj">次に切り替えるもの</param>
    public void InstantChange(GameObject obj)
    {
        // Swaps at once without touching the step machine, so it does not change what IsChange
        // returns.
        if (m_NowBg != obj)
        {
            m_NowBg.SetActive(false);
            obj.SetActive(true);
            m_NowBg = obj;
        }
    }

    /// <summary>
    /// 拡大してフェード
    /// </summary>
    /// <param name="obj">次に切り替えるもの</param>
    public void ScaleChange(GameObject obj)
    {
        // The old background stays visible until SCALE_END.
        if (m_NowBg != obj)
        {
            m_NextBg = obj;
            m_eStep = eSTEP_LIST.SCALE_START;
        }
    }

    /// <summary>
    /// 切り替え中か
    /// </summary>
    /// <returns></returns>
    public bool IsChange()
    {
        return (m_eStep != eSTEP_LIST.NONE);
    }

    [ContextMenu("Test")]
    public void Test()
    {
        // Needs at least seven entries in m_BgList.
        ScaleChange(m_BgList[6]);
    }
}
