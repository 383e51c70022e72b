/*
 * A TouchEvent that, on a successful click, first shows and hides some objects and plays a
 * pre-change SE, then runs ExecEvent after m_WaitTime seconds. The wait happens only if every
 * object in m_CheckVisiblePartObj is active; otherwise ExecEvent runs on the next frame. Objects
 * in m_InvalidList are switched off during the wait and switched back on just before ExecEvent.
 * Its own step runs alongside the base fade step in Update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

//切り替え前に待ち時間がある物
public class TouchWaitEvent : TouchEvent
{
    [Header("・切り替え前に消えるObj")]
    public List<GameObject>       m_PrevErasePartObj;       //切り替え前に消えるオブジェクト
    [Header("・切り替え前に表示されるObj")]
    public List<GameObject>       m_PrevVisiblePartObj;     //切り替え前に表示されるオブジェクト
    [Header("・タッチ時の切り替え待ち時間")]
    public float                  m_WaitTime;               //切り替えまでの待ち時間
    [Header("・切り替え前再生ＳＥ")]
    public AudioClip              m_PreUseSe;             //タッチ成功時のＳＥ
    [Header("・表示されてるかチェックするObjされてなければ待ちなし")]
    public List<GameObject>       m_CheckVisiblePartObj;    //待ちに移行するかチェックするオブジェクト
    [Header("・待機時に一時的に無効にするObj")]
    public List<GameObject>       m_InvalidList;            //待ち時間中に無効にする

    //WaitEvent用
    private enum eSTEP_LIST
    {
        NONE,
        START,
        WAIT,
        EXEC
    }

    /// <summary>
    /// Kept apart from the base class step, which the base Update still advances (the
    /// FADE_DELETE fade).
    /// </summary>
    private eSTEP_LIST m_eWaitStep;
    private float      m_Time;

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        switch (m_eWaitStep)
        {
            case eSTEP_LIST.START:
                break;
            case eSTEP_LIST.WAIT:
                // Counts down in seconds; with m_WaitTime 1.5, EXEC is set once 1.5 s have passed,
                // and ExecEvent runs on the following frame.
                m_Time -= Time.deltaTime;
                if(m_Time < 0.0f)
                {
                    m_eWaitStep = eSTEP_LIST.EXEC;
                }
                break;
            case eSTEP_LIST.EXEC:
                //イベント実行
                foreach (GameObject obj in m_InvalidList)
                {
                    // Turned back on before ExecEvent, so ExecEvent's own hide lists can still
                    // switch them off. This also runs when there was no wait and they were never
                    // switched off.
                    obj.SetActive(true);
                }
                // IsCheck is not repeated here; any item was already used up at click time.
                ExecEvent();
                m_eWaitStep = eSTEP_LIST.NONE;
                break;
        }
    }

    //クリックされた
    public override void OnPointerClick(PointerEventData eventData)
    {
        // A failed check does nothing here, with no fail SE or m_FailEvents, unlike the base
        // class. A second successful click during WAIT restarts the timer.
        if (m_BgChanger && m_BgChanger.IsChange())
        {
            return;
        }

        //条件チェック
        if (IsCheck())
        {
            //切り替わる前の処理
            foreach (GameObject obj in m_PrevErasePartObj)
            {
                // These changes happen at click time, before the wait.
                if (obj)
                {
                    obj.SetActive(false);
                }
            }
            foreach (GameObject obj in m_PrevVisiblePartObj)
            {
                if (obj)
                {
                    obj.SetActive(true);
                }
            }
            //猫きのこ水出ているかチェック
            bool isVisible = true;
            foreach (GameObject obj in m_CheckVisiblePartObj)
            {
                // activeSelf ignores the parents, so an object under an inactive parent still
                // counts as shown. An empty list leaves isVisible true, so the wait always
                // happens.
                if (obj.activeSelf == false)
                {
                    isVisible = false;
                }
            }

            //切り替わる前再生
            SoundManager.Instance.PlaySE(m_PreUseSe, 0.0f);

            if(isVisible)
            {
                foreach(GameObject obj in m_InvalidList)
                {
                    obj.SetActive(false);
                }

                // Starts the timed wait; Update counts it down.
                m_Time = m_WaitTime;
                m_eWaitStep = eSTEP_LIST.WAIT;
            }
            else
            {
                // With no wait, ExecEvent runs on the next Update.
                m_eWaitStep = eSTEP_LIST.EXEC;
            }
        }
    }
}
