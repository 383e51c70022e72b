/*
 * One inventory item that handles its own pointer input. A tap selects it through ItemManager, and
 * holding an already-selected item for 1.2 seconds opens its detail window. Press changes are
 * broadcast through m_PressEvent, which ItemManager listens to when it adds the item.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;


public class ItemData : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
	, IPointerExitHandler
{
	public enum eTYPE_LIST
	{
		NONE,
		BACKET,
		BACKET_WATER,
		ORIGAMI,
		BELL,
		SLED,
		SANTA,
		CANDLE,
		MATCH,
		ORB,
		WATERING_CAN,
		SHOVEL,
		KEY1,
		SWEET,
		SCOOP,
		NET,
		CORKSCREW,
		FISH,
		COOK1,
		COOK2,
		COOK3,
		COOK4,
		COOK5,
		COOK6,
		PAZZULE,
		BROOM,
		LIGHT,
		SCISSORS,
		PUMPKIN,
		KEY2,
		CHESS1,
		CHESS2,
		CHESS3,
		KNIGHT_KEY,
		MILK,
		REMOCON,
		CLOCK_KEY,
		LIGHT_BULB_R,
		LIGHT_BULB_G,
		FIREWOOD,
		KEY3,
		MOJI_I,
		MOJI_V,
		UMBRELLA,
		TREE,
		RABBIT,
		FISH2,
		PUMPKIN2,
		SNOWMAN,
		TUTORIAL_KEY,
		CAT_PIECE1,
		CAT_PIECE2,
		CAT_PIECE3,
		CAT_PIECE4,
		CAT_PIECE5,
		MAX,
	};


	public class PressEvent : UnityEvent<bool>
	{
	}


	[Header("・アイテムの種類")]
	public eTYPE_LIST m_Type;
	[Header("・使用回数（-1:無制限)")]
	public int m_UseCount;
	[Header("・選択時Obj")]
	public GameObject m_DetailObj;
	[Header("・獲得時のみObj")]
	public GameObject m_GetOnlyObj;
	
	/// <summary>
	/// ItemManager sets this when a drag scrolls the bar, so the click that ends the drag does not
	/// select; the next pointer down clears it.
	/// </summary>
	public bool m_IsSelCancel { get; set; }

	[System.NonSerialized]
	public ItemManager m_ItemManager;

	[System.NonSerialized]
	public bool m_bStart;

	private bool m_IsPress;
	private float m_Time;
	public PressEvent m_PressEvent = new PressEvent();
	private bool m_IsCloseing;

	void Start()
	{
		m_ItemManager = FindObjectOfType<ItemManager>();
	}

	// Update is called once per frame
	void Update()
	{
		if (m_IsPress)
		{
			m_Time -= Time.deltaTime;
			if (m_Time < 0)
			{
				m_ItemManager.ShowSelectItemDetail();
				SetPress(false);
			}
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (m_ItemManager != null && !m_IsSelCancel)
		{
			if (!m_ItemManager.IsDetailWindow(this))
			{
				m_ItemManager.SelectItem(this);
				m_ItemManager.CloseDetailWIndow();
			}
			else
			{
				// The window closes only if it already showed this item when the press began.
				if (m_IsCloseing)
				{
					m_ItemManager.CloseDetailWIndow();
					m_IsCloseing = false;
				}
			}
		}
	}

	public void OnPointerDown(PointerEventData data)
	{
		m_IsSelCancel = false;
		if (m_ItemManager.IsDetailWindow(this))
		{
			m_IsCloseing = true;
		}
		else if (!m_IsPress)
		{
			// The long-press timer starts only on the current selection, and a second down during
			// a press cancels it.
			if (m_ItemManager.GetSelect() == this)
			{
				SetPress(true);
				m_Time = 1.2f;
			}
		}
		else
		{
			SetPress(false);
		}
	}

	public void OnPointerUp(PointerEventData data)
	{
		// Releasing or leaving the item cancels the press before the timer runs out.
		SetPress(false);
	}

	public void OnPointerExit(PointerEventData data)
	{
		SetPress(false);
	}

	private void SetPress(bool isPress)
	{
		m_IsPress = isPress;
		// Each change notifies listeners, so ItemManager's press icon appears and disappears with
		// the press.
		m_PressEvent.Invoke(isPress);
	}
}
