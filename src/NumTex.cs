/*
 * Shows a number by swapping the child SpriteRenderer's sprite for entry no of m_NumTexList.
 */
using System.Collections.Generic;
using UnityEngine;

public class NumTex : MonoBehaviour 
{
	public List<Sprite>	m_NumTexList;

	private SpriteRenderer	m_Render = null;
		
	void Start ()
	{
		m_Render = GetComponentInChildren<SpriteRenderer>();
	}
	
	void Update ()
	{
		
	}

	public void		SetNo( int no )
	{
		m_Render.sprite = m_NumTexList[ no ];
	}
}
