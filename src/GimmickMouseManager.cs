/*
 * Mouse feeding game. A selected food item (COOK1 to COOK6) is fed to the tapped mouse: the item
 * is consumed, the matching food prefab spawns at that mouse, and its eating steps start with a
 * flag saying whether the food was its answer. Success needs every mouse's m_FullObj shown.
 * ExecSuc then hides m_SucInvalidList and starts a sub-step sequence in Update that fades to
 * black, hides each mouse's full and shadow objects, re-enables the colliders, fades back in and
 * shows the hidden objects again. Outside that sequence, m_SucInvalidList is hidden while any
 * mouse is eating.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// ネズミ食べ物ミニゲームの管理クラス
/// </summary>
public class GimmickMouseManager : GimmickBase, IPointerClickHandler
{
	//食べ物Prefab格納
	public List<GameObject> m_FoodPrefabList;
	
	//置きなおす際に必要な情報
	public List<GimmickMouse> m_MouseList;
	public List<BoxCollider2D> m_ColiderList;

	/// <summary>
	/// 食べてる人数
	/// </summary>
	enum eMOUSE_LIST
	{
		CHILD = 0,
		MOTHER,
		FATHER,
	}

	/// <summary>
	/// タイプチェックFoodManager用
	/// </summary>
	private ItemManager m_ItemManager;

	/// <summary>
	/// 再配置用ステップ
	/// </summary>
	private enum eSUBSTEP_LIST : int
	{
		NONE = 0,
		START,
		FADEWAIT1,
		CHANGE,
		FADEWAIT2,
		END,
		MAX,
	}
	private eSUBSTEP_LIST m_eSubStep;

	/// <summary>
	/// 再配置用フェード時間
	/// </summary>
	public float m_SubFadeTime;

	/// <summary>
	/// フェード用オブジェクト格納変数
	/// </summary>
	private FadeBoard m_FadeBoard;

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Start()
	{
		base.Start();
		m_ItemManager = FindObjectOfType<ItemManager>();
		GameObject common = GameObject.FindGameObjectWithTag("Common");
		CommonData comData = common.GetComponent<CommonData>();
		m_FadeBoard = comData.GetFadeBoard();
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void Update()
	{
		base.Update();
		switch(m_eSubStep)
		{
			//再配置開始
			case eSUBSTEP_LIST.START:
				// Each fade-wait step moves on only once the fade board reports NONE, so the scene
				// is reset while the screen is black.
				m_FadeBoard.Start(FadeBoard.eTYPE_LIST.FADEOUT, FadeBoard.eCOLOR_LIST.BLACK, m_SubFadeTime);
				m_eSubStep = eSUBSTEP_LIST.FADEWAIT1;
				break;
			case eSUBSTEP_LIST.FADEWAIT1:
				if(m_FadeBoard.GetState() == FadeBoard.eSTEP_LIST.NONE)
				{
					m_eSubStep = eSUBSTEP_LIST.CHANGE;
				}
				break;
			case eSUBSTEP_LIST.CHANGE:
				//ネズミ関連の描画・当り判定等を初期状態に戻す
				foreach (GimmickMouse mouse in m_MouseList)
				{
					// Clearing m_FullObj makes IsSuc false again, so the puzzle can be solved
					// anew.
					mouse.m_FullObj.SetActive(false);
					mouse.m_ShadowObj.SetActive(false);
				}
				foreach(BoxCollider2D colider in m_ColiderList)
				{
					colider.enabled = true;
				}
				m_FadeBoard.Start(FadeBoard.eTYPE_LIST.FADEIN, FadeBoard.eCOLOR_LIST.BLACK, m_SubFadeTime);
				m_eSubStep = eSUBSTEP_LIST.FADEWAIT2;
				break;
			case eSUBSTEP_LIST.FADEWAIT2:
				if (m_FadeBoard.GetState() == FadeBoard.eSTEP_LIST.NONE)
				{
					//成功時に不要なオブジェクトを表示に戻す
					foreach (GameObject sucObj in m_SucInvalidList)
					{
						sucObj.SetActive(true);
					}
					m_eSubStep = eSUBSTEP_LIST.END;
				}
				break;
			case eSUBSTEP_LIST.END:
				m_eSubStep = eSUBSTEP_LIST.NONE;
				break;
		}

		//通常処理中で且つ、再配置中じゃない場合
		if (m_eStep == eSTEP_LIST.CHECK && m_eSubStep == eSUBSTEP_LIST.NONE)
		{
			//食べ中の場合成功不要類は非表示に
			foreach (GameObject sucInvalidObj in m_SucInvalidList)
			{
				// This runs every frame during CHECK, so these objects come back as soon as the
				// last mouse finishes eating.
				sucInvalidObj.SetActive(!IsEating());
			}
		}
	}

	/// <summary>
	/// 成功時の追加処理
	/// </summary>
	protected override void ExecSuc()
	{
		//成功時に不要なものを非表示
		foreach (GameObject sucInvalidObj in m_SucInvalidList)
		{
			sucInvalidObj.SetActive(false);
		}
		//再配置用ステップを開始
		m_eSubStep = eSUBSTEP_LIST.START;
	}

	/// <summary>
	/// 成功判定
	/// </summary>
	/// <returns></returns>
	protected override bool IsSuc()
	{
		bool bSuc = true;

		//ネズミの全ての表示判定取り終わったら成功させる
		foreach (GimmickMouse mouse in m_MouseList)
		{
			if (!mouse.m_FullObj.activeSelf)
			{
				bSuc = false;
				break;
			}
		}

		return bSuc;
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

		//選択中のアイテムを取得
		ItemData selectItem = m_ItemManager.GetSelect();

		//食べ物タイプの場合食べさせおうとする
		if(selectItem && ItemData.eTYPE_LIST.COOK1 <= selectItem.m_Type && selectItem.m_Type <= ItemData.eTYPE_LIST.COOK6)
		{
			//親のオブジェクトを取得
			GameObject parentObj = eventData.pointerEnter.transform.parent.gameObject;
			//親のオブジェクトとイコールなマウスを検索
			GimmickMouse mouse = m_MouseList.Find(val => val && val.gameObject == parentObj);

			//食べ中じゃない、且つある程度入力チェックに通った場合
			if(!IsEating() && (mouse && mouse.CanEat()))
			{
				//食べ物である判定かつ、食べ更新を開始
				bool bSuc = false;
				// The item is used even when the food is wrong; only a food matching m_AnsType
				// makes the mouse show its full object.
				m_ItemManager.UseItem(selectItem);
				if(selectItem.m_Type == mouse.m_AnsType)
				{
					bSuc = true;
				}
				mouse.StartEat(bSuc);

				//成功不要類を非表示に
				foreach(GameObject invalidObj in m_SucInvalidList)
				{
					invalidObj.SetActive(false);
				}

				//食べ物を生成して表示
				int nSetNum = selectItem.m_Type - ItemData.eTYPE_LIST.COOK1;
				GameObject foodGm = Instantiate(m_FoodPrefabList[nSetNum]);
				foodGm.transform.SetParent(mouse.m_FoodPos.transform, false);
			}
		}
	}

	/// <summary>
	/// ネズミの中で食べ中のネズミチェック
	/// </summary>
	/// <returns></returns>
	private bool IsEating()
	{
		bool bIsEating = false;
		foreach (GimmickMouse mouse in m_MouseList)
		{
			//動作中判定出たらbreak
			if (!mouse.CanEat())
			{
				bIsEating = true;
				break;
			}
		}
		return bIsEating;
	}
}
