/*
 * Clock puzzle with one button for the hour hand and one for the minute hand. Each press adds one
 * to a counter and redraws every hand from the initial time plus the counters, with the minute
 * hand moving five minutes per press. The puzzle is solved when both counters, taken modulo 12,
 * equal the configured press counts, and further presses are then ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GimmickClockRot : GimmickBase, IPointerClickHandler
{
    [Header("・ボタン（時間）")]
    public GameObject m_ButtonHour;

    [Header("・ボタン（分）")]
    public GameObject m_ButtonMinute;

    [Header("・時間スイッチアニメ")]
    public Animator m_HourAnimator;

    [Header("・分スイッチアニメ")]
    public Animator m_MinuteAnimator;

    [Header("・初期時間")]
    public int m_InitHour;

    [Header("・初期分")]
    public int m_InitMinute;

    [Header("・赤時計か")]
    public bool m_IsRed;

    [Header("・短針リスト")]
    public List<GameObject> m_HourHandList;

    [Header("・長針リスト")]
    public List<GameObject> m_MinuteHandList;

    [Header("・時間ボタンを押す最短回数")]
    public int m_AnsHour;

    [Header("・分ボタンを押す最短回数")]
    public int m_AnsMinute;

    /// <summary>
    /// Counts presses on the hour button since Start; it is never reset here.
    /// </summary>
    int m_HourNum;

    int m_MinuteNum;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();

        SetClock(m_InitHour, m_InitMinute);
    }

    override protected bool IsSuc()
    {
        // Example: with m_AnsHour 3, the 3rd or the 15th hour press satisfies the hour half.
        return (m_HourNum % 12 == m_AnsHour) && (m_MinuteNum % 12 == m_AnsMinute);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!IsSuc())
        {
            if (eventData.pointerEnter == m_ButtonHour)
            {
                m_HourNum++;

                // Example: an initial 2:10 with two hour presses and one minute press redraws as
                // hour 4, minute 15.
                SetClock(m_InitHour + m_HourNum, m_InitMinute + m_MinuteNum * 5);

                SoundManager.Instance.PlaySE(m_TouchSe);

                m_HourAnimator.SetTrigger("PushTrigger");
            }
            else if (eventData.pointerEnter == m_ButtonMinute)
            {
                m_MinuteNum++;

                SetClock(m_InitHour + m_HourNum, m_InitMinute + m_MinuteNum * 5);

                SoundManager.Instance.PlaySE(m_TouchSe);

                m_MinuteAnimator.SetTrigger("PushTrigger");
            }
        }
    }

    /// <summary>
    /// Both hand lists index a 12-entry table, the hour by hour % 12 and the minute by min / 5 %
    /// 12, and the looked-up angle is applied negated on z.
    /// </summary>
    void SetClock(int hour, int min)
    {
        if(m_IsRed)
        {
            // The red clock uses this fixed, uneven angle table instead of even steps.
            float[] table = new float[]
            {
                0.0000f,
                51.5f,
                73.5f,
                90.0f,
                105.0f,
                128.5f,
                180.0f,
                231.5f,
                255.0f,
                270.0f,
                286.5f,
                308.5f,
            };

            foreach (var obj in m_HourHandList)
            {
                obj.transform.SetEulerAnglesZ(-table[hour % 12]);
            }

            foreach (var obj in m_MinuteHandList)
            {
                obj.transform.SetEulerAnglesZ(-table[(min / 5) % 12]);
            }
        }
        else
        {
            // Even 30-degree steps; example: minute 20 gives index 4 and a z angle of -120.
            int[] table = new int[]
            {
                0,30,60,90,120,150,180,210,240,270,300,330
            };

            foreach (var obj in m_HourHandList)
            {
                obj.transform.SetEulerAnglesZ(-table[hour % 12]);
            }

            foreach (var obj in m_MinuteHandList)
            {
                obj.transform.SetEulerAnglesZ(-table[(min / 5)%12]);
            }
        }
    }
}
