/*
 * Lets the player cut away vine objects by clicking them, optionally only while a required item is
 * selected in the item manager. A click on a listed vine spends the selected item, starts that
 * vine's cut animation, plays the cut sound and hides the back button, then waits in WAIT. Once
 * AnimEndIvy is called the step moves to END, and the next Update removes and destroys that vine
 * and shows the back button again, returning to NONE so another vine can be cut.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CheckIvy : MonoBehaviour, IPointerClickHandler
{
    [Header("・使用するアイテム")]
    public ItemData m_UseItem;

    public List<GameObject> m_IvyList;

    [Header("・戻るボタン")]
    public GameObject m_BackButton;

    [Header("・カット時ＳＥ")]

    public AudioClip m_CutSe;

    /// <summary>
    /// Found once in Start; when none exists the item requirement is skipped and every click on a
    /// vine counts.
    /// </summary>
    ItemManager m_ItemManager;

    private enum eSTEP_LIST
    {
        NONE,
        WAIT,
        END,
    }

    /// <summary>
    /// NONE accepts clicks, WAIT blocks them until AnimEndIvy is called, and END is consumed by a
    /// single Update.
    /// </summary>
    eSTEP_LIST m_eStep;

    GameObject m_NowAnimObj;

    BgChanger m_BgChanger;

    // Start is called before the first frame update
    void Start()
    {
        m_ItemManager = UnityEngine.Object.FindObjectOfType<ItemManager>();

        if(m_BgChanger == null)
        {
            m_BgChanger = FindObjectOfType<BgChanger>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        switch (m_eStep)
        {
            case eSTEP_LIST.WAIT:
                break;

            case eSTEP_LIST.END:

                // Removing before Destroy keeps destroyed entries out of the list, so later Find
                // calls cannot match them.
                m_IvyList.Remove(m_NowAnimObj);

                Destroy(m_NowAnimObj);

                m_NowAnimObj = null;

                m_BackButton.SetActive(true);

                m_eStep = eSTEP_LIST.NONE;
                break;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks are ignored while the background changer reports a change.
        if(m_BgChanger && m_BgChanger.IsChange())
        {
            return;
        }

        if(m_eStep == eSTEP_LIST.NONE)
        {
            bool enable = true;

            if(m_ItemManager != null)
            {
                if(m_UseItem !=null)
                {
                    var select = m_ItemManager.GetSelect();
                    // The item is only checked here; it is used up below, once the click hits a
                    // vine.
                    if (select && select.m_Type == m_UseItem.m_Type)
                    {
                        enable = true;
                    }
                    else
                    {
                        enable = false;
                    }
                }
                else
                {
                    enable = true;
                }
            }

            if(enable)
            {
                // pointerEnter is the object under the pointer; a click on anything outside
                // m_IvyList finds nothing and leaves the step at NONE.
                var data = m_IvyList.Find((val) => { return val == eventData.pointerEnter; });

                if (data)
                {
                    if (m_ItemManager != null && m_UseItem != null)
                    {
                        m_ItemManager.UseItem(m_ItemManager.GetSelect());
                    }

                    Animator anim = data.GetComponent<Animator>();

                    anim.SetTrigger("CutTrigger");

                    m_NowAnimObj = data;

                    SoundManager.Instance.PlaySE(m_CutSe);

                    m_BackButton.SetActive(false);

                    m_eStep = eSTEP_LIST.WAIT;
                }
            }
        }
    }

    public void AnimEndIvy()
    {
        // A call outside WAIT is ignored, so the cleanup cannot run with no vine pending.
        if (m_eStep == eSTEP_LIST.WAIT)
        {
            m_eStep = eSTEP_LIST.END;
        }
    }
}
