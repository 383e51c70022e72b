/*
 * Fades a SpriteRenderer in or out. Start(type, color, time) activates the object, sets the colour
 * and starting alpha, and arms a step machine that Update moves from START to WAIT to END and back
 * to NONE. During WAIT the alpha follows the remaining time: a fade-in goes from 1 to 0 and then
 * deactivates the object, while a fade-out goes from 0 to 1 and leaves the board covering. Callers
 * poll GetState for NONE to learn the fade is done.
 */
using UnityEngine;

public class FadeBoard : MonoBehaviour 
{
	private SpriteRenderer		m_Rederer = null;
	public enum eCOLOR_LIST
	{
		WHITE,
		BLACK,
	};

	public enum eSTEP_LIST
	{
		NONE	= 0,
		START,
		WAIT,
		END,
		MAX,
	};

	public enum eTYPE_LIST
	{
		NONE	= 0,
		FADEIN,
		FADEOUT,
	};

	private eSTEP_LIST		m_eStep 		= eSTEP_LIST.NONE;
	private eTYPE_LIST		m_eType 		= eTYPE_LIST.NONE;
	private float			m_FadeTime;
	private float			m_Time;


	void Start ()
	{
		m_Rederer = GetComponent<SpriteRenderer>();
	}
	
	void Update ()
	{
		switch( m_eStep )
		{
		case eSTEP_LIST.START:
			// START only loads the countdown, so the fade begins on the frame after Start is
			// called.
			m_Time		= m_FadeTime;
			m_eStep 	= eSTEP_LIST.WAIT;
			break;
			
		case eSTEP_LIST.WAIT:
			m_Time -= Time.deltaTime;
			if( m_Time < 0.0f )
			{
				if( m_eType == eTYPE_LIST.FADEIN )
				{		
					SetAlpha( 0.0f );
				}
				else
				{
					SetAlpha( 1.0f );
				}
				m_eStep		= eSTEP_LIST.END;
			}
			else
			{
				float alpha = 0.0f;		
				if( m_eType == eTYPE_LIST.FADEIN )
				{		
					// Example: a 2 s fade with 0.5 s left gives a fade-in alpha of 0.25 and a
					// fade-out alpha of 0.75.
					alpha	= m_Time / m_FadeTime;
				}
				else
				{
					alpha	= 1.0f - ( m_Time / m_FadeTime );
				}
				SetAlpha( alpha );
			}
			break;
		
		case eSTEP_LIST.END:
			if( m_eType == eTYPE_LIST.FADEIN )
			{
				this.gameObject.SetActive( false );
			}
			m_eStep 	= eSTEP_LIST.NONE;
			break;
		}
	}

	public void		Start( eTYPE_LIST eType, eCOLOR_LIST eColor, float time )
	{
		this.gameObject.SetActive( true );
		// This may run before Unity's Start, so the renderer is fetched here if it is still
		// missing.
		if( m_Rederer == null )
		{
			m_Rederer = GetComponent<SpriteRenderer>();
		}
		
		// A fade-in right after a fade-out ignores eColor and keeps the covering colour, so the
		// reveal starts from the colour that filled the screen.
		if( eType == eTYPE_LIST.FADEIN && m_eType == eTYPE_LIST.FADEOUT )
		{		
		}
		else
		{
			switch( eColor )
			{
			case eCOLOR_LIST.WHITE:
				m_Rederer.color = Color.white;
				break;
			case eCOLOR_LIST.BLACK:
				m_Rederer.color = Color.black;
				break;
			}
		}
			
		m_eType 	= eType;
		m_FadeTime	= time;
		m_eStep		= eSTEP_LIST.START;

		// With a zero or negative time the alpha jumps to its final value, and the first WAIT
		// frame takes the finishing branch, so m_FadeTime is never a divisor.
		if( time <= 0.0f )
		{
			switch( m_eType )
			{
			case eTYPE_LIST.FADEIN:
				SetAlpha( 0.0f );
				break;
			case eTYPE_LIST.FADEOUT:
				SetAlpha( 1.0f );
				break;
			}
		}
		else
		{
			switch( m_eType )
			{
			case eTYPE_LIST.FADEIN:
				SetAlpha( 1.0f );
				break;
			case eTYPE_LIST.FADEOUT:
				SetAlpha( 0.0f );
				break;
			}
		}
	}

	public eSTEP_LIST		GetState()
	{
		return m_eStep;
	}

	private void SetAlpha( float alpha )
	{
		Color color = m_Rederer.color;
		color.a = alpha;
		m_Rederer.color = color;
	}
}
