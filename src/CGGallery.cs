/*
 * A gallery screen that fades in from white, waits for a click on one of its hit areas, then fades
 * out to white and loads the scene that area stands for. Start finds the shared CommonData object,
 * takes its fade board, sets up the camera and option button, starts the looping BGM and sets the
 * step to FADEIN. Update then walks the steps FADEIN, FADEWAIT, KEYWAIT, FADEOUT, CHANGE_SCENE and
 * NONE. Only OnPointerClick can leave KEYWAIT: it picks m_eNextScene and moves to FADEOUT. The
 * order of m_ColList must match eCOL_LIST, because the list index of the clicked object is cast to
 * that enum.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CGGallery : MonoBehaviour
    , IPointerClickHandler
{
    //当り判定
    private enum eCOL_LIST
    {
        /// <summary>
        /// Each value is the index of its hit object in m_ColList, so index 0 is STAGE01 and index
        /// 14 is BACK.
        /// </summary>
        STAGE01,
        STAGE02,
        STAGE03,
        STAGE04,
        STAGE05,
        STAGE06,
        STAGE01_EX,
        STAGE02_EX,
        STAGE03_EX,
        STAGE04_EX,
        STAGE05_EX,
        STAGE06_EX,
        ENDING,
        ALLCLEAR,
        BACK,
    }

    private CommonData              m_CommonData;

    //ステップ
    private enum eSTEP_LIST
    {
        NONE,
        FADEIN,
        FADEWAIT,
        KEYWAIT,
        FADEOUT,
        CHANGE_SCENE
    }

    /// <summary>
    /// Stays NONE until Start sets FADEIN, and Update does nothing while it is NONE.
    /// </summary>
    private eSTEP_LIST              m_eStep;        //ステップ

    [Header("・フェード時間")]
    public float                    m_FadeTime = 1f;  //フェードイン時

    /// <summary>
    /// Entry i must be the hit object for eCOL_LIST value i.
    /// </summary>
    [Header("・当り判定リスト")]
    public List<GameObject>         m_ColList;      //当り判定リスト

    [Header("・フェード時間(終了時)")]
    public float                    m_EndFadeTime;    //フェードアウト時

    //フェード用定義
    private FadeBoard               m_FadeBoard;

    private CommonData.eSCENE_LIST  m_eNextScene;   //次のシーン

    //BGM
    [Header("・ＢＧＭ")]
    public AudioClip                m_StartBGM;     //ＢＧＭ


    // Start is called before the first frame update
    void Start()
    {
        //便利君取得
        GameObject comObj = GameObject.FindGameObjectWithTag("Common");
        // Without a Common-tagged object the fade board stays null, and the FADEWAIT and FADEOUT
        // checks pass at once.
        if (comObj)
        {
            m_CommonData = comObj.GetComponent<CommonData>();

            //フェード定義
            m_FadeBoard = m_CommonData.GetFadeBoard();
            //カメラ調整
            m_CommonData.FindMainCamera();
            m_CommonData.m_OptionButton.gameObject.SetActive(true);
            m_CommonData.AdjustCamera();
        }

        // The BGM starts before the fade-in, so it plays over it.
        SoundManager.Instance.PlayBGM(m_StartBGM, 0.0f, true);

        m_eStep = eSTEP_LIST.FADEIN; //ﾌｪｰﾄﾞｲﾝ
    }

    // Update is called once per frame
    void Update()
    {
        switch (m_eStep)
        {
            // FADEIN lasts one frame: it starts the white fade-in with m_FadeTime and moves
            // straight on.
            case eSTEP_LIST.FADEIN:
                //フェードインスタート
                if (m_FadeBoard)
                {
                    m_FadeBoard.Start(FadeBoard.eTYPE_LIST.FADEIN, FadeBoard.eCOLOR_LIST.WHITE, m_FadeTime);
                }
                m_eStep = eSTEP_LIST.FADEWAIT;
                break;
            // The fade board is polled every frame until its state is back to NONE, or the step
            // passes at once when there is no board.
            case eSTEP_LIST.FADEWAIT:
                //フェードインが終わるのを待つ状態
                if (m_FadeBoard == null || m_FadeBoard.GetState() == FadeBoard.eSTEP_LIST.NONE)
                {
                    m_eStep = eSTEP_LIST.KEYWAIT;
                }
                break;
            // Update never leaves KEYWAIT; only a click in OnPointerClick does.
            case eSTEP_LIST.KEYWAIT:
                break;
            // Waits for the fade-out started in OnPointerClick, the same way FADEWAIT waits for
            // the fade-in.
            case eSTEP_LIST.FADEOUT:
                //フェードアウト開始チェック
                if (m_FadeBoard == null || m_FadeBoard.GetState() == FadeBoard.eSTEP_LIST.NONE)
                {
                    m_eStep = eSTEP_LIST.CHANGE_SCENE;
                }
                break;
            // ChangeScene is called once, and setting NONE keeps later frames from calling it
            // again.
            case eSTEP_LIST.CHANGE_SCENE:
                //シーン切り替え
                m_CommonData.ChangeScene(m_eNextScene);
                m_eStep = eSTEP_LIST.NONE;
                break;
        }
    }

    //クリックされた
    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks during either fade or after the scene change are ignored.
        if(m_eStep == eSTEP_LIST.KEYWAIT)
        {
            for (int i = 0; i < m_ColList.Count; i++)
            {
                // The first hit area that matches the object under the pointer decides the scene,
                // and the break at the end of this block stops the loop.
                if (m_ColList[i] == eventData.pointerEnter)
                {
                    switch ((eCOL_LIST)i)
                    {
                        case eCOL_LIST.STAGE01:
                        case eCOL_LIST.STAGE02:
                        case eCOL_LIST.STAGE03:
                        case eCOL_LIST.STAGE04:
                        case eCOL_LIST.STAGE05:
                        case eCOL_LIST.STAGE06:
                            // The eSCENE_LIST values CLEAR01 to CLEAR06 must be consecutive. For
                            // example, index 2 gives CLEAR01 + 2.
                            m_eNextScene = CommonData.eSCENE_LIST.CLEAR01 + i;
                            break;
                        case eCOL_LIST.STAGE01_EX:
                        case eCOL_LIST.STAGE02_EX:
                        case eCOL_LIST.STAGE03_EX:
                        case eCOL_LIST.STAGE04_EX:
                        case eCOL_LIST.STAGE05_EX:
                        case eCOL_LIST.STAGE06_EX:
                            // The EX scenes must also be consecutive. STAGE03_EX is index 8,
                            // giving OMAKE01 + 2.
                            m_eNextScene = CommonData.eSCENE_LIST.OMAKE01 + (i - (int)eCOL_LIST.STAGE01_EX);
                            break;
                        case eCOL_LIST.ENDING:
                            // Only ENDING and ALLCLEAR stop the BGM, fading it over m_EndFadeTime.
                            // The other choices leave it playing into the fade-out.
                            SoundManager.Instance.StopBGM(m_EndFadeTime);
                            m_eNextScene = CommonData.eSCENE_LIST.ENDING;
                            break;
                        case eCOL_LIST.ALLCLEAR:
                            SoundManager.Instance.StopBGM(m_EndFadeTime);
                            m_eNextScene = CommonData.eSCENE_LIST.ALLCLEAR;
                            break;
                        case eCOL_LIST.BACK:
                            m_eNextScene = CommonData.eSCENE_LIST.HOME;
                            break;

                    }

                    //フェードアウト設定
                    if (m_FadeBoard)
                    {
                        // The fade-out uses m_EndFadeTime, the same time given to StopBGM, so
                        // sound and picture end together.
                        m_FadeBoard.Start(FadeBoard.eTYPE_LIST.FADEOUT, FadeBoard.eCOLOR_LIST.WHITE, m_EndFadeTime);
                    }
                    m_eStep = eSTEP_LIST.FADEOUT;

                    break;
                }
            }
        }
    }
}
