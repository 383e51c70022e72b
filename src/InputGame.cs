using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Watches the pointer each frame on the common object and raises the down, drag (held) and up
/// callbacks; the item bar uses it for drag scrolling.
/// </summary>
public class InputGame : MonoBehaviour
{
	public UnityAction m_OnDownCallback = null;
	public UnityAction m_OnDragCallback = null;
	public UnityAction m_OnUpCallback = null;

	// 押した位置（スクリーン座標）
	private Vector3 m_StartPos;

	void Update()
	{
		if ( Input.GetMouseButtonDown( 0 ) )
		{
			m_StartPos = Input.mousePosition;
			if ( m_OnDownCallback != null )
			{
				m_OnDownCallback.Invoke();
			}
		}
		else if ( Input.GetMouseButton( 0 ) )
		{
			if ( m_OnDragCallback != null )
			{
				m_OnDragCallback.Invoke();
			}
		}

		if ( Input.GetMouseButtonUp( 0 ) )
		{
			if ( m_OnUpCallback != null )
			{
				m_OnUpCallback.Invoke();
			}
		}
	}

	public Vector3 GetStartPos()
	{
		return m_StartPos;
	}

	// 押した位置から今の位置までのワールドX距離（押した位置 - 今）
	public float GetDragDistanceX()
	{
		return Camera.main.ScreenToWorldPoint( m_StartPos ).x - Camera.main.ScreenToWorldPoint( Input.mousePosition ).x;
	}
}
