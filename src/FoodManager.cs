using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 食べモノミニゲームのギミッククラス
/// </summary>
public class FoodManager : MonoBehaviour
{
	[Header("・食べ物の当り判定リスト")]
	public List<Collider2D> m_ColiderList;
	[Header("・皿リスト")]
	public List<GameObject> m_DishList;
	[Header("・ネズミリスト")]
	public List<GameObject> m_MouseList;
	
	/// <summary>
	/// 必要なスクリプト保持用
	/// </summary>
	private ItemManager m_ItemManager;

	/// <summary>
	/// 開始
	/// </summary>
	private void Start()
	{
		m_ItemManager = FindObjectOfType<ItemManager>();
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		//食べ物をリストに保存
		List<ItemData> foodList = new List<ItemData>(m_ItemManager.m_ItemArray);
		// Counts the food items currently held, types COOK1 through COOK6.
		foodList = foodList.FindAll(val => val != null && ItemData.eTYPE_LIST.COOK1 <= val.m_Type && val.m_Type <= ItemData.eTYPE_LIST.COOK6);

		//ネズミの数取得
		int setMouseCount = 0;
		foreach(GameObject gmObj in m_MouseList)
		{
			if(gmObj && gmObj.activeSelf)
			{
				setMouseCount++;
			}
		}

		//設置数が規定数以上なら、置けなくする
		if(foodList.Count >= setMouseCount)
		{
			foreach (Collider2D col in m_ColiderList)
			{
				col.enabled = false;
			}
		}
		//まだおけるなら可能にする
		else
		{
			for(int i = 0;i<m_ColiderList.Count;i++)
			{
				// Collider i stands for type COOK1 + i, so m_ColiderList must follow the food enum
				// order; a collider whose food is held stays as it was.
				ItemData val = foodList.Find(value => value.m_Type == ItemData.eTYPE_LIST.COOK1 + i);
				if (val == null)
				{
					m_ColiderList[i].enabled = true;
				}
			}
		}

		//食べ物に応じて皿を出したりだしたり
		for (int i = 0; i < m_DishList.Count; i++)
		{
			// Dish i shows only while i is at or above the held food count and below the mouse
			// count; for example with 3 mice and 1 food held, dishes 1 and 2 show.
			if (i < foodList.Count || i >= setMouseCount)
			{
				m_DishList[i].SetActive(false);
			}
			else
			{
				m_DishList[i].SetActive(true);
			}
		}
	}
}
