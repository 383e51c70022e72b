/*
 * Implements a six-drawer shelf puzzle. A click on a drawer's collider shows that drawer's open
 * object, or closes it if it was already open. m_NowIndex counts drawers opened in order 0, 1, 2
 * and so on, and IsSuc is true when it reaches 6. Drawer 5 stays locked until the count is 5.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 簡易的な棚のギミック
/// </summary>
public class GimmickShelf : GimmickBase, IPointerClickHandler
{
	// 棚の当り判定
	[Header("・棚の当り判定リスト")]
	public List<GameObject> m_ColList;
	// 棚開いた時に表示ファイルリスト
	[Header("・棚開き時表示リスト")]
	public List<GameObject> m_OpenList;
	// 開けた時ＳＥ
	[Header("・開ける時ＳＥ")]
	public AudioClip m_OpenSe;
	// 閉めた時ＳＥ
	[Header("・閉じる時ＳＥ")]
	public AudioClip m_CloseSe;
	// 開かなかった時ＳＥ
	[Header("・開かないＳＥ")]
	public AudioClip m_NoOpenSe;
	// 左右成功時ＳＥ
	[Header("・正解時ＳＥ")]
	public AudioClip m_SucOpenSe;

	// 棚クリックカウンタ
	private int m_NowIndex = 0;

	/// <summary>
	/// Startメソッド
	/// </summary>
	public override void Start()
	{
		base.Start();	// 基底クラスのStart呼び出し

		// カウント初期化
		m_NowIndex = 0;
	}

	/// <summary>
	/// スコア入力成功判定
	/// </summary>
	/// <returns></returns>
	protected override bool IsSuc()
	{
		// 開けたカウントが６つになったら成功
		return (m_NowIndex == 6);
	}

	/// <summary>
	/// IPointerClickHandlerインターフェースの実装
	/// クリック判定
	/// </summary>
	/// <param name="eventData"></param>
	public void OnPointerClick(PointerEventData eventData)
	{
		// Focus状態のオブジェクトを検索
		int focus_index = -1;
		// Every open object is hidden first and the one that was showing is remembered. This keeps
		// at most one drawer open and lets a click on the open drawer act as closing it.
		for (int i = 0; i < m_OpenList.Count; i++)
		{
			if (m_OpenList[i].activeSelf)
			{
				focus_index = i;
			}

			// 全部非表示にしておく
			m_OpenList[i].SetActive(false);
		}
				
		// クリックした判定
		int index = -1;
		// index stays -1 when the click hits no collider, which closes all drawers and plays no
		// sound.
		for (int i = 0; i < m_ColList.Count; i++)
		{
			// トリガー型でなく，クリックオブジェクトがTexture表示でない時は直接ゲームオブジェクトを登録もアリ(同じタッチで違うオブジェクトが選択される可能性あり)
			if (m_ColList[i] == eventData.pointerEnter)
			{
				index = i;
				break;
			}
		}
		
		// オブジェクトがどの棚にかかわらず押されていた時
		if (index >= 0)
		{
			// 最後の引出に対するアクション
			if (index != 5 || (index == 5 && (m_NowIndex == 5 || IsSuc())))
			{
				// 表示されていたオブジェクト
				if (focus_index != index)
				{
					// 指定のオブジェクトを表示
					m_OpenList[index].SetActive(true);
					
					// 成功していない時
					if (IsSuc() == false)
					{
						// 順番で開けられているかの判定
						if (m_NowIndex == index)
						{
							// Opening the drawer that matches the count moves the count on.
							// Opening 0 through 4 gives 5, which unlocks drawer 5, and opening
							// that gives 6, which is success.
							m_NowIndex++;
						}
						else
						{
							// Any drawer opened out of order restarts the count at 0. Closing a
							// drawer leaves the count unchanged.
							m_NowIndex = 0;
						}
					}

					// 開けたときの効果音
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(m_OpenSe, 0.0f);
				}
				else
				{
					// 閉じたときの効果音
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(m_CloseSe, 0.0f);
				}
			}

			// 棚が開かない時の効果音
			if (index == 5 && IsSuc() == false)
			{
				// Until the puzzle is solved, a click on drawer 5 while the count is below 5 plays
				// only this sound.
				SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(m_NoOpenSe, 0.0f);
			}
		}
	}
}
