using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// EventTapLock.csと似てる
/// </summary>
public class GimmickColorButton : GimmickBase, IPointerClickHandler
{
	// 色変えスクリプトリスト
	[Header("・TouchChangeTexのリスト（正解順に登録）")]
	public List<TouchChangeTex> m_ChangeTexList;
	// 正しい方向の値
	[Header("・正解の順番の数字")]
	public int m_AnsNo;
	// リセットボタンゲームオブジェクト
	[Header("・リセットボタン")]
	public GameObject m_ResetBtn;

	// 現在リストインデックス
	private int m_NowIndex = -1;

	/// <summary>
	/// Awakeメソッド
	/// </summary>
	public void Awake()
	{
		// 言語設定に合わせてファイル名変更
		// リソースファイルのロード
		GameObject obj = GameObject.FindGameObjectWithTag("Common");
		if (obj)
		{
			CommonData common_data = obj.GetComponent<CommonData>();
			// スプライトを変更
			common_data.ChangeSpriteTex("Textures/icon/", m_ResetBtn);
		}

	}

	/// <summary>
	/// Startメソッド
	/// </summary>
	public override void Start()
	{
		base.Start();	// 基底クラスのStart呼び出し
		m_NowIndex = -1;
	}
	
	/// <summary>
	/// スコア入力成功判定
	/// </summary>
	/// <returns></returns>
	protected override bool IsSuc()
	{
		// 設定されているスコアを判定
		int setAns = m_ChangeTexList[0].m_NowNo * 1000;
		// Combines the four current numbers as decimal digits, so each m_NowNo must stay 0–9; e.g.
		// 3,1,4,2 gives 3142, compared with m_AnsNo.
		setAns += m_ChangeTexList[1].m_NowNo * 100;
		setAns += m_ChangeTexList[2].m_NowNo * 10;
		setAns += m_ChangeTexList[3].m_NowNo;
		
		// 正解の順番でボタンを押してなおかつ設定されているスコアの値が正しいか判定
		return (m_NowIndex == 3 && setAns == m_AnsNo);
	}

	/// <summary>
	/// 押した時の色判定
	/// ColorButtonコンポーネントから呼ぶのでpublicにしておくこと
	/// </summary>
	/// <param name="color"></param>
	public void Judge(int color)
	{
		// The colour value doubles as the expected press position, so list order in the inspector
		// defines the correct sequence.
		int idx = color;
		
		// ボタンが正常に登録されているか（多分大丈夫だと思うけど）
		if (idx >= 0 && idx < m_ChangeTexList.Count)
		{
			// 正しい順番で押された場合インデックスを増やす
			if (idx == m_NowIndex + 1)
			{
				// Success also requires m_NowIndex to reach exactly 3, which only a full in-order
				// run 0,1,2,3 produces.
				m_NowIndex = idx;
			}
			else
			{
				// 同じボタンを押した場合が何もしない
				if (idx == m_NowIndex)
				{
				}
				else
				{
					// 番のボタンを押された場合はインデックスを初期状態に
					if (idx == 0)
					{
						// Pressing the first button after a mistake restarts the sequence from it,
						// rather than requiring a reset.
						m_NowIndex = 0;
					}
					else
					{
						// 間違ったボタンを押されたらインデックスを範囲外に
						m_NowIndex = 100;
					}
				}
			}
		}
		
		// 正解したら触れなくする
		if (IsSuc())
		{
			foreach (var elem in m_ChangeTexList)
			{
				// Disabling every TouchChangeTex freezes the solved digits so later taps cannot
				// change them.
				elem.enabled = false;
			}
		}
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
			// リセットボタンをタッチしたらリセット
			if(eventData.pointerEnter == m_ResetBtn)
			{
				// Reset starts from index -1, as Start does, so the next in-order press expected is
				// button 0.
				m_NowIndex = -1;

				foreach (var elem in m_ChangeTexList)
				{
					elem.SetNo(0);
				}
			}
		}
	}
}
