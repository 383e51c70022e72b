/*
 * Slider lock puzzle: each click moves a button one of four steps to a lower y, wrapping back to
 * the first step, and moves its mini copy to the matching step. It is solved when every step index
 * equals its entry in m_AnsPosList, after which clicks are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GimmickSlideBox : GimmickBase, IPointerClickHandler
{
    public List<GameObject> m_ButtonList;

    public List<GameObject> m_MiniButtonList;

    [Header("・鍵動作時ＳＥ")]
    public AudioClip m_MoveSe;

    /// <summary>
    /// Local y for each step of the big buttons; m_MiniPosTable holds the mini buttons' matching
    /// values.
    /// </summary>
    float[] m_PosTable = new float[]
    { 
        0.555f,-0.095f, -0.745f, -1.395f
    };

    float[] m_MiniPosTable = new float[]
    {
        -0.85f, -1.23f, -1.61f, -2.0f
    };

    public List<int> m_AnsPosList;

    List<int> m_PosList = new List<int>();

    public override void Start()
    {
        base.Start();

        for(int i=0; i < m_ButtonList.Count; i++)
        {
            m_PosList.Add(0);
        }
    }

    override protected bool IsSuc()
    {
        bool ret = true;

        for(int i=0;i < m_AnsPosList.Count; i++)
        {
            if(m_AnsPosList[i] != m_PosList[i])
            {
                ret = false;
                break;
            }
        }

        return ret;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if(!IsSuc())
        {
            for(int i = 0;i< m_ButtonList.Count; i++)
            {
                if(m_ButtonList[i] == eventData.pointerEnter)
                {
                    // Example: a button at step 3 goes to step 0, back to y 0.555.
                    m_PosList[i] = (m_PosList[i] + 1) % 4;

                    int pos = m_PosList[i];

                    m_ButtonList[i].transform.SetLocalPositionY(m_PosTable[pos]);
                    m_MiniButtonList[i].transform.SetLocalPositionY(m_MiniPosTable[pos]);

                    SoundManager.Instance.PlaySE(m_MoveSe);
                    break;
                }
            }
        }
    }
}
