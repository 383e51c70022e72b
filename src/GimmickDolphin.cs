/*
 * Ring-toss game where the touch areas must be hit in list order. A click counts only when the
 * back button is not shown and no throw animation object is active. It finds the touched area,
 * advances m_Input if that area is the expected next one or resets it otherwise, and plays a throw
 * animation that shows a hit or a miss. IsSuc always returns false; instead, the fifth hit in a
 * row plays the final animation and invokes m_Events.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// イルカ輪投げミニゲームのギミッククラス
/// </summary>
public class GimmickDolphin : GimmickBase, IPointerClickHandler
{
	[Header("・タッチ位置リスト")]
	public List<GameObject> m_PointColList;
	[Header("・アニメリスト（１から順番）")]
	public List<GameObject> m_PointList;
	[Header("・浮き輪投げ時ＳＥ")]
	public AudioClip m_ThrowSe;
	[Header("・浮き輪成功時ＳＥ")]
	public AudioClip m_ThrowSucSe;
	[Header("・戻るオブジェクト")]
	public GameObject m_CommonBack;
	
	/// <summary>
	/// 正解カウント
	/// </summary>
	private int m_Input;

	/// <summary>
	/// アニメリスト
	/// </summary>
	private List<Animator> m_AnimatorList = new List<Animator>();

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Start()
	{
		base.Start();
		//アニメリストに保存
		foreach (GameObject obj in m_PointList)
		{
			var animRen = obj.GetComponentInChildren<Animator>(true);
			if (animRen)
			{
				m_AnimatorList.Add(animRen);
			}
		}
		m_Input = 0;
	}

	/// <summary>
	/// 成功判定
	/// </summary>
	/// <returns></returns>
	protected override bool IsSuc()
	{
		//勝利判定しない
		return false;
	}

	/// <summary>
	/// ボタン押下イベント
	/// </summary>
	/// <param name="eventData"></param>
	public void OnPointerClick(PointerEventData eventData)
	{
		//戻るボタン表示中は押下無効
		if (IsChangeBg())
		{
			return;
		}

		//アニメーション中に押された場合は無効
		foreach (Animator animValue in m_AnimatorList)
		{
			// Any active animation object blocks input, so a new throw waits until every one of
			// them is hidden again.
			if (animValue && animValue.gameObject.activeSelf)
			{
				return;
			}
		}

		//ヒエラルキー順にチェックしていく
		int nSetNum = -1;
		bool bIsSuc = false;
		for (int i = 0; i < m_PointColList.Count; i++)
		{
			if(m_PointColList[i] == eventData.pointerEnter)
			{
				nSetNum = i;
				break;
			}
		}
		// A click outside every area leaves nSetNum at -1, which never equals m_Input, so it
		// resets the count without throwing.
		if(m_Input == nSetNum)
		{
			bIsSuc = true;
			m_Input++;
		}
		else
		{
			m_Input = 0;
		}
		if(nSetNum >= 0)
		{
			//戻るオブジェクトを非表示
			m_CommonBack.SetActive(false);

			//表示して、アニメーショントリガー引く
			var spriteRen = m_PointList[nSetNum].GetComponentInChildren<SpriteRenderer>(true);
			spriteRen.gameObject.SetActive(true);
			m_AnimatorList[nSetNum].SetTrigger("ThrowTrigger");
			
			//5つ目の場合特別なアニメーションにする
			if(m_Input >= 5)
			{
				m_AnimatorList[nSetNum].SetBool("IsSuc", false);
				m_AnimatorList[nSetNum].SetBool("IsLastSuc", true);
				m_Events.Invoke();
			}
			else
			{
				m_AnimatorList[nSetNum].SetBool("IsSuc",bIsSuc);
				m_AnimatorList[nSetNum].SetBool("IsLastSuc", false);
			}

			//SE再生
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(m_ThrowSe);
		}
	}

	/// <summary>
	/// ヒエラルキー非表示になったとき
	/// </summary>
	public void OnDisable()
	{
		m_Input = 0;
	}

	/// <summary>
	/// 戻るボタン表示切替
	/// </summary>
	public void DispCommnBack()
	{
		m_CommonBack.SetActive(true);
	}

	/// <summary>
	/// 成功ＳＥ再生
	/// </summary>
	public void PlaySucSE()
	{
		//SE再生
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(m_ThrowSucSe);
	}
}
