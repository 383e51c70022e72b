/*
 * Keeps the count of collected cat pieces and builds their picture, placing one piece object on
 * the cat base for each Add and updating two number displays. SetMax must set the total before the
 * completion checks mean anything, since the total starts at zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class CatPieceManager : MonoBehaviour
{
    private int m_Max = 0;

    [Header("・ピース現在所持数")]
    public int m_NowNum = 0;

    [Header("・猫下地")]
    public GameObject m_CatBase;

    [Header("・獲得ピースリスト")]
    public List<GameObject> m_PieceList;

    //5枚必要な場合は４はこれ
    [Header("・特殊獲得ピース（５枚用の４番め）")]
    public GameObject m_Piece4;

    //数値
    [Header("・ピースの数字")]
    public NumTex m_MaxPieceNum;

    //数値
    [Header("・ピースの数字")]
    public NumTex m_NowPieceNum;



    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// シーンに落ちている猫獲得ピースを追加する
    /// </summary>
    public void Add(int no)
    {
        GameObject pieceObj = null;
        
        // With a total of five, index 3 uses the separate fourth-piece object instead of the list
        // entry. For example, SetNumMax with 5 adds list entries 0, 1, 2 and 4 plus m_Piece4.
        if (m_Max == 5 && no == 3)
        {
            pieceObj = m_Piece4;
        }
        else
        {
            pieceObj = m_PieceList[no];
        }

        GameObject inspiece = Instantiate(pieceObj);
        // Keeps the world position while parenting, then sets only the local depth to -0.2.
        inspiece.transform.SetParent(m_CatBase.transform, true);
        inspiece.transform.SetLocalPositionZ(-0.2f);

        m_NowNum++;
        m_NowPieceNum.SetNo(m_NowNum);

    }

    /// <summary>
    /// 表示する最大数を設定する
    /// </summary>
    /// <param name="num"></param>
    public void SetMax(int num)
    {
        m_Max = num;
        m_MaxPieceNum.SetNo(m_Max);
    }

    /// <summary>
    /// デバッグ用にピース数マックスを表示する
    /// </summary>
    public void SetNumMax()
    {
        for (int i = 0; i < m_Max; i++)
        {
            Add(i);
        }
    }

    /// <summary>
    /// 全部集めてるか
    /// </summary>
    public bool IsGetAllPiece()
    {
        return (m_Max == m_NowNum);
    }

    /// <summary>
    /// 残り１つか
    /// </summary>
    public bool IsGetLast1Piece()
    {
        // True when exactly one piece is missing, for example 4 of 5.
        return (m_Max == m_NowNum + 1);
    }



}
