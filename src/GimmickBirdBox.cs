/*
 * Puzzle with four coloured buttons that must be pressed in the order given by m_AnsButtonList.
 * Each colour has a three-object list (collider, off sprite, on sprite). A click lights the
 * pressed button, advances m_NowIndex when the button matches the expected position, and otherwise
 * resets the index. Once every answer button is inactive, Update runs a short step machine that
 * waits m_ResetWaitTime seconds and then restores all buttons and the index.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 鳥の箱ミニゲームのギミッククラス
/// </summary>
public class GimmickBirdBox : GimmickBase, IPointerClickHandler
{
	[Header("・答えの順番")]
	public List<GameObject> m_AnsButtonList;
	[Header("・青ボタン（col,off,on）")]
	public List<GameObject> m_ButtonBlueList;
	[Header("・赤ボタン（col,off,on）")]
	public List<GameObject>	m_ButtonRedList;
	[Header("・黄ボタン（col,off,on）")]
	public List<GameObject> m_ButtonYerrowList;
	[Header("・桃ボタン（col,off,on）")]
	public List<GameObject> m_ButtonPinkList;
	[Header("・ボタン押下時ＳＥ")]
	public AudioClip m_PushSe;

	/// <summary>
	/// 現在のインデックス
	/// </summary>
	private int m_NowIndex;

	/// <summary>
	/// 待機用列挙
	/// </summary>
	private enum eWAITSTEP_LIST : int
	{
		NONE = 0,
		START,
		WAIT,
		RESET,
		END,
		MAX,
	}
	private eWAITSTEP_LIST m_eWaitStep;

	/// <summary>
	/// 待機カウント
	/// </summary>
	private float m_ResetTime;
	[SerializeField]
	private float m_ResetWaitTime = 1;

	/// <summary>
	/// 更新
	/// </summary>
	public override void Update()
	{
		base.Update();
		switch(m_eWaitStep)
		{
			case eWAITSTEP_LIST.START:
				m_ResetTime = m_ResetWaitTime;
				m_eWaitStep = eWAITSTEP_LIST.WAIT;
				break;
			case eWAITSTEP_LIST.WAIT:
				m_ResetTime -= Time.deltaTime;
				if(m_ResetTime < 0)
				{
					m_eWaitStep = eWAITSTEP_LIST.RESET;
				}
				break;
			case eWAITSTEP_LIST.RESET:
				ResetButton();
				m_eWaitStep = eWAITSTEP_LIST.END;
				break;
			case eWAITSTEP_LIST.END:
				m_eWaitStep = eWAITSTEP_LIST.NONE;
				break;
		}
	}

	/// <summary>
	/// 成功判定
	/// </summary>
	/// <returns></returns>
	protected override bool IsSuc()
	{
		// Four is the number of colours, so success means all of them were pressed in the answer
		// order.
		return m_NowIndex == 4;
	}

	/// <summary>
	/// ボタンクリックイベント
	/// </summary>
	public void OnPointerClick(PointerEventData eventData)
	{
		bool bAns = false;
		bool bDecision = false;

		for(int i = 0;i < m_AnsButtonList.Count;i++)
		{
			// GetButtonList compares against element 0 of each colour list, so the entries in
			// m_AnsButtonList must be those collider objects.
			if(eventData.pointerEnter == m_AnsButtonList[i])
			{
				//同じ色リスト取得
				List<GameObject> buttonList = GetButtonList(eventData.pointerEnter);

				//アクティブである場合はSEを再生
				if (buttonList[0].activeSelf)
				{
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(m_PushSe);
					bDecision = true;
				}
				else
				{
					bDecision = false;
				}

				//非表示に
				buttonList[0].SetActive(false);
				buttonList[1].SetActive(false);
				buttonList[2].SetActive(true);
				
				//インデックスが一致
				if(m_NowIndex == i)
				{
					bAns = true;
					break;
				}
			}
		}

		//インデックスを進める
		if(bAns)
		{
			m_NowIndex++;
		}
		else if(bDecision)
		{
			// The index is reset only when the pressed button was still active before this click.
			m_NowIndex = 0;
		}
		//全部非表示になってたら待機処理開始
		bool bEnd = true;
		foreach(GameObject obj in m_AnsButtonList)
		{
			if(obj.activeSelf)
			{
				bEnd = false;
				break;
			}
		}
		if(bEnd)
		{
			// This also starts after a full correct sequence, so ResetButton sets m_NowIndex back
			// to 0 once the wait ends.
			m_eWaitStep = eWAITSTEP_LIST.START;
		}
	}

	//GameObjectからリストを取得する
	private List<GameObject> GetButtonList(GameObject obj)
	{
		if(m_ButtonBlueList[0] == obj)
		{
			return m_ButtonBlueList;
		}
		else if (m_ButtonPinkList[0] == obj)
		{
			return m_ButtonPinkList;
		}
		else if (m_ButtonRedList[0] == obj)
		{
			return m_ButtonRedList;
		}
		else if (m_ButtonYerrowList[0] == obj)
		{
			return m_ButtonYerrowList;
		}
		return null;
	}

	/// <summary>
	/// ヒエラルキー非表示になったとき
	/// </summary>
	public void OnDisable()
	{
		ResetButton();
		m_eWaitStep = eWAITSTEP_LIST.NONE;
	}

	//ボタンの初期化
	private void ResetButton()
	{
		ResetButton(m_ButtonBlueList);
		ResetButton(m_ButtonPinkList);
		ResetButton(m_ButtonRedList);
		ResetButton(m_ButtonYerrowList);
		m_NowIndex = 0;
	}
	private void ResetButton(List<GameObject> buttonList)
	{
		buttonList[0].SetActive(true);
		buttonList[1].SetActive(true);
		buttonList[2].SetActive(false);
	}
}
