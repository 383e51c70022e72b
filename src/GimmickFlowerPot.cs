/*
 * Pot-swapping puzzle. Each big pot slot shows a texture, and m_PosList records which texture
 * index is in each slot, starting from the arrangement of sprites on the mini pots. Clicking a pot
 * swaps it with the next one, wrapping from last to first. Update slides both objects past each
 * other, then snaps them back and swaps their sprites and the mini pot sprites instead, so the
 * objects never change slots. It is solved when every slot holds its own index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GimmickFlowerPot : GimmickBase, IPointerClickHandler
{
    [Header("・前画面の植木リスト")]
    public List<SpriteRenderer> m_MiniPotList;

    [Header("・前画面の植木用テクスチャ")]

    public List<Sprite> m_MiniPotSpriteList;

    [Header("・植木リスト")]
    public List<GameObject> m_PotList;

    [Header("・移動速度")]
    public float m_MoveTime;

    private enum ePOTSTEP_LIST
    {
        NONE,
        START,
        WAIT,
        END,
    }

    /// <summary>
    /// START captures positions, WAIT animates, END commits the swap; only NONE accepts clicks.
    /// </summary>
    ePOTSTEP_LIST m_ePotStep;

    int m_NowIndex;
    int m_NextIndex;

    Vector3 m_StartPos;

    Vector3 m_NextPos;

    float m_PotTime;

    /// <summary>
    /// Starting texture index per slot, read from the mini pot sprites.
    /// </summary>
    List<int> m_InitPosList = new List<int>();

    /// <summary>
    /// Each pot's sprite at Start, indexed by texture number; m_PosList values index this list and
    /// m_MiniPotSpriteList in parallel.
    /// </summary>
    List<Sprite> m_TexList = new List<Sprite>();

    List<SpriteRenderer> m_RenderList = new List<SpriteRenderer>();

    List<int> m_PosList = new List<int>();

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();

        for(int i=0;i<m_PotList.Count;i++)
        {
            var renderer = m_PotList[i].GetComponent<SpriteRenderer>();

            m_RenderList.Add(renderer);

            m_TexList.Add(renderer.sprite);
        }

        foreach(var rend in m_MiniPotList)
        {
            // Every mini pot sprite has to appear in m_MiniPotSpriteList, since this result is
            // used as a texture index.
            int value = m_MiniPotSpriteList.IndexOf(rend.sprite);

            m_InitPosList.Add(value);
        }

        // m_MiniPotList needs at least as many entries as m_PotList.
        for(int i=0; i<m_RenderList.Count;i++)
        {
            int initPos = m_InitPosList[i];

            m_RenderList[i].sprite = m_TexList[initPos];
            m_PosList.Add(m_InitPosList[i]);
        }
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();

        switch(m_ePotStep)
        {

            case ePOTSTEP_LIST.START:

                m_StartPos = m_PotList[m_NowIndex].transform.localPosition;
                m_NextPos = m_PotList[m_NextIndex].transform.localPosition;
                m_PotTime = m_MoveTime;

                m_ePotStep = ePOTSTEP_LIST.WAIT;

                break;

            case ePOTSTEP_LIST.WAIT:

                m_PotTime -= Time.deltaTime;

                if(m_PotTime < 0)
                {
                    m_ePotStep = ePOTSTEP_LIST.END;
                }
                else
                {
                    // Example: with m_MoveTime 0.5 and 0.3 remaining, t is 0.4, so each pot is 40%
                    // of the way to the other's place.
                    float t = 1.0f - m_PotTime / m_MoveTime;

                    m_PotList[m_NowIndex].transform.localPosition = Vector3.Lerp(m_StartPos, m_NextPos, t);

                    m_PotList[m_NextIndex].transform.localPosition = Vector3.Lerp(m_NextPos, m_StartPos, t);

                    // The two different z values keep the moving pots layered apart while they
                    // overlap.
                    m_PotList[m_NowIndex].transform.SetLocalPositionZ(-5);
                    m_PotList[m_NextIndex].transform.SetLocalPositionZ(-0.1f);
                }

                break;

            case ePOTSTEP_LIST.END:

                // Both objects return to their own slots; the visible swap comes from exchanging
                // sprites in ChangeTex.
                m_PotList[m_NowIndex].transform.localPosition = m_StartPos;
                m_PotList[m_NextIndex].transform.localPosition = m_NextPos;

                ChangeTex(m_NowIndex, m_NextIndex);

                m_ePotStep = ePOTSTEP_LIST.NONE;

                break;
        }
    }

    override protected bool IsSuc()
    {
        bool ret = true;

        for(int i=0; i< m_PosList.Count; i++)
        {
             if(m_PosList[i] != i)
             {
                ret = false;
                break;
             }
        }

        return ret;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (m_ePotStep == ePOTSTEP_LIST.NONE)
        {
            for (int i = 0; i < m_PotList.Count; i++)
            {
                if (m_PotList[i] == eventData.pointerEnter)
                {
                    // Example: with four pots, clicking index 3 pairs it with index 0.
                    int target = (i + 1) % m_PotList.Count;

                    m_NowIndex = i;
                    m_NextIndex = target;
                    m_ePotStep = ePOTSTEP_LIST.START;

                    SoundManager.Instance.PlaySE(m_TouchSe);

                    break;
                }
            }
        }
    }

    /// <summary>
    /// Swaps the texture indexes of two slots, then reapplies both the big and the mini sprites
    /// from them.
    /// </summary>
    void ChangeTex(int pos1, int pos2)
    {
        var value1 = m_PosList[pos1];
        var value2 = m_PosList[pos2];

        m_PosList[pos1] = value2;
        m_PosList[pos2] = value1;

        m_RenderList[pos1].sprite = m_TexList[value2];
        m_RenderList[pos2].sprite = m_TexList[value1];

        m_MiniPotList[pos1].sprite = m_MiniPotSpriteList[value2];
        m_MiniPotList[pos2].sprite = m_MiniPotSpriteList[value1];
    }
}
