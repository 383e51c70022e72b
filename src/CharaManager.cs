/*
 * Drives a character that dozes off after a set idle time, is woken by a number of touches, and
 * switches to a happy version once every cat piece is collected. Update handles the idle countdown
 * and the switch to happy. OnEnable and EventTouch both go through SetStatus, which either resets
 * the countdown or counts down the touches needed to wake. The clear-time extras, the happy sound
 * and the stage 4 swap, run in OnEnable, when the object becomes active.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharaManager : MonoBehaviour
{
    [Header("・キャラデフォルト")]
    //キャラのアニメオブジェ
    public GameObject m_Default;

    [Header("・キャラ喜ぶ")]
    //集めたら表示するオブジェ
    public GameObject m_Happy;

    [Header("・寝るまでの時間（秒）")]
    //寝るまでの時間（秒）
    public float m_SleepTime;

    [Header("・コンプリート時ＳＥ")]
    public AudioClip m_HappySE;

    [Header("・ステージ４用デフォルト")]
    //ステージ４で特殊な背景の時に消すデフォルトニャン
    public GameObject m_DefaultSt4;

    [Header("・ステージ４用クリア")]
    //ステージ４で特殊な背景の時に消すクリアニャン
    public GameObject m_ClearSt4;

    [Header("・ピース集め後表示するObj")]
    //デフォルトの床など
    public List<GameObject> m_ClearVisibleObj;

    [Header("・他キャラ")]
    public CharaManager m_CharaManager;

    private float m_Time;

    /// <summary>
    /// True from the moment the sleep animation starts until enough touches wake the character.
    /// </summary>
    private bool m_IsSleep;

    /// <summary>
    /// Touches still needed to wake.
    /// </summary>
    private int m_SleepNum;

    private Animator m_CharaAnimator;

    private ItemManager m_ItemManager;

    private bool m_IsPlayHappySE = false;

    /// <summary>
    /// While set, the idle countdown pauses, so the character does not fall asleep.
    /// </summary>
    public bool m_IsNotSleep { get; set; }

    //寝る段階
    enum eSLEEP_LIST
    {
        NONE,
        START,
        LOOP,
        END,
    }

    // Use this for initialization
    void Start()
    {
        m_ItemManager = FindObjectOfType<ItemManager>();

        if (m_Default)
        {
            m_CharaAnimator = m_Default.GetComponent<Animator>();

            m_Time = m_SleepTime;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Only acts while the default character is shown; after the switch to happy this block no
        // longer runs.
        if (m_ItemManager && m_Default && (m_Default.activeSelf == true))
        {
            if (m_ItemManager.IsGetAllCatPiece())
            {
                m_Default.SetActive(false);
                m_Happy.SetActive(true);
            }
            else if (!m_IsNotSleep)
            {
                if (!m_IsSleep)
                {
                    m_Time -= Time.deltaTime;

                    if (m_Time < 0)
                    {
                        m_CharaAnimator.SetInteger("Sleep", (int)eSLEEP_LIST.START);
                        m_IsSleep = true;


                        // Random.Range(0, 100) % 3 gives 0 to 2, so 2, 4 or 6 touches are needed.
                        // For example, 47 gives 2, then 3, then 6.
                        m_SleepNum = ((UnityEngine.Random.Range(0, 100) % 3) + 1) * 2;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 有効になったタイミング
    /// </summary>
    public void OnEnable()
    {
        // On the first activation this runs before Start, so the animator and item manager are
        // still null and both blocks are skipped.
        if (m_CharaAnimator)
        {
            // Enabling counts as a touch, so a sleeping character loses one from its wake count.
            SetStatus();
        }

        if (m_ItemManager)
        {
            if (m_ItemManager.IsGetAllCatPiece())
            {
                if (!m_IsPlayHappySE)
                {
                    // The sound plays at most once per character, and not at all if the linked
                    // other character has already played it.
                    if ((m_CharaManager == null) || (!m_CharaManager.m_IsPlayHappySE))
                    {
                        SoundManager.Instance.PlaySE(m_HappySE, 0.0f);
                        m_IsPlayHappySE = true;
                    }
                }                

                if (m_DefaultSt4)
                {
                    m_DefaultSt4.SetActive(false);
                    m_ClearSt4.SetActive(true);
                    // Clearing the reference makes the stage 4 swap happen only once.
                    m_DefaultSt4 = null;
                }

                foreach (GameObject obj in m_ClearVisibleObj)
                {
                    obj.SetActive(true);
                }
            }
        }
    }

    public void EventTouch()
    {
        SetStatus();
    }

    private void SetStatus()
    {
        if (m_CharaAnimator.gameObject.activeSelf)
        {
            if (!m_IsSleep)
            {
                m_CharaAnimator.SetInteger("Sleep", (int)eSLEEP_LIST.NONE);

                // A touch while awake restarts the full idle time.
                m_Time = m_SleepTime;
            }
            else
            {
                m_SleepNum--;

                if (m_SleepNum <= 0)
                {
                    // The trigger leaves the sleep loop and Sleep returns to NONE, after which
                    // Update starts the idle countdown again.
                    m_CharaAnimator.SetTrigger("SleepEndTrigger");
                    m_CharaAnimator.SetInteger("Sleep", (int)eSLEEP_LIST.NONE);
                    m_IsSleep = false;

                    m_Time = m_SleepTime;
                }
                else
                {
                    m_CharaAnimator.SetInteger("Sleep", (int)eSLEEP_LIST.LOOP);
                }
            }
        }
    }

    /// <summary>
    /// 呼んでもまだ遊んでくれない対策
    /// </summary>
    public void StartCharaIdle()
    {
        if (m_CharaAnimator && m_CharaAnimator.gameObject.activeSelf)
        {
            m_CharaAnimator.SetTrigger("StartTrigger");
        }
    }
}
