/*
 * Shows an item's detail window. ShowDetailData clears earlier sprites, activates the window and
 * spawns the detail sprite; on the item's first showing it also spawns a "got" sprite that waits,
 * fades out and is destroyed. Update drives that fade and a closing animation through one step
 * value. NONE means idle, and closing can start only then, from a click on the object named "Mask"
 * or from Close. Closing shrinks the window toward the item's position, reactivates the item
 * object, then deactivates the window and forgets the item.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ItemWindow : MonoBehaviour, IPointerClickHandler
{

	//--------------------------------------------------------.
	//. 表示ステップ
	//--------------------------------------------------------.
	public enum eSTEP_LIST
	{
		NONE = 0,
		START,
		WAIT,
		FADEOUT,
		END,

		CLOSE,
		CLOSE_WAIT,
		CLOSE_END,

		MAX
	}

	private eSTEP_LIST m_eStep = eSTEP_LIST.NONE;
	private SpriteRenderer m_SpriteRender;

	[SerializeField]
	[Header("・フェード開始前待機時間")]
	private float m_WaitTime = 0.5f;

	[SerializeField]
	[Header("・フェード時間")]
	private float m_FadeTime = 0.5f;

	//-----------------------------------------.
	//. 拡大、縮小処理用
	//-----------------------------------------.
	[Header("・縮小時間")]
	public float m_ScaleTime;
	private Vector3 m_StartPos;

	/// <summary>
	/// The item whose detail is shown; null after the window closes, which makes Close do nothing
	/// until ShowDetailData sets it again.
	/// </summary>
	private GameObject m_ItemObj;

	//--------------------------------------------------------.
	//. ゲーム開始
	//--------------------------------------------------------.
	void Start () {
	}

	/// <summary>
	/// Countdown shared by the wait, fade and close steps, each of which reloads it when entered.
	/// </summary>
	private float m_Time = 0.0f;
	//--------------------------------------------------------.
	//. 更新
	//--------------------------------------------------------.
	void Update () {
		switch( m_eStep )
		{
			case eSTEP_LIST.START:
			{
				m_Time = m_WaitTime;
				m_eStep = eSTEP_LIST.WAIT;
			}
			break;

			case eSTEP_LIST.WAIT:
			{
				m_Time -= Time.deltaTime;
				if ( m_Time < 0.0f )
				{
					m_Time = m_FadeTime;
					m_eStep = eSTEP_LIST.FADEOUT;
				}
			}
			break;

			case eSTEP_LIST.FADEOUT:
			{
				m_Time -= Time.deltaTime;
				if ( m_Time < 0.0f )
				{
					Destroy( m_SpriteRender.gameObject );
					m_eStep = eSTEP_LIST.END;
				}
				else
				{
					// rate runs from 1 down toward 0; with m_FadeTime 0.5 and 0.25 s left, the
					// sprite's alpha is 0.5.
					float rate = m_Time / m_FadeTime;

					Color c = m_SpriteRender.color;
					c.a = rate;
					m_SpriteRender.color = c;
				}
			}
			break;

			case eSTEP_LIST.END:
			{
				m_eStep = eSTEP_LIST.NONE;
			}
			break;


			case eSTEP_LIST.CLOSE:
			{
				m_StartPos = this.transform.localPosition;
				m_Time = m_ScaleTime;
				m_eStep = eSTEP_LIST.CLOSE_WAIT;
			}
			break;

			case eSTEP_LIST.CLOSE_WAIT:
			{
				m_Time -= Time.deltaTime;
				if ( m_Time < 0.0f )
				{
					// The window is put back at its start position and full scale so the next
					// showing does not begin shrunk.
					this.transform.localPosition = m_StartPos;
					this.transform.SetLocalScaleX( 1.0f );
					this.transform.SetLocalScaleY( 1.0f );
					m_ItemObj.SetActive( true );

					CloseDetailWindow();
					m_eStep = eSTEP_LIST.CLOSE_END;
				}
				else
				{
					// Scale goes from 1.0 down to 0.2 as m_Time reaches zero; halfway it is
					// 0.8*0.5+0.2 = 0.6. The lerp likewise moves the window from its start
					// position toward the item's world position, which is assigned as a local
					// position.
					float scale = ( 0.8f * (m_Time / m_ScaleTime) ) + 0.2f;
					this.transform.SetLocalScaleX( scale );
					this.transform.SetLocalScaleY( scale );

					this.transform.localPosition = Vector3.Lerp( m_ItemObj.transform.position, m_StartPos, m_Time / m_ScaleTime );
				}
			}
			break;

			case eSTEP_LIST.CLOSE_END:
			{
				m_eStep = eSTEP_LIST.NONE;
			}
			break;
		}
	}

	public void OnPointerClick( PointerEventData eventData )
	{
		if ( eventData.pointerEnter.name == "Mask" )
		{
			// Only an idle window starts closing, so clicks during the fade or during a close are
			// ignored.
			if ( m_eStep == eSTEP_LIST.NONE )
			{
				m_eStep = eSTEP_LIST.CLOSE;
			}
		}
	}


	public void Close()
	{
		if ( m_eStep == eSTEP_LIST.NONE )
		{
			if ( m_ItemObj != null )
			{
				m_eStep = eSTEP_LIST.CLOSE;
			}
		}
	}

	private void CloseDetailWindow()
	{
		RemoveDetailData();
		this.gameObject.SetActive( false );
		m_ItemObj = null;

	}

	public void ShowDetailData( ItemData data, bool isGetTimming )
	{
		// Clearing first removes sprites left from an earlier item and drops any fade still
		// running.
		RemoveDetailData();

		this.gameObject.SetActive( true );

		if ( data.m_GetOnlyObj != null )
		{
			if ( data.m_bStart == false )
			{
				GameObject newObject = Instantiate( data.m_GetOnlyObj );
				newObject.transform.SetParent( this.gameObject.transform, false );
				m_SpriteRender = newObject.gameObject.GetComponent<SpriteRenderer>();
				// The got sprite is drawn above the detail sprite, which uses order 1.
				m_SpriteRender.sortingOrder = 2;
				// Marking the data keeps later showings of the same item from spawning the got
				// sprite again.
				data.m_bStart = true;
				m_eStep = eSTEP_LIST.START;
			}
		}


		if ( data.m_DetailObj != null )
		{
			GameObject newObject = Instantiate( data.m_DetailObj );
			newObject.transform.SetParent( this.gameObject.transform, false );
			SpriteRenderer spriteRender = newObject.gameObject.GetComponent<SpriteRenderer>();
			spriteRender.sortingOrder = 1;
		}


		m_ItemObj = data.gameObject;

		// When shown at the moment the item is got, the item object is hidden; the close step
		// reactivates it.
		if ( isGetTimming == true )
		{
			m_ItemObj.SetActive( false );
		}
		else
		{
			m_ItemObj.SetActive( true );
		}
	}

	public bool IsSameItem( ItemData data )
	{
		if ( m_ItemObj == data.gameObject )
		{
			return true;
		}

		return false;
	}


	private void RemoveDetailData()
	{
		// Every child sprite is destroyed: the detail sprite and a "got" sprite still fading,
		// whose fade then ends.
		if ( this.gameObject.activeSelf )
		{
			foreach ( SpriteRenderer spriteRender in this.gameObject.GetComponentsInChildren<SpriteRenderer>() )
			{
				Destroy( spriteRender.gameObject );
			}
			if ( m_eStep <= eSTEP_LIST.END )
			{
				m_eStep = eSTEP_LIST.NONE;
			}
		}
	}
}
