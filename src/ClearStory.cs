/*
 * Shows a clear story screen by fading in from white, holding it, then fading out and loading the
 * next scene. After the hold it either fades out on its own or, when m_IsTouch is set, waits for a
 * press. The scene it returns to is the gallery when that was the previous scene, and home
 * otherwise. Arriving from the gallery replaces the settings with no hold, a press to leave and a
 * 0.5 s white fade.
 */
using UnityEngine;

public class ClearStory : MonoBehaviour
{
    private CommonData m_CommonData;

    //ステップ管理
    private enum eSTEP_LIST
    {
        NONE,
        FADEIN,
        WAIT,
        TOUCH_WAIT,
        FADEOUT,
        CHANGE_SCENE,
    }

    private eSTEP_LIST m_eStep = eSTEP_LIST.NONE;

    [Header("・タッチで切り替えるか")]
    public bool m_IsTouch = false;

    [Header("・フェード時間")]
    public float m_FadeTime = 1.0f;

    [Header("・表示時間")]
    public float m_WaitTime = 3.0f;

    [Header("・フェードアウトの色")]
    public FadeBoard.eCOLOR_LIST m_eFadeColor = FadeBoard.eCOLOR_LIST.BLACK;

    private float m_Time = 0.0f;

    // Use this for initialization
    void Start()
    {
        GameObject kanriObj = GameObject.FindGameObjectWithTag("Common");
        if (kanriObj)
        {
            m_CommonData = kanriObj.GetComponent<CommonData>();

            // The camera is found and adjusted before the first fade starts.
            m_CommonData.FindMainCamera();

            m_CommonData.AdjustCamera();
        }

        // These overrides replace the inspector values before the FADEIN step reads them.
        if (m_CommonData.m_ePreScene == CommonData.eSCENE_LIST.GALLERY)
        {
            m_WaitTime = 0;
            m_IsTouch = true;

            m_FadeTime = 0.5f;
            m_eFadeColor = FadeBoard.eCOLOR_LIST.WHITE;
        }

        m_eStep = eSTEP_LIST.FADEIN;
    }

    // Update is called once per frame
    void Update()
    {
        switch (m_eStep)
        {
            case eSTEP_LIST.FADEIN:
                FadeBoard fadein = m_CommonData.GetFadeBoard();
                fadein.Start(FadeBoard.eTYPE_LIST.FADEIN, FadeBoard.eCOLOR_LIST.WHITE, m_FadeTime);

                // The hold counts from the start of the fade-in, so the fade time is added. For
                // example, the defaults give 4 s: a 1 s fade, then 3 s shown.
                m_Time = m_WaitTime + m_FadeTime;
                m_eStep = eSTEP_LIST.WAIT;
                break;
            case eSTEP_LIST.WAIT:
                m_Time -= Time.deltaTime;

                if (m_Time < 0.0f)
                {
                    if (m_IsTouch)
                    {
                        m_eStep = eSTEP_LIST.TOUCH_WAIT;
                    }
                    else
                    {
                        FadeBoard fadeout = m_CommonData.GetFadeBoard();
                        fadeout.Start(FadeBoard.eTYPE_LIST.FADEOUT, m_eFadeColor, m_FadeTime);

                        m_eStep = eSTEP_LIST.FADEOUT;
                    }
                }
                break;
            case eSTEP_LIST.TOUCH_WAIT:
                // By default Unity also reports a screen touch as mouse button 0.
                if (Input.GetMouseButtonDown(0))
                {
                    FadeBoard fadeout = m_CommonData.GetFadeBoard();
                    fadeout.Start(FadeBoard.eTYPE_LIST.FADEOUT, m_eFadeColor, m_FadeTime);

                    m_eStep = eSTEP_LIST.FADEOUT;
                }
                break;
            case eSTEP_LIST.FADEOUT:
                FadeBoard fadeoutwait = m_CommonData.GetFadeBoard();
                // Waits for the fade board to return to NONE, so the scene changes only once the
                // screen is fully covered.
                if (fadeoutwait.GetState() == FadeBoard.eSTEP_LIST.NONE)
                {
                    m_eStep = eSTEP_LIST.CHANGE_SCENE;
                }
                break;
            case eSTEP_LIST.CHANGE_SCENE:
                if (m_CommonData.m_ePreScene == CommonData.eSCENE_LIST.GALLERY)
                {
                    m_CommonData.ChangeScene(CommonData.eSCENE_LIST.GALLERY);
                }
                else
                {
                    m_CommonData.ChangeScene(CommonData.eSCENE_LIST.HOME);
                }
                // Going idle stops ChangeScene from being called again on later frames.
                m_eStep = eSTEP_LIST.NONE;
                break;
        }
    }
}
