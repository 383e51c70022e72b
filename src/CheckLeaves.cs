using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CheckLeaves : MonoBehaviour
{
    public List<GameObject> m_LeaveList;

    [Header("・落ち葉全部消えた時に消えるObj")]
    public List<GameObject> m_EraseObj;


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        bool enable = true;

        // Destroyed leaves compare as false, so an all-destroyed or empty list hides every object
        // in m_EraseObj.
        foreach(var obj in m_LeaveList)
        {
            if(obj)
            {
                enable = false;
                break;
            }
        }

        if(enable)
        {
            foreach(var obj in m_EraseObj)
            {
                obj.SetActive(false);
            }
        }
    }
}
