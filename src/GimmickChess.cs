/*
 * Chess piece placement puzzle: the player clicks a piece to select it, then clicks a board square
 * to move it there, and the square's index is stored in the piece. The puzzle counts as solved
 * when each piece's square index equals its entry in m_AnsPosList, after which clicks are ignored.
 * Disabling the object sends every piece back to its start.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class GimmickChess : GimmickBase, IPointerClickHandler
{
    public List<ChessData> m_ChessDataList;

    public List<GameObject> m_PosColList;

    public List<int> m_AnsPosList;

    [Header("・選択時のＳＥ")]
    public AudioClip m_SelSe;

    [Header("・移動時のＳＥ")]
    public AudioClip m_MoveSe;

    [Header("・戻る")]
    public GameObject m_BackObj;

    [Header("・チェックリスト")]
    public List<GameObject> m_CheckList;

    ChessData m_NowSelectChess;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Answer entry i is compared with piece i, so m_ChessDataList needs at least as many pieces as
    /// there are answers; an empty answer list counts as solved.
    /// </summary>
    override protected bool IsSuc()
    {
        bool ret = true;

        //同じインデックスの要素同士でまとめる
        var query = m_AnsPosList.Select((value, index) => new { value, index });

        //要素数の違う配列同士を比較する時はインデックスを使用する方法
        foreach (var ans in query)
        {
            if(ans.value != m_ChessDataList[ans.index].m_Pos)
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

        foreach(var data in m_ChessDataList)
        {
            if (data.IsHitCheck(eventData.pointerEnter))
            {
                // Selecting another piece first deselects the old one; since it is selected,
                // toggling sets it to false.
                if (m_NowSelectChess && m_NowSelectChess != data)
                {
                    m_NowSelectChess.SetSelect(!m_NowSelectChess.m_IsSelect);
                }

                // Clicking the piece that is already selected deselects it.
                if (data.m_IsSelect)
                {
                    m_NowSelectChess = null;

                    SoundManager.Instance.PlaySE(m_MoveSe);
                }
                else
                {
                    m_NowSelectChess = data;

                    SoundManager.Instance.PlaySE(m_SelSe);
                }

                data.SetSelect(!data.m_IsSelect);
                break;
            }
        }

        var query = m_PosColList.Select((value, index) => new { value, index });

        foreach (var square in query)
        {
            if (square.value == eventData.pointerEnter)
            {
                if(m_NowSelectChess)
                {
                    // Example: clicking the fourth square stores 3, which IsSuc then compares with
                    // that piece's answer.
                    m_NowSelectChess.m_Pos = square.index;

                    m_NowSelectChess.SetPosition(square.value.transform.position);

                    m_NowSelectChess.SetSelect(false);

                    m_NowSelectChess = null;

                    SoundManager.Instance.PlaySE(m_MoveSe);
                }
                break;
            }
        }
    }

    public void OnDisable()
    {
        foreach(var data in m_ChessDataList)
        {
            data.ResetPos();
        }
    }

    /// <summary>
    /// Hides the back object once every check object is active; an empty m_CheckList also hides it.
    /// </summary>
    public void CheckBoard()
    {
        bool ret = true;

        foreach(var check in m_CheckList)
        {
            if(!check.activeSelf)
            {
                ret = false;
                break;
            }
        }

        if(ret)
        {
            m_BackObj.SetActive(false);
        }
    }
}
