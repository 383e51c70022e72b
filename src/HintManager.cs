/*
 * Records reached checkpoints for a stage and keeps a hint state open only while the next
 * unreached checkpoint stays the same; SetState stores that checkpoint and GetState compares
 * against it.
 */
using System.Collections.Generic;
using UnityEngine;

public class HintManager : MonoBehaviour
{
    public enum eHINTSTATE_LIST
    {
        NONE,
        HINT1_OPEN,
        HINT2_OPEN
    }

    private eHINTSTATE_LIST m_eNowState;
    private List<int> m_NowCheckPointList = new List<int>();
	private List<string> m_MultiCheckPointList = new List<string>();

    public int m_StageNo { get; set; }
    public int m_OpenCheckPoint { get; set; }

    // Use this for initialization
    void Start ()
    {
        // A name ending in "07" gives stage 7; an ending that is not digits makes int.Parse throw.
        string str = gameObject.name.Substring(gameObject.name.Length - 2,2);
        m_StageNo = int.Parse(str);
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void Check(string point)
    {
		// Points shaped id_count_index complete only when indices 0 to count-1 have all arrived,
		// so "3_2_0" then "3_2_1" records checkpoint 3; other shapes are ignored.
		string[] parts = point.Split('_');
		if (parts.Length == 3)
		{
			m_MultiCheckPointList.Add(point);
			bool isMissing = false;
			for (int max = int.Parse(parts[1]), i = 0; i < max; i++)
			{
				int index = m_MultiCheckPointList.IndexOf(parts[0] + "_" + parts[1] + "_" + i.ToString());
				if (index < 0)
				{
					isMissing = true;
				}
			}
			if (!isMissing)
			{
				int id = int.Parse(parts[0]);
				Check(id);
			}
			
		}
	}

    public void Check(int point)
    {
        // Find returns 0 when the value is absent, so a positive point is added only once.
        int found = m_NowCheckPointList.Find(val =>
         {
             return (val == point);
         });
        if (found <= 0)
        {
            m_NowCheckPointList.Add(point);
        }
    }

    public int GetNowCheckPoint()
    {
        // Gives the smallest positive number not recorded, so {1, 2, 4} gives 3.
        for (int i = 0; i < m_NowCheckPointList.Count;i++)
        {
            int index = m_NowCheckPointList.IndexOf(i + 1);
            if (index < 0)
            {
                return (i+1);
            }
        }
        return (m_NowCheckPointList.Count+1);
    }

    public void SetState( eHINTSTATE_LIST eState )
    {
        m_eNowState = eState;
        m_OpenCheckPoint = GetNowCheckPoint();
    }

    public eHINTSTATE_LIST GetState()
    {
        if (m_OpenCheckPoint != GetNowCheckPoint())
        {
            m_eNowState = eHINTSTATE_LIST.NONE;
        }
        return m_eNowState;
    }
}
