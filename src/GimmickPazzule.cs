/*
 * Sliding tile puzzle on a 3x3 grid. m_PosList holds, for each cell in row-major order, the index
 * into m_SpriteList of the tile there, with -1 for the empty cell. Clicking a tile next to the
 * empty cell slides its object toward that cell in Update, then snaps it back and moves the value
 * in m_PosList. ChangeTex then redraws the puzzle and both copies held in m_InitList and
 * m_MiniInitList. The reset button restores the layout from m_InitSpriteList, and the puzzle is
 * solved when the first eight cells hold 0 to 7 in order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GimmickPazzule : GimmickBase, IPointerClickHandler
{
    [Header("・パズルピースの場所")]
    public List<GameObject> m_PazzuleList;

    [Header("・パズルピースのテクスチャ")]
    public List<Sprite> m_SpriteList;

    public List<Sprite> m_InitSpriteList;

    [Header("・移動速度")]
    public float m_MoveTime;

    [Header("・パズル動作時ＳＥ")]

    public AudioClip m_MoveSe;

    [Header("・リセットボタン")]

    public GameObject m_ResetButton;

    private enum eDIR_LIST
    {
        UP,
        DOWN,
        LEFT,
        RIGHT,
        MAX,
    }


    private enum ePZLSTEP_LIST
    {
        NONE,
        START,
        WAIT,
        END,
    }

    /// <summary>
    /// START finds the empty neighbour, WAIT animates and END commits; clicks only work in NONE.
    /// </summary>
    private ePZLSTEP_LIST m_ePazzuleStep;

    public List<SpriteRenderer> m_InitList = new List<SpriteRenderer>();
    public List<SpriteRenderer> m_MiniInitList = new List<SpriteRenderer>();

    List<SpriteRenderer> m_RendererList = new List<SpriteRenderer>();

    /// <summary>
    /// Indexed [row y, column x]; cell number pos maps to x = pos % 3 and y = pos / 3.
    /// </summary>
    int[,] m_PosList = new int[,] { { 0, 1, 2 }, { 3, 4, 5 }, { 6, 7, -1 } };

    int m_NowIndex;

    Vector3 m_StartPos;

    Vector3 m_NextPos;

    float m_PazzuleTime;
    public void Awake()
    {
        foreach (GameObject obj in m_PazzuleList)
        {
            m_RendererList.Add(obj.GetComponent<SpriteRenderer>());
        }

        // When an object tagged Common exists, its CommonData changes the reset button's sprite
        // using the given texture folder.
        var commonObj = GameObject.FindGameObjectWithTag("Common");
        if (commonObj)
        {
            var common = commonObj.GetComponent<CommonData>();
        
            common.ChangeSpriteTex("Textures/icon/", m_ResetButton);

        }
    }
    public override void Start()
    {
        base.Start();

        InitPazzule();
    }

    public override void Update()
    {
        base.Update();

        switch(m_ePazzuleStep)
        {
            case ePZLSTEP_LIST.START:

                int next = CheckNextPos(m_NowIndex);

                if(next >= 0)
                {
                    m_StartPos = m_PazzuleList[m_NowIndex].transform.localPosition;
                    m_NextPos = m_PazzuleList[next].transform.localPosition;
                    m_PazzuleTime = m_MoveTime;

                    m_ePazzuleStep = ePZLSTEP_LIST.WAIT;
                }

                break;

            case ePZLSTEP_LIST.WAIT:

                m_PazzuleTime -= Time.deltaTime;

                if(m_PazzuleTime<0)
                {
                    m_ePazzuleStep = ePZLSTEP_LIST.END;
                }
                else
                {
                    // Only the clicked tile object moves; the empty cell shows no sprite.
                    float t = 1.0f - m_PazzuleTime / m_MoveTime;
                    m_PazzuleList[m_NowIndex].transform.localPosition = Vector3.Lerp(m_StartPos, m_NextPos, t);
                }

                break;

            case ePZLSTEP_LIST.END:

                // The tile snaps back before ChangePos and ChangeTex, so the sprite change, not
                // the object, shows the move.
                m_PazzuleList[m_NowIndex].transform.localPosition = m_StartPos;

                ChangePos(m_NowIndex);
                ChangeTex();

                m_ePazzuleStep = ePZLSTEP_LIST.NONE;

                break;
        }
    }
    public void OnEnable()
    {

    }

    override protected bool IsSuc()
    {
        bool ret = true;

        int value = 0;

        // A foreach over a 2D array walks it row-major, so cells are compared with 0 to 7 and the
        // loop stops before the last cell, whose value is not checked.
        foreach(var cell in m_PosList)
        {
            if(cell!=value)
            {
                ret = false;
            }

            value++;

            if(value>=8)
            {
                break;
            }
        }

        return ret;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if(m_ePazzuleStep == ePZLSTEP_LIST.NONE)
        {
           if(IsSuc() == false)
           {
                if(m_ResetButton == eventData.pointerEnter)
                {
                    InitPazzule();
                    
                    return;
                }

                // GetTouchPos returns -1 for anything not in m_PazzuleList, and CheckNextPos then
                // returns -1 as well.
                int pos = GetTouchPos(eventData.pointerEnter);

                int check = CheckNextPos(pos);

                if (check >= 0)
                {
                    int x = pos % 3;
                    int y = pos / 3;

                    var value = m_PosList[y, x];
                    if (value >= 0)
                    {
                        m_NowIndex = pos;
                        m_ePazzuleStep = ePZLSTEP_LIST.START;

                        SoundManager.Instance.PlaySE(m_MoveSe);
                    }
                }
            }
        }
    }

    int GetTouchPos(GameObject obj)
    {
        int ret = -1;

        for(int i=0;i<m_PazzuleList.Count;i++)
        {
            if(m_PazzuleList[i] == obj)
            {
                ret = i;
                break;
            }
        }
        return ret;
    }

    void ChangeTex()
    {
        // m_PazzuleList, m_InitList and m_MiniInitList each need nine entries, one per cell; the
        // empty cell gets a null sprite.
        for(int i = 0;i<9;i++)
        {
            int x = i % 3;
            int y = i / 3;

            var value = m_PosList[y, x];

            if (value>=0)
            {
                m_RendererList[i].sprite = m_SpriteList[value];

                m_InitList[i].sprite = m_SpriteList[value];

                m_MiniInitList[i].sprite = m_SpriteList[value];
            }
            else
            {
                m_RendererList[i].sprite = null;

                m_InitList[i].sprite = null;

                m_MiniInitList[i].sprite = null;
            }
        }
    }

    void ChangePos(int pos)
    {

        int x = pos % 3;
        int y = pos / 3;

        int ret = CheckNextPos(pos);

        if(ret>=0)
        {
            // Example: with the empty cell at 8, moving pos 5 copies its value to [2,2] and sets
            // [1,2] to -1.
            m_PosList[ret / 3, ret % 3] = m_PosList[y, x];
            m_PosList[y, x] = -1;
        }
    }

    int CheckNextPos(int pos)
    {
        int ret = -1;

        if(pos >=0)
        {
            // Directions are tried in the order up, down, left, right, and the first empty
            // neighbour is returned.
            for (var dir = eDIR_LIST.UP; dir < eDIR_LIST.MAX; dir++)
            {
                int x = pos % 3;
                int y = pos / 3;

                switch (dir)
                {
                    case eDIR_LIST.UP:
                        y--;
                        break;

                    case eDIR_LIST.DOWN:
                        y++;
                        break;

                    case eDIR_LIST.LEFT:
                        x--;
                        break;

                    case eDIR_LIST.RIGHT:
                        x++;
                        break;
                }

                // Casting to uint turns -1 into a huge value, so one comparison rejects both
                // edges.
                if ((uint)x < 3 && (uint)y < 3)
                {
                    var value = m_PosList[y, x];
                    if (value == -1)
                    {
                        // Example: pos 5 is x 2, y 1; up reaches cell 2, which holds a tile, then
                        // down reaches cell 8, which is empty at start, so 8 is returned.
                        ret = y * 3 + x;
                        break;
                    }
                }
            }
        }

        return ret;
    }

    void InitPazzule()
    {
        int i = 0;

        // Tiles are laid out in list order; a sprite not found in m_SpriteList gives -1, which
        // also marks that cell as empty.
        foreach(var tex in m_InitSpriteList)
        {
            int value = m_SpriteList.IndexOf(tex);

            int x = i % 3;
            int y = i / 3;

            m_PosList[y, x] = value;

            i++;
        }

        // The bottom-right cell is always emptied, whatever the ninth sprite was.
        m_PosList[2, 2] = -1;

        ChangeTex();
    }
}
