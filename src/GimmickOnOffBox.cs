/*
 * Grid puzzle in which each of up to six buttons flips a whole row or column of cells between two
 * sprites. State lives in m_InputList, one flag per cell, true when the cell shows the second
 * sprite. The flags are first read from the sprites and, after every press, written back to all
 * cells. The puzzle is solved when the flags match m_AnswerList, after which clicks are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GimmickOnOffBox : GimmickBase, IPointerClickHandler
{
    public List<GameObject> m_ButtonList;

    public List<SpriteRenderer> m_RenderList;

    public List<Sprite> m_SpriteList;

    public List<SpriteRenderer> m_Row1List;

    public List<SpriteRenderer> m_Row2List;

    public List<SpriteRenderer> m_Row3List;

    public List<SpriteRenderer> m_Col1List;

    public List<SpriteRenderer> m_Col2List;

    public List<SpriteRenderer> m_Col3List;

    public List<bool> m_AnswerList;

    List<bool> m_InputList = new List<bool>();

    public override void Start()
    {
        base.Start();

        for(int i=0;i< m_RenderList.Count;i++)
        {
            // A cell counts as on when its sprite differs from m_SpriteList[0].
            m_InputList.Add(m_RenderList[i].sprite != m_SpriteList[0]);
        }
    }

    override protected bool IsSuc()
    {
        bool ret = true;

        // Only the first m_AnswerList.Count cells are checked; an empty list counts as solved.
        for(int i=0;i<m_AnswerList.Count;i++)
        {
            if(m_AnswerList[i] != m_InputList[i])
            {
                ret = false;

                break;
            }
        }

        return ret;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if(IsSuc())
        {
            return;
        }

        for(int i=0;i<m_ButtonList.Count;i++)
        {
            if(m_ButtonList[i] == eventData.pointerEnter)
            {
                // Buttons 0 to 2 flip rows 1 to 3 and buttons 3 to 5 flip columns 1 to 3; a button
                // at a higher index only plays the sound.
                switch(i)
                {
                    case 0:
                        InputExec(m_Row1List);
                        break;
                    case 1:
                        InputExec(m_Row2List);
                        break;
                    case 2:
                        InputExec(m_Row3List);
                        break;
                    case 3:
                        InputExec(m_Col1List);
                        break;
                    case 4:
                        InputExec(m_Col2List);
                        break;
                    case 5:
                        InputExec(m_Col3List);
                        break;
                }


                SoundManager.Instance.PlaySE(m_TouchSe);

                break;
            }
        }
    }

    void InputExec(List<SpriteRenderer> list)
    {

        // Each renderer in the line is looked up in m_RenderList and its flag is flipped, so a
        // cell lying in both a row and a column returns to its state after both are pressed.
        foreach(var data in list)
        {
            for(int i=0;i<m_RenderList.Count;i++)
            {
                if(m_RenderList[i] == data)
                {
                    m_InputList[i] = !m_InputList[i];
                    break;
                }
            }
        }
        ChangeTex();
    }


    void ChangeTex()
    {
        for(int i = 0;i<m_RenderList.Count;i++)
        {
            if(m_InputList[i])
            {
                m_RenderList[i].sprite = m_SpriteList[1];
            }
            else
            {
                m_RenderList[i].sprite = m_SpriteList[0];
            }
        }
    }
}
