/*
 * The base click handler for touchable scene objects. Each click checks whether the selected item
 * and the collected piece count meet this object's conditions. On success it runs the configured
 * changes; on failure it plays a fail SE and invokes the fail events. ExecEvent is the shared
 * success path that subclasses also call: it shows, hides or destroys parts, gives an item, asks
 * BgChanger to switch the background, then disables or removes this object, plays an SE and
 * invokes m_Events. Clicks are ignored while BgChanger reports a change in progress, and Start
 * must run before any click to find the managers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchEvent : MonoBehaviour
    , IPointerClickHandler
{
    /// <summary>
    /// What happens to this object itself after a successful touch; NONE leaves it clickable.
    /// </summary>
    public enum eTHIS_STATE_LIST
    {
        NONE,
        HIDDEN,
        DELETE,
        FADE_DELETE,

        MAX
    }

    /// <summary>
    /// Applied to m_UsePart in ExecEvent; NONE leaves it unchanged.
    /// </summary>
    public enum ePART_STATE_LIST
    {
        NONE,
        VISIBLE,
        HIDDEN,
        DELETE,

        MAX
    }

    public enum eBGCHANGE_TYPE_LIST
    {
        FADE,
        INSTANT
    }

    /// <summary>
    /// Steps of the FADE_DELETE fade, driven by Update.
    /// </summary>
    private enum eSTEP_LIST
    {
        NONE,
        FADE_START,
        FADE_WAIT,
        FADE_END,
    }

    //オブジェクトを取りに行くスクリプト
    [Header("・タッチ後の当り判定の状態")]
    public eTHIS_STATE_LIST       m_ThisState;        //発動後の当り判定
    [Header("・取得するアイテム")]
    public ItemData               m_GetItem;          //取得するアイテム
    [Header("・アイテム取得時に消えるObj")]
    public GameObject             m_GetPart;          //アイテム取得時に消えるオブジェクト
    [Header("・使用するアイテム")]
    public ItemData               m_UseItem;          //使用するアイテム
    [Header("・タッチ時に変化のあるObj")]
    public GameObject             m_UsePart;          //タッチ時に変化のあるオブジェクト
    [Header("・タッチ時の変化の種類")]
    public ePART_STATE_LIST       m_UseState;         //タッチ時の変化の種類
    [Header("・タッチ時に消えるObj")]
    public List<GameObject>       m_UseErasePartObj;  //使用時に消えるオブジェクト
    [Header("・タッチ時に表示されるObj")]
    public List<GameObject>       m_UseVisiblePartObj;//使用時に表示されるオブジェクト

    //背景変更があった場合Bgに渡す系
    [Header("・切り替える背景")]
    public GameObject             m_ChangeBg;         //切り替える背景の親オブジェクト
    [Header("・背景切り替え時の演出の種類")]
    public eBGCHANGE_TYPE_LIST    m_eBGChangeType;    //切り替え開始時の演出の種類
    /// <summary>
    /// Compared with ItemManager.GetCatNum(); a value of 0 passes whenever that count is zero or
    /// more.
    /// </summary>
    [Header("・背景切り替えのためのピース数")]
    public int                    m_CatNum;           //背景切り替えのために必要なピース数

    //ＳＥ
    [Header("・条件が合わない時のＳＥ")]
    public AudioClip              m_NormalSe;         //条件時のＳＥ
    [Header("・タッチ成功時のＳＥ")]
    public AudioClip              m_UseSe;            //タッチ成功時のＳＥ
    [Header("・タッチ時に実行されるイベント")]
    public UnityEngine.Events.UnityEvent m_Events;            //条件良し時に行うイベント
    [Header("・タッチ時に実行されるイベント（非条件時）")]
    public UnityEngine.Events.UnityEvent m_FailEvents;        //条件を満たさない場合に行うイベント

    //選択ボタン切替え用
    protected BgChanger               m_BgChanger;

    private ItemManager               m_ItemManager;
    private eSTEP_LIST                m_eStep;
    /// <summary>
    /// Counted in frames, not seconds.
    /// </summary>
    private int                       m_FadeTime;
    private SpriteRenderer            m_Sprite;
    private CommonData                m_CommonData;

    // Start is called before the first frame update
    public virtual void Start()
    {
        m_ItemManager = FindObjectOfType<ItemManager>();
        // A BgChanger assigned before Start is kept; otherwise the first one found in the scene is
        // used.
        if (m_BgChanger == null)
        {
            m_BgChanger = FindObjectOfType<BgChanger>();
        }
        GameObject com = GameObject.FindGameObjectWithTag("Common");
        m_CommonData = com.GetComponent<CommonData>();
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        switch (m_eStep)
        {
            case eSTEP_LIST.FADE_START:
                m_FadeTime = 5;
                m_eStep = eSTEP_LIST.FADE_WAIT;
                break;
            case eSTEP_LIST.FADE_WAIT:
                // The fade is frame-based: as m_FadeTime goes 5, 4, 3, 2, 1, 0 the alpha is 1.0,
                // 0.8, 0.6, 0.4, 0.2, 0.0. At -1 the step moves to FADE_END, and the object is
                // destroyed on the frame after that.
                float d = m_FadeTime / 5.0f;
                if (d < 0.0f)
                {
                    d = 0.0f;
                }
                
                Color col = m_Sprite.color;
                col.a = d;
                m_Sprite.color = col;

                m_FadeTime--;
                if(m_FadeTime < 0)
                {
                    m_eStep = eSTEP_LIST.FADE_END;
                }
                break;
            case eSTEP_LIST.FADE_END:
                Destroy(this.gameObject);
                m_eStep = eSTEP_LIST.NONE;
                break;
        }
    }

    /// <summary>
    /// 条件チェック
    /// </summary>
    /// <returns></returns>
    protected bool IsCheck()
    {
        // IsCheck returns true when there is no ItemManager. Otherwise the selected item must
        // match m_UseItem's type, if one is set, and the piece count must reach m_CatNum. It can
        // use up the item, so it should run once per click.
        bool ans = true;

        if(m_ItemManager != null)
        {
            //アイテムあってる？
            if (m_UseItem != null)
            {
                // For example, with m_CatNum 3 and a count of 2, the right item still fails below
                // and is not used up.
                ItemData item = m_ItemManager.GetSelect();
                if (item && item.m_Type == m_UseItem.m_Type)
                {
                    // The matching item is used up only when the piece count below passes too.
                    if (m_CatNum <= m_ItemManager.GetCatNum())
                    {
                        m_ItemManager.UseItem(item);
                        // Called on the used item with a null event.
                        item.OnPointerExit(null);
                    }
                    ans = true;
                }
                else
                {
                    ans = false;
                }
            }
            else
            {
                ans = true;
            }

            //ピースOK？
            if (m_CatNum > m_ItemManager.GetCatNum())
            {
                // The piece test runs even when no item is required.
                ans = false;
            }
        }

        return ans;
    }

    //クリックされた
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        // While the background is changing, the click is dropped entirely, with no fail SE and no
        // fail events.
        if (m_BgChanger && m_BgChanger.IsChange())
        {
            return;
        }

        //条件チェック
        bool ans = IsCheck();

        //音付けたり、イベントどうするか
        if (ans)
        {
            ExecEvent();
        }
        else
        {
            if (m_NormalSe)
            {
                SoundManager.Instance.PlaySE(m_NormalSe, 0.0f);
            }
            // The fail events run even when there is no fail SE.
            m_FailEvents.Invoke();
        }
    }

    /// <summary>
    /// アイテム発行後のイベント
    /// </summary>
    protected void ExecEvent()
    {
        // Part changes, show/hide lists and item gains need an ItemManager; the background switch
        // and this object's own state do not.
        if (m_ItemManager != null)
        {
            //ｵﾌﾞｼﾞｪｸﾄ消すのだけしときます
            if (m_UsePart)
            {
                switch (m_UseState)
                {
                    case ePART_STATE_LIST.VISIBLE:
                        m_UsePart.SetActive(true);
                        break;
                    case ePART_STATE_LIST.HIDDEN:
                        m_UsePart.SetActive(false);
                        break;
                    case ePART_STATE_LIST.DELETE:
                        Destroy(m_UsePart);
                        break;
                }
            }

            //背景が設定されてないか即時切り替えなら、ここで消す
            if (m_ChangeBg == null || m_eBGChangeType == eBGCHANGE_TYPE_LIST.INSTANT)
            {
                // With a background set and FADE chosen, these lists go to BgChanger.Change below
                // instead of being applied here.
                foreach(GameObject eraseObj in m_UseErasePartObj)
                {
                    if (eraseObj)
                    {
                        eraseObj.SetActive(false);
                    }
                }
                foreach (GameObject visibleObj in m_UseVisiblePartObj)
                {
                    if (visibleObj)
                    {
                        visibleObj.SetActive(true);
                    }
                }
            }

            //アイテム獲得？
            if (m_GetItem != null)
            {
                // The gained item is added with false, the item-get SE plays, and m_GetPart is
                // removed.
                m_ItemManager.AddItem(m_GetItem, false);
                SoundManager.Instance.PlaySE(SoundManager.eTYPE.GET_ITEM, 0.0f);

                if (m_GetPart)
                {
                    Destroy(m_GetPart);
                }
            }
        }

        //bgのモード変更
        if (m_BgChanger && m_ChangeBg && (m_ItemManager == null || m_CatNum <= m_ItemManager.GetCatNum()))
        {
            //切り替え種類
            if(m_eBGChangeType == eBGCHANGE_TYPE_LIST.FADE)
            {
                // Reached only with a BgChanger and m_ChangeBg, and only when the piece count is
                // met or there is no ItemManager. This repeats the piece test because subclasses
                // can call ExecEvent without IsCheck.
                m_BgChanger.Change(m_ChangeBg, m_UseVisiblePartObj, m_UseErasePartObj);
            }
            else
            {
                // The instant switch takes no erase and show lists; they were applied above.
                m_BgChanger.InstantChange(m_ChangeBg);
            }
        }

        switch (m_ThisState)
        {
            case eTHIS_STATE_LIST.HIDDEN:
                // Disabling the Collider2D stops further clicks from reaching this object while it
                // stays visible.
                Collider2D col = this.gameObject.GetComponent<Collider2D>();
                col.enabled = false;
                break;
            // Unity defers Destroy until the end of the frame, so the SE and m_Events below still
            // run.
            case eTHIS_STATE_LIST.DELETE:
                //値の破棄
                Destroy(this.gameObject);
                break;
            case eTHIS_STATE_LIST.FADE_DELETE:
                // The fade needs a SpriteRenderer; without one the object is destroyed at once.
                m_Sprite = GetComponent<SpriteRenderer>();
                if(m_Sprite)
                {
                    m_eStep = eSTEP_LIST.FADE_START;
                }
                else
                {
                    Destroy(this.gameObject);
                }
                break;
        }

        if(m_UseSe)
        {
            SoundManager.Instance.PlaySE(m_UseSe, 0.0f);
        }

        // The events are invoked last, after every other change.
        m_Events.Invoke();

    }
}
