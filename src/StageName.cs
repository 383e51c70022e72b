/*
 * A stage title overlay that is removed by fading out every child sprite. Start gathers the child
 * SpriteRenderers. If CommonData reports the ending flag and a bonus stage is set, it swaps in the
 * bonus title and shows the selection buttons. Without that choice, Update waits m_WaitTime
 * seconds and starts the fade by itself. With it, the overlay stays in KEYWAIT until
 * StartDefaultStage or StartOmakeStage turns the normal or bonus stage objects on and starts the
 * same fade. When the fade ends, the overlay's GameObject is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StageName : MonoBehaviour
    , IPointerClickHandler
{
    public GameObject m_SelectData;
    public GameObject m_NormalStage;
    public GameObject m_BonusStage;
    public List<ItemData> m_ItemList;

    public float m_WaitTime;
    public float m_FadeTime;

    public SpriteRenderer m_StageNameRender;
    public Sprite m_StageNameSprite;

    //----------SE
    public AudioClip m_TouchSE;

    /// <summary>
    /// Filled once in Start, so sprites added later are not faded.
    /// </summary>
    private List<SpriteRenderer> m_RedererList; //全SpriteRendererコンポ

    private eSTEP_LIST m_eStep;
    private float m_Time;

    private CommonData m_CommonData;

    private ItemManager m_ItemManager;

    /// <summary>
    /// True only when the ending flag is set and m_BonusStage is assigned; it decides between the
    /// timed WAIT and the button-driven KEYWAIT.
    /// </summary>
    private bool m_IsBonusSelect;

    private CharaManager m_CharaManager;

    private enum eSTEP_LIST
    {
        NONE = 0,
        START,
        WAIT,
        KEYWAIT,
        FADE,
        END,
        MAX
    };

    // Use this for initialization
    void Start () {
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();

        m_RedererList = new List<SpriteRenderer>(renderers);

        GameObject commonObj = GameObject.FindGameObjectWithTag("Common");
        if (commonObj)
        {
            m_CommonData = commonObj.GetComponent<CommonData>();
        }

        //おまけ部分の追加（クリア後連続
        if (m_CommonData)
        {
            if (m_CommonData.IsEndingFlag() && m_BonusStage)
            {
                m_IsBonusSelect = true;
                //タイトル画像差し替え
                m_StageNameRender.sprite = m_StageNameSprite;
            }
            // Hides the selection buttons when there is no bonus choice; this runs only when
            // CommonData was found.
            m_SelectData.SetActive(m_IsBonusSelect);
        }

        //CanvasにCameraセット
        Canvas canvas = GetComponentInChildren<Canvas>();
        // The canvas gets the camera found under the object named "Main Camera", if both exist.
        GameObject cameraObj = GameObject.Find("Main Camera");
        if (cameraObj && canvas)
        {
            canvas.worldCamera = cameraObj.GetComponentInChildren<Camera>();
        }

        m_CharaManager = FindObjectOfType<CharaManager>();
        //ステージ１だけ寝ない
        if (m_CommonData && m_CommonData.m_eNowScene == CommonData.eSCENE_LIST.STAGE01)
        {
            // Only in STAGE01 is m_IsNotSleep set on the CharaManager.
            m_CharaManager.m_IsNotSleep = true;
        }

        //ボタン２種設置
        Button[] buttons = m_SelectData.GetComponentsInChildren<Button>();
        // Each Button under m_SelectData has its texture set through ChangeButtonTex from the icon
        // folder.
        foreach (Button button in buttons)
        {
            if (m_CommonData)
            {
                m_CommonData.ChangeButtonTex("Textures/icon/", button.gameObject);
            }
        }

        m_eStep = eSTEP_LIST.START;
    }
    
    // Update is called once per frame
    void Update () {

        switch (m_eStep)
        {
            case eSTEP_LIST.START:
                // The timer is set for both paths, but only WAIT counts it down.
                m_Time = m_WaitTime;
                if (!m_IsBonusSelect)
                {
                    m_eStep = eSTEP_LIST.WAIT;
                }
                else
                {
                    m_eStep = eSTEP_LIST.KEYWAIT;
                }
                break;
            case eSTEP_LIST.WAIT:
                // Counts down in seconds; with m_WaitTime 2, the fade starts on the first frame
                // after two seconds have passed.
                m_Time -= Time.deltaTime;
                if(m_Time < 0)
                {
                    StartFadeout();
                }
                break;
            case eSTEP_LIST.KEYWAIT:
                break;
            // The alpha is the time left divided by m_FadeTime; with m_FadeTime 1 and 0.25 s left
            // it is 0.25. Once the timer drops below zero, END is set without writing a last
            // alpha, and the overlay is destroyed on the next frame.
            case eSTEP_LIST.FADE:
                m_Time -= Time.deltaTime;

                if (m_Time < 0)
                {
                    m_eStep = eSTEP_LIST.END;
                }
                else
                {
                    SetAlpha(m_Time / m_FadeTime);
                }
                break;
            // Setting NONE after Destroy keeps Destroy from being called again before the object
            // is removed.
            case eSTEP_LIST.END:
                Destroy(gameObject);
                m_eStep = eSTEP_LIST.NONE;
                break;
        }
    }

    /// <summary>
    /// アルファ値変更
    /// </summary>
    /// <param name="alpha"></param>
    private void SetAlpha(float alpha)
    {
        // Only the alpha of each gathered renderer changes; its RGB stays as it is.
        foreach(SpriteRenderer sr in m_RedererList)
        {
            Color c = sr.color;
            c.a = alpha;
            sr.color = c;
        }
    }

    //ポインタークリック時処理
    public void OnPointerClick(PointerEventData eventData)
    {
        //何もしない
    }

    /// <summary>
    /// Shows the normal stage, hides the bonus stage and the buttons, then starts the same fade as
    /// the timed path and plays the touch SE.
    /// </summary>
    public void StartDefaultStage()
    {
        m_NormalStage.SetActive(true);
        m_BonusStage.SetActive(false);
        m_SelectData.SetActive(false);

        StartFadeout();

        SoundManager.Instance.PlaySE(m_TouchSE, 0.0f);
    }

    /// <summary>
    /// Shows the bonus stage instead and gives its items to the ItemManager before the fade starts.
    /// </summary>
    public void StartOmakeStage()
    {
        m_NormalStage.SetActive(false);
        m_BonusStage.SetActive(true);

        m_ItemManager = FindObjectOfType<ItemManager>();
        if (m_ItemManager)
        {
            foreach (ItemData data in m_ItemList)
            {
                // Each item in m_ItemList is added with true as the second argument; TouchEvent
                // adds items with false.
                m_ItemManager.AddItem(data, true);
            }
            //コレクション画面で集めたピース数に変更
            m_ItemManager.SetPieceNumMax();
            m_ItemManager.ChangePage(-1);
        }

        m_SelectData.SetActive(false);

        StartFadeout();

        SoundManager.Instance.PlaySE(m_TouchSE, 0.0f);

        // Only in STAGE01 does this choice also stop the second BGM.
        if (m_CommonData.m_eNowScene == CommonData.eSCENE_LIST.STAGE01)
        {
            SoundManager.Instance.StopBGM2(0.0f);
        }
    }

    /// <summary>
    /// Every path into the fade comes through here: the timed WAIT and both public start methods.
    /// It resets the timer to m_FadeTime and puts the character into idle.
    /// </summary>
    private void StartFadeout()
    {
        m_Time = m_FadeTime;
        if (m_CharaManager)
        {
            m_CharaManager.StartCharaIdle();
        }
        m_eStep = eSTEP_LIST.FADE;
    }
}
