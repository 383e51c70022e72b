/*
 * Implements a three-column note puzzle. Each column is a list of note objects, and the single
 * active note gives that column's value, counted from the top. Start reads each column's first
 * active index into m_BtnStatusList. Six up/down buttons step those values with wrap-around,
 * SetNote redraws the columns, and IsSuc compares the values to the three digits of m_Ans. Clicks
 * do nothing once the puzzle is solved.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// EventTapLock.csと似てる
/// </summary>
public class GimmickScore : GimmickBase, IPointerClickHandler
{
	/// <summary>
	/// The clicked button's index in m_ButtonList is cast to this enum, so the list order must
	/// match: index 0 is LD, 1 is LU, and so on up to 5 for RU.
	/// </summary>
	enum eBUTTON_LIST
	{
		LD,
		LU,
		CD,
		CU,
		RD,
		RU,
	}
	// 上下ボタンリスト
	[Header("・上下ボタンリスト")]
	public List<GameObject> m_ButtonList;
	// 音符ボタンリスト（左）
	[Header("・音符ボタンリスト（左）")]
	public List<GameObject> m_NoteLeftList;
	// 音符ボタンリスト（中）
	[Header("・音符ボタンリスト（中）")]
	public List<GameObject> m_NoteCenterList;
	// 音符ボタンリスト（右）
	[Header("・音符ボタンリスト（右）")]
	public List<GameObject> m_NoteRightList;
	// 左中右（正解の値）
	[Header("・左中右（上からの数）")]
	public int m_Ans;

	// ボタンの状態リスト
	private List<int> m_BtnStatusList;

	/// <summary>
	/// Startメソッド
	/// </summary>
	public override void Start()
	{
		// The base Start is called before the status list is built.
		base.Start();	// 基底クラスのStart呼び出し
						
		// リスト作成
		m_BtnStatusList = new List<int>();

		// ゲームオブジェクト（オン）判定
		for (int i = 0; i < m_NoteLeftList.Count; i++)
		{
			// Only the first active note in a column is recorded. Each column needs at least one
			// active note in the scene: otherwise the list holds fewer than three values, the
			// later values shift to the wrong column, and IsSuc reads past the end.
			if (m_NoteLeftList[i].activeSelf)
			{
				m_BtnStatusList.Add(i);
				break;
			}
		}
		
		// ゲームオブジェクト（オン）判定
		for (int i = 0; i < m_NoteCenterList.Count; i++)
		{
			if (m_NoteCenterList[i].activeSelf)
			{
				m_BtnStatusList.Add(i);
				break;
			}
		}
		
		// ゲームオブジェクト（オン）判定
		for (int i = 0; i < m_NoteRightList.Count; i++)
		{
			if (m_NoteRightList[i].activeSelf)
			{
				m_BtnStatusList.Add(i);
				break;
			}
		}
	}
	
	/// <summary>
	/// スコア入力成功判定
	/// </summary>
	/// <returns></returns>
	protected override bool IsSuc()
	{
		// いったんfalse
		bool ans = false;
		
		// 正解の値を分ける
		// 左
		int scoreLeft = m_Ans / 100;
		// 中
		// m_Ans is read as three decimal digits, left/centre/right; e.g. 241 gives left 2, centre
		// 4, right 1.
		int scoreCenter = m_Ans % 100 / 10;
		// 右
		int scoreRight = m_Ans % 10;

		// 正解値の判定
		if (m_BtnStatusList[0] == scoreLeft &&
			m_BtnStatusList[1] == scoreCenter &&
			m_BtnStatusList[2] == scoreRight)
		{
			// trueに
			ans = true;
		}

		// 答えを返す
		return ans;
	}

	/// <summary>
	/// IPointerClickHandlerインターフェースの実装
	/// クリック判定
	/// </summary>
	/// <param name="eventData"></param>
	public void OnPointerClick(PointerEventData eventData)
	{
		// 成功して無い時のみ
		if (IsSuc() == false)
		{
			// クリックした判定
			for (int i = 0; i < m_ButtonList.Count; i++)
			{
				// トリガー型でなく，クリックオブジェクトがTexture表示でない時は直接ゲームオブジェクトを登録もアリ(同じタッチで違うオブジェクトが選択される可能性あり)
				if (m_ButtonList[i] == eventData.pointerEnter)
				{
					// The D cases add one and the U cases subtract one, both wrapped by the
					// column's size. With five notes, 4 plus one gives 0, and 0 minus one gives (0
					// - 1 + 5) % 5 = 4. Adding Count first keeps the value non-negative, because
					// C# % of a negative number is negative.
					switch ((eBUTTON_LIST)i)
					{
						// 左１用
						case eBUTTON_LIST.LD:
							// カウントアップ
							m_BtnStatusList[0] = (m_BtnStatusList[0] + 1) % m_NoteLeftList.Count;
							break;
						case eBUTTON_LIST.LU:
							// カウントダウン
							m_BtnStatusList[0] = (m_BtnStatusList[0] - 1 + m_NoteLeftList.Count) % m_NoteLeftList.Count;
							break;
						// 左２用
						case eBUTTON_LIST.CD:
							// カウントアップ
							m_BtnStatusList[1] = (m_BtnStatusList[1] + 1) % m_NoteCenterList.Count;
							break;
						case eBUTTON_LIST.CU:
							// カウントダウン
							m_BtnStatusList[1] = (m_BtnStatusList[1] - 1 + m_NoteCenterList.Count) % m_NoteCenterList.Count;
							break;
						// 左３用
						case eBUTTON_LIST.RD:
							// カウントアップ
							m_BtnStatusList[2] = (m_BtnStatusList[2] + 1) % m_NoteRightList.Count;
							break;
						case eBUTTON_LIST.RU:
							// カウントダウン
							m_BtnStatusList[2] = (m_BtnStatusList[2] - 1 + m_NoteRightList.Count) % m_NoteRightList.Count;
							break;
					}

					//効果音
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(m_TouchSe, 0.0f);
					
					// ボタンによってオブジェクトを表示・非表示にする
					SetNote();

					// Stops at the first matching button, so one click moves one column by one
					// step and plays one sound.
					break;
				}
			}
		}
	}

	/// <summary>
	/// 音符オブジェクト表示処理
	/// </summary>
	private void SetNote()
	{
		// ５回転
		for (int i = 0; i < m_NoteLeftList.Count; i++)
		{
			// m_BtnStatusList[0]が今のオブジェクト範囲（上から何番目）
			m_NoteLeftList[i].SetActive(m_BtnStatusList[0] == i);
		}
		
		// ５回転
		for (int i = 0; i < m_NoteCenterList.Count; i++)
		{
			// m_BtnStatusList[1]が今のオブジェクト範囲（上から何番目）
			m_NoteCenterList[i].SetActive(m_BtnStatusList[1] == i);
		}

		// ５回転
		for (int i = 0; i < m_NoteRightList.Count; i++)
		{
			// m_BtnStatusList[2]が今のオブジェクト範囲（上から何番目）
			m_NoteRightList[i].SetActive(m_BtnStatusList[2] == i);
		}
	}
}
