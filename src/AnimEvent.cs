/*
 * Performs one of several scene actions chosen by an integer passed to EventTrigger: swapping part
 * objects, hiding the sprite, enabling colliders, running a UnityEvent, playing a sound or
 * stopping the Animator. The inspector lists and the clip set on the component supply the targets
 * for the cases that need them. Any type number without a case does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class AnimEvent : MonoBehaviour {
    //削除するパーツ
    [Header("・イベント時に消えるObj（タイプ0,4）")]
    public List<GameObject> m_ErasePartObj;

    //表示するパーツ
    [Header("・イベント時に表示されるObj（タイプ0,4）")]
    public List<GameObject> m_VisiblePartObj;

    //イベント
    [Header("・イベント時に実行されるイベント（タイプ5）")]
    public UnityEvent m_Events;

    //ＳＥ
    [Header("・イベント時に再生されるＳＥ（タイプ6）")]
    public AudioClip m_PlaySE;


    // Use this for initialization
    void Start () {
	
	}

    //type 0 一定時間まわったら消える　
    //type 1 スプライトを消す
    //type 2 コライダーを有効にする
    //type 3 ゲームオブジェクトを消す
    //type 4 削除するオブジェを消す
    //type 5 イベントを実行する
    public void EventTrigger(int type)
    {
        switch(type)
        {
            case 0:
                // Destroy is deferred to the end of the frame, so the part swaps below still run
                // in this call.
                Destroy(gameObject);

                // Hidden objects go off before the visible list goes on, so an object listed in
                // both ends up active. Null or destroyed entries are skipped.
                foreach (GameObject obj in m_ErasePartObj)
                {
                    if (obj)
                    {
                        obj.SetActive(false);
                    }
                }

                foreach (GameObject obj in m_VisiblePartObj)
                {
                    if (obj)
                    {
                        obj.SetActive(true);
                    }
                }

                break;
            case 1:
                SpriteRenderer sprite = GetComponent<SpriteRenderer>();
                if (sprite)
                {
                    sprite.enabled = false;
                }
                break;
            case 2:
                // Passing true also collects colliders on inactive children, so they are already
                // enabled when those children appear.
                BoxCollider2D[] boxcols = GetComponentsInChildren<BoxCollider2D>(true);

                foreach (BoxCollider2D boxcol in boxcols)
                {
                    boxcol.enabled = true;
                }
                break;
            case 3:
                gameObject.SetActive(false);
                break;
            case 4:
                foreach (GameObject obj in m_ErasePartObj)
                {
                    if (obj)
                    {
                        obj.SetActive(false);
                    }
                }

                foreach (GameObject obj in m_VisiblePartObj)
                {
                    if (obj)
                    {
                        obj.SetActive(true);
                    }
                }

                break;
            case 5:
                m_Events.Invoke();
                break;
            case 6:
                // Plays the inspector clip, passing zero as the second argument.
                SoundManager.Instance.PlaySE(m_PlaySE, 0.0f);
                break;
            case 7:
                // Turning the Animator off stops it updating, leaving the object as the animation
                // last set it.
                Animator anim = GetComponent<Animator>();
                if (anim)
                {
                    anim.enabled = false;
                }
                break;
        }
    }
}
