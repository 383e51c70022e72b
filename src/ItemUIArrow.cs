/*
 * A tap on an arrow moves the item bar through ItemManager.ChangePage, back for BACK and forward
 * for NEXT; MAX does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;


public class ItemUIArrow : MonoBehaviour, IPointerClickHandler
{
	public enum eTYPE_LIST
	{
		BACK,
		NEXT,
		MAX
	};

	[Header("・矢印の向き")]
	public eTYPE_LIST m_eType;
	private ItemManager m_ItemManager;

	// Use this for initialization
	void Start ()
	{
		m_ItemManager = FindObjectOfType<ItemManager>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// Taps before Start has found the manager are ignored.
		if (m_ItemManager != null)
		{
			switch(m_eType)
			{
			case eTYPE_LIST.BACK:
				m_ItemManager.ChangePage(-1);
				break;
			case eTYPE_LIST.NEXT:
				m_ItemManager.ChangePage(1);
				break;
			}
		}
	}

}
