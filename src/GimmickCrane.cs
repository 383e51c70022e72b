/*
 * Blindfold crane puzzle. Tapping a lever shows that lever's sprite, records its list index in
 * m_InputList, and starts a step machine that returns the lever to the default sprite after
 * m_LeverWaitTime seconds. m_InputList keeps only the last m_AnsList.Count inputs, and IsSuc
 * compares them with the answer once the lever is back at rest. On success the boat animation is
 * triggered and the objects in m_SucInvalidList are hidden; MoveEndBoat later enables the piece
 * collider and shows those objects again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// クレーン目隠しミニゲームのギミッククラス
/// </summary>
public class GimmickCrane : GimmickBase, IPointerClickHandler
{
	[Header("・レバーObj(上下左右の順番)")]
	public List<GameObject> m_LeverList;
	[Header("・ボートのアニメ")]
	public Animator m_BoatAnimator;
	[Header("・ピースの当り判定")]
	public BoxCollider2D m_PieceColider;
	[Header("・答え（1:↑2:↓3:←4:→）")]
	public List<int> m_AnsList;
	[Header("・レバー入力時の待機時間")]
	public float m_LeverWaitTime;
	[Header("・レバー動作時ＳＥ")]
	public AudioClip m_LeverSe;
	
	/// <summary>
	/// 表示・非表示切り替え用
	/// </summary>
	private enum eLEVER_LIST
	{
		DEFAULT = 0,
		UP,
		DOWN,
		LEFT,
		RIGHT,
		MAX,
	};
	/// <summary>
	/// Start fills this from m_LeverList, adding only levers that have a SpriteRenderer. MoveLever
	/// indexes it by eLEVER_LIST value, so the levers are expected in DEFAULT, UP, DOWN, LEFT,
	/// RIGHT order, each with a renderer.
	/// </summary>
	private List<SpriteRenderer> m_SpriteList = new List<SpriteRenderer>();

	/// <summary>
	/// レバー動作用ステップ
	/// </summary>
	private enum eLEVERSTEP_LIST : int
	{
		NONE = 0,
		MOVE,
		WAIT,
		END,
		MAX,
	}
	private eLEVERSTEP_LIST m_eLeverStep;

	/// <summary>
	/// レバーの待機時間
	/// </summary>
	private float m_LeverTime;

	/// <summary>
	/// 現在の入力情報
	/// </summary>
	private List<int> m_InputList = new List<int>();

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Start()
	{
		base.Start();
		//レバーのリスト作成
		foreach (GameObject obj in m_LeverList)
		{
			var spriteRen = obj.GetComponent<SpriteRenderer>();
			if (spriteRen)
			{
				m_SpriteList.Add(spriteRen);
			}
		}
		//初期位置操作（表示・非表示切替）
		MoveLever(eLEVER_LIST.DEFAULT);
		//レバー動作に必要な変数初期化
		m_eLeverStep = eLEVERSTEP_LIST.NONE;
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void Update()
	{
		base.Update();

		//レバー操作の後処理
		switch(m_eLeverStep)
		{
			case eLEVERSTEP_LIST.MOVE:
				m_LeverTime = m_LeverWaitTime;
				m_eLeverStep = eLEVERSTEP_LIST.WAIT;
				break;
			case eLEVERSTEP_LIST.WAIT:
				m_LeverTime -= Time.deltaTime;
				if(m_LeverTime < 0)
				{
					MoveLever(eLEVER_LIST.DEFAULT);
					m_eLeverStep = eLEVERSTEP_LIST.END;
				}
				break;
			case eLEVERSTEP_LIST.END:
				m_eLeverStep = eLEVERSTEP_LIST.NONE;
				break;
		}
	}

	/// <summary>
	/// 成功時の追加処理
	/// </summary>
	protected override void ExecSuc()
	{
		//成功時の演出
		if(m_BoatAnimator)
		{
			m_BoatAnimator.SetTrigger("IsMove");
		}
		//成功時に不要なものを全部非表示
		foreach (GameObject invalidObj in m_SucInvalidList)
		{
			invalidObj.SetActive(false);
		}
	}

	/// <summary>
	/// 成功判定
	/// </summary>
	/// <returns></returns>
	protected override bool IsSuc()
	{
		bool bSuc = false;

		//レバー動作不可中且つ、入力した回数と答えの情報が同じかチェックする
		if(m_eLeverStep == eLEVERSTEP_LIST.NONE && m_InputList.Count == m_AnsList.Count)
		{
			bSuc = true;
			for(int i = 0;i < m_InputList.Count;i++)
			{
				if(m_InputList[i] != m_AnsList[i])
				{
					bSuc = false;
					break;
				}
			}
		}
		return bSuc;
	}

	/// <summary>
	/// フリックイベント
	/// </summary>
	/// <param name="eventData"></param>
	public void OnPointerClick(PointerEventData eventData)
	{
		//まだ成功してない、且つレバー動作中じゃない場合のみ入力可能
		if(!IsSuc() && m_eLeverStep == eLEVERSTEP_LIST.NONE)
		{
			//ヒエラルキー順に取得していき、押されたレバーをチェックする
			for(int i = 0;i<m_LeverList.Count;i++)
			{
				if(m_LeverList[i] == eventData.pointerEnter)
				{
					//押されたレバーを表示し、入力したレバーをチェックするリストに保存
					MoveLever((eLEVER_LIST)i);
					// The stored value is the list index, so answer values 1 to 4 match the list
					// positions of UP to RIGHT. Tapping position 0 records 0, which matches no
					// answer value from 1 to 4.
					m_InputList.Add(i);
					if(m_InputList.Count > m_AnsList.Count)
					{
						// This keeps a sliding window. With the answer 1, 3 and taps 2, 1, 3, the
						// list goes [2], then [2, 1], then [1, 3] after the oldest entry is
						// dropped, which matches.
						m_InputList.RemoveAt(0);
					}

					//レバー動作ステップ開始
					m_eLeverStep = eLEVERSTEP_LIST.MOVE;

					//SE再生
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(m_LeverSe);

					break;
				}
			}
		}
	}

	public void OnDisable()
	{
		MoveLever(eLEVER_LIST.DEFAULT);
		m_InputList.Clear();
	}

	/// <summary>
	/// 船の移動終了イベント
	/// </summary>
	public void MoveEndBoat()
	{
		//ピースの当り判定を有効にする
		m_PieceColider.enabled = true;

		//成功時に必要なものを表示
		foreach (GameObject sucObj in m_SucInvalidList)
		{
			sucObj.SetActive(true);
		}
	}

	/// <summary>
	/// レバーObjの表示を切り替える
	/// </summary>
	/// <param name="eDir"></param>
	private void MoveLever(eLEVER_LIST eDir)
	{
		// All renderers are hidden first, so exactly one lever sprite is visible afterwards.
		foreach (SpriteRenderer spriteRen in m_SpriteList)
		{
			spriteRen.enabled = false;
		}
		switch (eDir)
		{
			case eLEVER_LIST.DEFAULT:
			case eLEVER_LIST.UP:
			case eLEVER_LIST.DOWN:
			case eLEVER_LIST.LEFT:
			case eLEVER_LIST.RIGHT:
				m_SpriteList[(int)eDir].enabled = true;
				break;
		}
	}
}
