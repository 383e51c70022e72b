/*
 * A TouchEvent that, on a successful click, runs the base success actions and fires an Animator
 * trigger, unless another TouchEvent it watches still marks itself as animating. Start falls back
 * to the Animator on the same object when none is assigned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

//タッチ時にアニメーションを再生させるイベント
public class TouchAnimEvent : TouchEvent
{
    [Header("・タッチ時に再生するAnimator")]
    public Animator m_Animator; //指定のアニメイベントを行う
    [Header("・タッチ時にアニメに設定するフラグ")]
    public string m_TriggerName; //指定のアニメに飛ばすフラグ

    //-----指定のオブジェクトのフリップチェック
    public List<TouchAnimEvent> m_CheckAnimList; //アニメ中を確認するリスト

    /// <summary>
    /// This class only ever sets it to true, on each successful click.
    /// </summary>
    public bool m_IsAnim { get; set; } //再生中

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        if (m_Animator == null)
        {
            m_Animator = GetComponent<Animator>();
        }
    }

    //クリックされた
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (m_BgChanger && m_BgChanger.IsChange())
        {
            return;
        }

        // Null entries are skipped. Because of the &&, IsCheck, which can use up the selected
        // item, runs only when no watched object is animating.
        TouchAnimEvent checkObj = m_CheckAnimList.Find(val => val && val.m_IsAnim);

        //登録されてるのが、すべて良しか何もされてないかどうか
        if (checkObj == null && IsCheck())
        {
            ExecEvent();

            //アニメ再生
            if(m_TriggerName.Length > 0)
            {
                // With an empty trigger name no trigger fires, but m_IsAnim is still set below.
                m_Animator.SetTrigger(m_TriggerName);
            }
            m_IsAnim = true;
        }
    }
}
