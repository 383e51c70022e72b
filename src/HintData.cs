/*
 * One check point's number and its three hint texts.
 */
using UnityEngine;

public class HintData
{
    public int m_CheckPoint { get; set; }
    public string m_Hint1 { get; set; }
    public string m_Hint2 { get; set; }
    public string m_Hint3 { get; set; }
}
