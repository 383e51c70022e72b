/*
 * Runs a ten-slot item bar that shows five slots at a time, with a background and an icon that are
 * dragged or animated between the left and right ends. Items are copied into the first free slot,
 * packed to the front after any change, and reparented under slot transforms; cat pieces skip the
 * slots and spawn an effect instead. Input arrives through callbacks registered on the InputGame
 * of the "Common" object. The selection cursor, the detail window and the arrows are kept in step
 * with paging and dragging.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class ItemManager : MonoBehaviour
{
	private enum eSCROLL_LIST
	{
		NONE,
		START_L,
		START_R,
		WAIT,
		END,
		MAX
	};

	private enum eSCROLL_TYPE_LIST
	{
		DIRECT_L,
		DIRECT_R,
		LEFT,
		RIGHT,
		MAX
	};

	private const int PAGE_ITEM_MAX = 5;
	private const int ITEM_MAX = 10;

	[Header("・選択カーソルのプレハブ")]
	public GameObject m_SelCursolPrefab;
	[Header("・ピース獲得エフェクト")]
	public GameObject m_PieceGetEffect;
	[Header("・アイテム詳細ウインドウ")]
	public ItemWindow m_ItemWindow;
	[Header("・アイテム欄の→")]
	public GameObject m_ArrowNext;
	[Header("・アイテム欄の←")]
	public GameObject m_ArrowBack;
	[Header("・スクロールBGObj")]
	public GameObject m_ScrollObject;
	[Header("・スクロールアイコンObj")]
	public GameObject m_ScrollIconObject;
	[Header("・スクロールBGのwidth")]
	public float m_ScrollWidth = 7.8f;
	[Header("・スクロールアイコンのwidth")]
	public float m_ScrollIconWidth = 4;
	[Header("・1マスの移動時間（秒）")]
	public float m_MoveTime = 0.1f;
	[Header("・スクロールBGの左端")]
	public float m_ScrollStart = 3.9f;
	[Header("・スクロールアイコンの左端")]
	public float m_ScrollIconStart = 1.75f;
	/// <summary>
	/// Drives UpdateScroll: START_L or START_R sets up one animation, WAIT plays it and END returns
	/// to NONE; drags start only in NONE.
	/// </summary>
	private eSCROLL_LIST m_eScrollStep;
	[Header("・スクロールアニメーション")]
	public AnimationCurve m_ScrollCurve;
	[Header("・長押し中のプレハブ")]
	public GameObject m_PressPrefab;
	private GameObject m_PressIcon;

	[Header("・所持しているアイテム")]
	public List<ItemData> m_ItemList = new List<ItemData>();
	/// <summary>
	/// Slot contents by index; the item in slot i sits under m_PosList[i].
	/// </summary>
	public ItemData[] m_ItemArray = new ItemData[ITEM_MAX];

	private ItemData m_SelectItem;
	private GameObject m_SelCursol;

	private CatPieceManager m_CatPieceManager;
	private int m_PageNo;
	private List<Transform> m_PosList;

	private float m_ScrollTime;
	private float m_ScrollEndTime;
	private Vector3 m_StartPos;
	private Vector3 m_EndPos;

	private Vector3 m_IconStartPos;
	private Vector3 m_IconEndPos;

	// Use this for initialization
	void Start ()
	{
		Transform[] trans = GetComponentsInChildren<Transform>();
		m_PosList = new List<Transform>(trans);
		// Only transforms whose name contains the slot prefix are kept, in hierarchy order, so
		// index i of m_PosList is slot i.
		m_PosList.RemoveAll(val =>
		 {
			 return (val.name.IndexOf("prf_if_bg_icon_no_") < 0);
		 });

		m_CatPieceManager = GetComponentInChildren<CatPieceManager>();

		GameObject common = GameObject.FindGameObjectWithTag("Common");
		if (common)
		{
			m_InputGame = common.GetComponent<InputGame>();
			// These callbacks stay registered until OnDisable clears them.
			m_InputGame.m_OnDownCallback = OnInputDown;
			m_InputGame.m_OnDragCallback = OnInputDrag;
			m_InputGame.m_OnUpCallback = OnInputUp;
		}

		SetPage();
		SetScroll(eSCROLL_TYPE_LIST.DIRECT_L);
		// Measured after snapping to the left end, this world-space gap keeps the background at a
		// fixed offset from the icon while dragging and snapping.
		m_DisXScrollBG = m_ScrollObject.transform.position.x - m_ScrollIconObject.transform.position.x;

	}

	private void OnDisable()
	{
		GameObject common = GameObject.FindGameObjectWithTag("Common");
		if (common)
		{
			m_InputGame = common.GetComponent<InputGame>();
			m_InputGame.m_OnDownCallback = null;
			m_InputGame.m_OnDragCallback = null;
			m_InputGame.m_OnUpCallback = null;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		UpdateScroll();
		if (m_IsDrag)
		{
			float x = m_InputGame.GetDragDistanceX();
			// While dragging, the icon x is the start x minus the drag distance, clamped by
			// SetIconPos.
			SetIconPos(m_StartPosX - x);
		}
	}

	private void SetIconPos(float posX)
	{
		float newX = posX;
		if (posX > m_ScrollIconStart)
		{
			newX = m_ScrollIconStart;
		}
		// The icon stays between m_ScrollIconStart and posMin; with eight items and the default
		// widths each step is 4 / 5 = 0.8, so posMin is 1.75 - 3 * 0.8 = -0.65.
		float posMin = m_ScrollIconStart - (GetItemDataNum() - PAGE_ITEM_MAX) * (m_ScrollIconWidth / PAGE_ITEM_MAX);
		if (posX < posMin)
		{
			newX = posMin;
		}
		m_ScrollIconObject.transform.SetPositionX(newX);
		m_ScrollObject.transform.SetPositionX(newX + m_DisXScrollBG);
	}

	private void AdjustIconPos()
	{
		float width = m_ScrollIconWidth / PAGE_ITEM_MAX;
		float half = width / 2;
		float x = m_ScrollIconObject.transform.position.x;
		float posx = 0;
		int page = -1;
		// Snaps to the nearer step: with eight items and x = 0.5, step 2 (0.15) is the first below
		// x, and since 0.5 + 0.4 < 0.95 the icon snaps there.
		for (int i = 1; i < GetItemDataNum(); i++)
		{
			if (x > (m_ScrollIconStart - i * width))
			{
				if (x+ half < (m_ScrollIconStart - (i - 1) * width))
				{
					posx = m_ScrollIconStart - i * width;
					page = i;
				}
				else
				{
					page = i - 1;
				}
				break;
			}
		}
		
		// With one item or fewer no step matches and nothing moves.
		if (page >= 0)
		{
			posx = m_ScrollIconStart - page * width;
			m_ScrollIconObject.transform.SetPositionX(posx);
			// Back hides at step 0 and next at the last step, GetItemDataNum() - 5.
			if (GetItemDataNum() > PAGE_ITEM_MAX)
			{
				m_ArrowBack.SetActive(true);
				m_ArrowNext.SetActive(true);
				if (page == 0)
				{
					m_ArrowBack.SetActive(false);
				}
				if (page == (GetItemDataNum() - PAGE_ITEM_MAX))
				{
					m_ArrowNext.SetActive(false);
				}
			}
			
			m_ScrollObject.transform.SetPositionX(posx + m_DisXScrollBG);
		}
	}

	private InputGame m_InputGame;
	float m_StartPosX;
	bool m_IsDrag;
	float m_DisXScrollBG;

	public void OnInputDown()
	{
		// A drag starts only when no scroll is running, more than five items are held, and the
		// touch begins inside a fixed world-space rectangle.
		if (m_eScrollStep == eSCROLL_LIST.NONE)
		{
			if (GetItemDataNum() > PAGE_ITEM_MAX)
			{
				Vector3 v = m_InputGame.GetStartPos();
				Vector3 vWorld = Camera.main.ScreenToWorldPoint(v);
				if (-2.8f < vWorld.x && vWorld.x < 2.8f && -5f < vWorld.y && vWorld.y < -3.8f)
				{
					m_IsDrag = true;
					m_StartPosX = m_ScrollIconObject.transform.position.x;
				}
			}
		}
	}

	public void OnInputDrag()
	{
		if (m_IsDrag)
		{
			float x = Mathf.Abs(m_InputGame.GetDragDistanceX());
			// Movement under 0.75 units is left to the items as a tap; beyond it the selection is
			// dropped, the window closed, and each item marked so its pending click is ignored.
			if (x > 0.75f)
			{
				if (m_SelCursol)
				{
					CloseDetailWIndow();
					PressItemEvent(false);
					DelCursol();
				}
				foreach(ItemData data in m_ItemArray)
				{
					if (data)
					{
						data.m_IsSelCancel = true;
					}
				}

				// The arrows follow the icon, hiding at either clamp limit.
				if (m_ScrollIconObject.transform.position.x >= m_ScrollIconStart)
				{
					m_ArrowBack.gameObject.SetActive(false);
				}
				else
				{
					m_ArrowBack.gameObject.SetActive(true);
				}

				float posMin = m_ScrollIconStart - (GetItemDataNum() - PAGE_ITEM_MAX) * (m_ScrollIconWidth / PAGE_ITEM_MAX);
				if (m_ScrollIconObject.transform.position.x <= posMin)
				{
					m_ArrowNext.SetActive(false);
				}
				else
				{
					m_ArrowNext.SetActive(true);
				}

			}
		}
	}

	public void OnInputUp()
	{
		m_IsDrag = false;
		AdjustIconPos();
	}

	// 最終シーンで何個ネコのカケラを持っているか
	public int GetCatNum()
	{
		return m_CatPieceManager.m_NowNum;
	}

	public bool IsGetAllCatPiece()
	{
		return m_CatPieceManager.IsGetAllPiece();
	}

	public bool IsGetLast1CatPiece()
	{
		return m_CatPieceManager.IsGetLast1Piece();
	}

	/// <summary>
	/// Returns the first empty slot index, or -1 when all ten are full.
	/// </summary>
	private int GetBlankItemDataIndex()
	{
		for (int i = 0; i < m_ItemArray.Length; i++)
		{
			if (m_ItemArray[i] == null)
			{
				return i;
			}
		}
		return -1;
	}

	private int GetItemDataNum()
	{
		int cnt = 0;
		for (int i = 0; i < m_ItemArray.Length; i++)
		{
			if (m_ItemArray[i])
			{
				cnt += 1;
			}
		}
		return cnt;
	}

	public void AddItem(ItemData data, bool isDirect = false)
	{
		// Types ordered before CAT_PIECE1 are slot items; the rest are cat pieces.
		if (data.m_Type < ItemData.eTYPE_LIST.CAT_PIECE1)
		{
			int index = GetBlankItemDataIndex();
			ItemData instance = null;
			if (index >= 0)
			{
				// The slot holds a new copy rather than the passed object.
				instance = Instantiate(data);
				m_ItemArray[index] = instance;
				instance.transform.SetParent(m_PosList[index], false);
				instance.transform.AddLocalPositionY(-0.04f);
				instance.m_ItemManager = this;
				instance.m_PressEvent.AddListener(PressItemEvent);
				SpriteRenderer sr = instance.GetComponent<SpriteRenderer>();
				if (sr)
				{
					sr.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
				}
			}
			// With all slots full no copy is made, but the slots are still repacked and the page
			// may still change.
			SortPos();
			if (GetItemDataNum() > PAGE_ITEM_MAX)
			{
				// With more than five items the bar scrolls to its right end.
				ChangePage(1);
			}
			// Opened after the page change, which closes the detail window.
			if (instance && !isDirect && m_ItemWindow)
			{
				m_ItemWindow.ShowDetailData(instance, true);
			}
		}
		else
		{
			// For example CAT_PIECE3 gives 2.
			int num = data.m_Type - ItemData.eTYPE_LIST.CAT_PIECE1;
			GameObject effect = Instantiate(m_PieceGetEffect);
			PieceGetEvent script = effect.GetComponent<PieceGetEvent>();
			if (script)
			{
				script.m_CatPieceManager = m_CatPieceManager;
				script.m_No = num;
			}
		}
	}

	public void UseItem(ItemData data)
	{
		if (m_SelectItem == data)
		{
			// A negative m_UseCount never decreases; a count of 1 or 0 falls to 0 or below here
			// and removes the item.
			if (data.m_UseCount >= 0)
			{
				data.m_UseCount -= 1;
				if (data.m_UseCount <= 0)
				{
					for (int i = 0; i < m_ItemArray.Length; i++)
					{
						// Only the slot holding the used item is cleared.
						if (m_ItemArray[i] == data)
						{
							m_ItemArray[i] = null;
						}
					}
					DelCursol();
					Destroy(data.gameObject);
					SortPos();
					// After removal, more than five items scroll to the right end and exactly five
					// to the left; fewer leave the page unchanged.
					if (GetItemDataNum() > PAGE_ITEM_MAX)
					{
						ChangePage(1);
					}
					else if (GetItemDataNum() == PAGE_ITEM_MAX)
					{
						ChangePage(-1);
					}
				}
			}
		}
	}

	public void SelectItem(ItemData data)
	{
		if (m_SelCursolPrefab)
		{
			if (m_SelectItem != data)
			{
				if (m_SelCursol == null)
				{
					m_SelCursol = Instantiate(m_SelCursolPrefab);
				}
				foreach (Transform tran in m_PosList)
				{
					ItemData script = tran.GetComponentInChildren<ItemData>();
					if (script == data)
					{
						// The chosen slot transform is raised 0.1 and the previous one lowered
						// 0.1; DelCursol lowers it likewise, so each raise is undone once.
						tran.AddPositionY(0.1f);
						m_SelCursol.transform.SetParent(tran.parent, false);
						m_SelCursol.transform.SetPositionX(tran.position.x);
						m_SelCursol.transform.SetPositionY(script.transform.position.y);
						break;
					}
				}

				if (m_SelectItem)
				{
					foreach (Transform tran in m_PosList)
					{
						if (tran.GetComponentInChildren<ItemData>() == m_SelectItem)
						{
							tran.AddPositionY(-0.1f);
							break;
						}
					}
				}

				m_SelectItem = data;
			}
			else
			{
				// Choosing the selected item again clears the selection.
				DelCursol();
			}
		}
	}

	public ItemData GetSelect()
	{
		return m_SelectItem;
	}

	public void ShowSelectItemDetail()
	{
		if (m_ItemWindow && m_SelectItem && m_SelectItem.m_DetailObj && m_ItemWindow)
		{
			m_ItemWindow.ShowDetailData(m_SelectItem, false);
			// Ends any drag and snaps the icon, as a release would.
			OnInputUp();
		}
	}

	public void CloseDetailWIndow()
	{
		m_ItemWindow.Close();
	}

	public bool IsDetailWindow(ItemData data)
	{
		bool same = false;
		// True only with a selection and when m_ItemWindow.IsSameItem(data) holds; data itself
		// need not be the selection.
		if (m_SelectItem)
		{
			if (m_ItemWindow.IsSameItem(data))
			{
				same = true;
			}
		}
		return same;
	}

	public void PressItemEvent(bool isPress)
	{
		if (isPress)
		{
			// Only one press icon exists at a time, and release destroys it.
			if (m_PressIcon == null)
			{
				m_PressIcon = Instantiate(m_PressPrefab);
			}
		}
		else
		{
			Destroy(m_PressIcon);
			m_PressIcon = null;
		}
	}

	public void SetPieceMax(int num)
	{
		m_CatPieceManager.SetMax(num);
	}

	public void SetPieceNumMax()
	{
		m_CatPieceManager.SetNumMax();
	}

	public void ChangePage(int moveNum)
	{
		// The page clamps to 0 or 1: a total of 0 or less animates left, anything else animates
		// right, even when already there.
		m_PageNo += moveNum;
		if (m_PageNo <= 0)
		{
			m_PageNo = 0;
			SetScroll(eSCROLL_TYPE_LIST.LEFT);
		}
		else if (m_PageNo >= 1)
		{
			m_PageNo = 1;
			SetScroll(eSCROLL_TYPE_LIST.RIGHT);
		}
		SetPage();
		CloseDetailWIndow();
	}

	/// <summary>
	/// On page 1 only back shows; on page 0 next shows only with more than five items.
	/// </summary>
	private void SetPage()
	{
		if (m_PageNo > 0)
		{
			m_ArrowBack.SetActive(true);
			m_ArrowNext.SetActive(false);
		}
		else
		{
			m_ArrowBack.gameObject.SetActive(false);
			if (GetItemDataNum() > PAGE_ITEM_MAX)
			{
				m_ArrowNext.SetActive(true);
			}
			else
			{
				m_ArrowNext.SetActive(false);
			}
		}
	}

	private void DelCursol()
	{
		// Besides removing the cursor, this lowers the selected slot again and clears the
		// selection; SetScroll calls it, so every scroll drops the selection.
		Destroy(m_SelCursol);
		if (m_SelectItem)
		{
			foreach (Transform tran in m_PosList)
			{
				if (tran.GetComponentInChildren<ItemData>() == m_SelectItem)
				{
					tran.AddPositionY(-0.1f);
					break;
				}
			}
		}

		m_SelectItem = null;
		m_SelCursol = null;
	}

	private void SortPos()
	{
		//アイテムの位置整列
		List<ItemData> newArray = new List<ItemData>(m_ItemArray);
		// Every null is dropped; the loop then packs what remains to the front.
		newArray.RemoveAll(val => val == null);
		for (int i = 0; i < ITEM_MAX; i++)
		{
			if (i < newArray.Count)
			{
				m_ItemArray[i] = newArray[i];
			}
			else
			{
				m_ItemArray[i] = null;
			}
		}

		// Items found among this object's children move under the slot transform of their new
		// index.
		ItemData[] ItemList = GetComponentsInChildren<ItemData>();
		List<ItemData> ItemDataList = new List<ItemData>(ItemList);
		for (int icnt = 0; icnt < m_ItemArray.Length; icnt++)
		{
			if (m_ItemArray[icnt])
			{
				// Slot objects are matched by identity, so two items of the same type keep their own.
				ItemData data = ItemDataList.Find(val =>
				 {
					 return (val == m_ItemArray[icnt]);
				 });
				if (data)
				{
					data.gameObject.transform.SetParent(m_PosList[icnt], false);
				}
			}
		}
	}

	private void SetScroll(eSCROLL_TYPE_LIST type)
	{
		DelCursol();
		// DIRECT modes place both objects at once; LEFT and RIGHT only start the UpdateScroll
		// animation.
		switch(type)
		{
		case eSCROLL_TYPE_LIST.DIRECT_L:
			m_ScrollObject.transform.SetLocalPositionX(m_ScrollStart);
			m_ScrollIconObject.transform.SetLocalPositionX(m_ScrollIconStart); // 1.75f
			break;
		case eSCROLL_TYPE_LIST.DIRECT_R:
			m_ScrollObject.transform.SetLocalPositionX(m_ScrollStart - (GetItemDataNum() - PAGE_ITEM_MAX) * (m_ScrollWidth / PAGE_ITEM_MAX));
			m_ScrollIconObject.transform.SetLocalPositionX(m_ScrollIconStart - (GetItemDataNum() - PAGE_ITEM_MAX) * (m_ScrollIconWidth / PAGE_ITEM_MAX));
			break;
		case eSCROLL_TYPE_LIST.LEFT:
			m_eScrollStep = eSCROLL_LIST.START_L;
			break;
		case eSCROLL_TYPE_LIST.RIGHT:
			m_eScrollStep = eSCROLL_LIST.START_R;
			break;
		}
	}

	private void UpdateScroll()
	{
		switch (m_eScrollStep)
		{
		case eSCROLL_LIST.START_L:
		case eSCROLL_LIST.START_R:
			// Scroll length in steps: eight items give 3 steps, 0.3 seconds at the default
			// m_MoveTime; five or fewer give 0.
			int count = GetItemDataNum() - PAGE_ITEM_MAX;
			if (count < 0)
			{
				count = 0;
			}
			m_ScrollTime = 0;
			m_ScrollEndTime = count * m_MoveTime;
			m_StartPos = m_ScrollObject.transform.localPosition;
			m_EndPos = m_StartPos;

			m_IconStartPos = m_ScrollIconObject.transform.localPosition;
			m_IconEndPos = m_IconStartPos;

			if (m_eScrollStep == eSCROLL_LIST.START_L)
			{
				m_EndPos.x = m_ScrollStart;
				m_IconEndPos.x = m_ScrollIconStart; // 1.75f
			}
			else
			{
				// Per step the background moves m_ScrollWidth / 5 and the icon m_ScrollIconWidth /
				// 5.
				m_EndPos.x = m_ScrollStart - count * (m_ScrollWidth / PAGE_ITEM_MAX);
				m_IconEndPos.x = m_ScrollIconStart - count * (m_ScrollIconWidth / PAGE_ITEM_MAX);
			}
			m_eScrollStep = eSCROLL_LIST.WAIT;
		break;
		case eSCROLL_LIST.WAIT:
			m_ScrollTime += Time.deltaTime;
			float nTime = m_ScrollTime / m_ScrollEndTime;
			// With zero duration, the first WAIT frame with any elapsed time clamps nTime to 1 and
			// finishes.
			if (m_ScrollTime > m_ScrollEndTime)
			{
				nTime = 1;
				m_eScrollStep = eSCROLL_LIST.END;
			}

			// The curve reshapes the 0 to 1 progress, and both objects are interpolated at the
			// same rate.
			float rate = m_ScrollCurve.Evaluate(nTime);
			var pos = Vector3.Lerp(m_StartPos, m_EndPos, rate);
			m_ScrollObject.transform.localPosition = pos;

			var iconPos = Vector3.Lerp(m_IconStartPos, m_IconEndPos, rate);
			m_ScrollIconObject.transform.localPosition = iconPos;
			break;
		case eSCROLL_LIST.END:
			// The extra END frame returns to NONE, after which drags may start again.
			m_eScrollStep = eSCROLL_LIST.NONE;
			break;
		}
	}

	[ContextMenu("Test")]
	public void Test()
	{
		// Pads m_ItemList to ITEM_MAX entries and animates right; the scroll length comes from
		// m_ItemArray, which this leaves unchanged.
		for (int i = m_ItemList.Count; i < ITEM_MAX; i++)
		{
			m_ItemList.Add(new ItemData());
		}
		SetScroll(eSCROLL_TYPE_LIST.RIGHT);
	}

	[ContextMenu("Test2")]
	public void Test2()
	{
		SetScroll(eSCROLL_TYPE_LIST.LEFT);
	}
}
