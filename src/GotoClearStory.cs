/*
 * Plays the end-of-stage sequence and hands control to the story scene. It stops the stage's
 * sounds, fades the BGM over 0.5 s, waits 0.75 s, plays the clear sound and waits out the rest of
 * m_WaitTime. It then fades to white over m_FadeTime, records the clear in CommonData and changes
 * scene. A Common-tagged CommonData and a MainStage01 must be in the scene when Start runs.
 */
using UnityEngine;

public class GotoClearStory : MonoBehaviour
{
    public enum eSTEP_LIST
    {
        NONE = 0,
        START,
        WAIT,
        WAIT2,
        FADEOUT,
        END,
        MAX
    }

    private eSTEP_LIST m_eStep;

    [Header("・ステージ番号")]
    public int m_StageNo;
    [Header("・クリア時のＳＥ")]
    public AudioClip m_ClearSe;
    [Header("・おまけクリアか")]
    public bool m_IsOmake;

    [Header("・フェード開始前待機時間")]
    public float m_WaitTime = 1.5f;
    [Header("・フェード時間")]
    public float m_FadeTime = 0.5f;

    private float m_Time;

    private CommonData m_CommonData;
    private MainStage01 m_MainStage;

    //Start
    private void Start()
    {
        GameObject obj = GameObject.FindGameObjectWithTag("Common");
        m_CommonData = obj.GetComponent<CommonData>();

        //オプション非表示
        m_CommonData.m_OptionButton.gameObject.SetActive(false);

        m_MainStage = FindObjectOfType<MainStage01>();

        m_eStep = eSTEP_LIST.START;
    }

    /// Update is called once per frame
    void Update()
    {
        switch (m_eStep)
        {
            case eSTEP_LIST.START:
                {
                    m_MainStage.StopSe();
                    SoundManager.Instance.StopBGM(0.5f);
                    m_Time = 0.75f;
                    m_eStep = eSTEP_LIST.WAIT;
                }
                break;
            case eSTEP_LIST.WAIT:
                {
					m_Time -= Time.deltaTime;
                    if (m_Time < 0.0f)
                    {
						//システムＳＥ
						if (m_ClearSe)
						{
							SoundManager.Instance.PlaySE(m_ClearSe);
						}
						// The first 0.75 s is already spent, so the default 1.5 leaves 0.75 more;
						// a value under 0.75 goes negative and the fade starts on the next frame.
						m_Time = m_WaitTime - 0.75f;
                        m_eStep = eSTEP_LIST.WAIT2;
					}
				}
                break;
            case eSTEP_LIST.WAIT2:
                //フェードアウト
                m_Time -= Time.deltaTime;
                if (m_Time < 0.0f)
                {
                    FadeBoard fadeBoard = m_CommonData.GetFadeBoard();
                    fadeBoard.Start(FadeBoard.eTYPE_LIST.FADEOUT, FadeBoard.eCOLOR_LIST.WHITE, m_FadeTime);
                    m_eStep = eSTEP_LIST.FADEOUT;
                }
                break;
            case eSTEP_LIST.FADEOUT:
                {
                    FadeBoard fadeBoard = m_CommonData.GetFadeBoard();

                    //フェードが終わったら
                    if (fadeBoard.GetState() == FadeBoard.eSTEP_LIST.END)
                    {
                        // Polls the shared FadeBoard each frame until it reports its END state.
                        m_eStep = eSTEP_LIST.END;
                    }
				}
                break;
            case eSTEP_LIST.END:
                {
                    if (m_IsOmake)
                    {
                        //クリアリスト更新
                        if (m_CommonData)
                        {
                            // Recording the clear before ChangeScene sets m_GetItemNo and saves
                            // progress before the story scene loads.
                            m_CommonData.ClearOmakeStage(m_StageNo);
                        }

                        //シーン移動
                        m_CommonData.ChangeScene(CommonData.eSCENE_LIST.OMAKE01 + m_StageNo - 1);
                    }
                    else
                    {
                        //クリアリスト更新
                        if (m_CommonData)
                        {
                            // The stage number maps to its story by offset: m_StageNo 2 gives
                            // CLEAR02 here and OMAKE02 in the extra branch.
                            m_CommonData.ClearStage(m_StageNo);
                        }

                        //シーン移動
                        m_CommonData.ChangeScene(CommonData.eSCENE_LIST.CLEAR01 + m_StageNo - 1);
                    }
                    // NONE has no case, so the transition is requested only once.
                    m_eStep = eSTEP_LIST.NONE;
                }
                break;
        }
    }
}
