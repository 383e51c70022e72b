/*
 * On each click, moves a SpriteRenderer to the next sprite in m_NumTexList, wrapping at the end,
 * then plays an optional SE and invokes m_Events. Awake caches the renderer, and SetNo can also
 * set the image directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//クリックごとにテクスチャを変更するイベント
public class TouchChangeTex : MonoBehaviour
    , IPointerClickHandler
{
    public List<Sprite>  m_NumTexList; //番号画像リスト
    /// <summary>
    /// This is the value before the first click; the first click shows the next index, not this
    /// one.
    /// </summary>
    public int           m_NowNo;      //初期番号

    [Header("・タッチ時のＳＥ")]
    public AudioClip     m_TouchSe; //条件時のＳＥ
    [Header("・タッチ時に実行される処理")]
    public UnityEngine.Events.UnityEvent m_Events;            //条件良し時に行うイベント
    private SpriteRenderer     m_SpriteRenderer;


    // Use this for initialization
    void Awake () {
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
    }
    
    // Update is called once per frame
    void Update () {
		
	}

    //クリックされた
    public void OnPointerClick(PointerEventData eventData)
    {
        if (m_NumTexList.Count > 0)
        {
            // Wraps around: with 3 sprites and m_NowNo 2 the next is 0. C# % keeps the sign, so a
            // start value of -2 gives -1, and SetNo leaves the sprite unchanged.
            m_NowNo = (m_NowNo + 1) % m_NumTexList.Count;
            SetNo(m_NowNo);

            //SE再生
            if (m_TouchSe)
            {
                SoundManager.Instance.PlaySE(m_TouchSe, 0.0f);
            }

            // The events run after the sprite change, so listeners see the new m_NowNo.
            m_Events.Invoke();
        }
        else
        {
            Debug.Log("m_NumTexListにテクスチャがセットされていません");
        }
    }

    //tex変更
    public void SetNo(int no)
    {
        // The number is stored even when it is out of range, but the sprite changes only for a
        // valid index.
        m_NowNo = no;
        if(no >= 0 && no < m_NumTexList.Count)
        {
            m_SpriteRenderer.sprite = m_NumTexList[no];
        }

    }
}
