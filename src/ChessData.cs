/*
 * Holds one chess piece as two objects, a normal one and a selected one, with only one of them
 * active at a time. It records which board square the piece sits on, with -1 meaning none, and can
 * return both objects to where the normal one started.
 */
using UnityEngine;

public class ChessData : MonoBehaviour
{
    public GameObject m_Object;
    public GameObject m_SelObject;
    public bool m_IsSelect;

    public int m_Pos;

    Vector3 m_InitPos;

    // Start is called before the first frame update
    void Start()
    {
        m_Pos = -1;

        m_InitPos = m_Object.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetSelect(bool isSelect)
    {
        m_IsSelect = isSelect;

        m_Object.SetActive(!m_IsSelect);
        m_SelObject.SetActive(m_IsSelect);
    }

    public bool IsHitCheck(GameObject obj)
    {
        return m_Object == obj || m_SelObject == obj;
    }

    /// <summary>
    /// Only x and y change, so each object keeps its own z.
    /// </summary>
    public void SetPosition(Vector3 pos)
    {
        m_Object.transform.SetPositionX(pos.x);
        m_Object.transform.SetPositionY(pos.y);

        m_SelObject.transform.SetPositionX(pos.x);
        m_SelObject.transform.SetPositionY(pos.y);
    }

    public void ResetPos()
    {
        m_Object.transform.position = m_InitPos;
        m_SelObject.transform.position = m_InitPos;

        m_Pos = -1;

        SetSelect(false);
    }
}
