/*
 * Runs the ending scene as a step machine that Update advances once per frame. It fades in from
 * white, turns on the listed animators, waits before starting the BGM, and lets the animations
 * play for a set time. It then fades out to white, waits again, and changes scene. The scene goes
 * back to the gallery if the ending was entered from there, and to home otherwise. One timer field
 * is reused by every timed wait. When the scene came from the gallery, a click during the waiting
 * steps jumps straight to the fade-out.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndingEvent : MonoBehaviour {
	/// <summary>
	/// Set in Start from the object tagged Common; Update reads its previous scene to pick the
	/// return scene and to decide whether a click may skip.
	/// </summary>
	private CommonData m_CommonData;

	// 進行ステップ
	private enum eSTEP_LIST {
		/// <summary>
		/// The order of these values matters: the skip check at the end of Update uses &gt;= WAIT
		/// and &lt; FADEOUT, so only WAIT and ANIMWAIT accept a skipping click.
		/// </summary>
		NONE = 0,
		FADEIN,
		FADEWAIT,
		WAIT,
		ANIMWAIT,
		FADEOUT,
		FADEAFTER_WAIT,
		CHANGE_SCENE,
	}

	private eSTEP_LIST			m_eStep;

	[Header("・待機後再生するアニメ")]
	public List<Animator>		m_AnimList;

	[Header("・ＢＧＭ開始待機時間")]
	public float				m_WaitBgmTime;

	[Header("・待機時間")]
	public float				m_WaitTime;

	[Header("・フェード時間(終了時)")]
	public float				m_EndFadeTime;

	[Header("・フェード後待機時間")]
	public float				m_EndFadeWaitTime;

	[Header("・フェード時間")]
	public float				m_FadeTime = 1.0f;

	[Header("・ＢＧＭ")]
	public AudioClip			m_StartBGM;

	private FadeBoard			m_FadeBoard;
	/// <summary>
	/// Countdown in seconds shared by WAIT, ANIMWAIT and FADEAFTER_WAIT; each step that ends
	/// reloads it for the next wait.
	/// </summary>
	private float				m_Time;
	
	//---Unity---------------------------

	// 初期化
	void Start () {
		// If no object carries the Common tag, the scene data and fade board stay unset; the fade
		// steps then treat a missing board as an already finished fade.
		GameObject go = GameObject.FindGameObjectWithTag( "Common" );
		if( go ) {
			m_CommonData = go.GetComponent< CommonData >();
			m_CommonData.FindMainCamera();
            m_CommonData.AdjustCamera();

			m_FadeBoard = m_CommonData.GetFadeBoard();
		}

		// Start only sets the first step; the fade itself begins on the first Update.
		m_eStep = eSTEP_LIST.FADEIN;
	}

	// 更新
	void Update () {
		switch( m_eStep ) {
			// フェードイン
			case eSTEP_LIST.FADEIN:
				if( m_FadeBoard ) {
					m_FadeBoard.Start( FadeBoard.eTYPE_LIST.FADEIN, FadeBoard.eCOLOR_LIST.WHITE, m_FadeTime );
				}
				m_eStep = eSTEP_LIST.FADEWAIT;
				break;
			// フェード終了待ち
			case eSTEP_LIST.FADEWAIT:
				if (m_FadeBoard == null || m_FadeBoard.GetState() == FadeBoard.eSTEP_LIST.NONE) {
					m_Time = m_WaitBgmTime;

					// Animators are switched on only after the fade-in finishes, so their playback
					// starts once the screen is visible.
					foreach(Animator animator in m_AnimList) {
						animator.gameObject.SetActive( true );
						animator.enabled = true;
					}

					m_eStep = eSTEP_LIST.WAIT;
				}
				break;
			// 待機
			case eSTEP_LIST.WAIT:
				m_Time -= Time.deltaTime;
				// Example: with m_WaitBgmTime at 2 and 60 frames per second, about 120 frames pass
				// before the BGM starts and m_Time is reloaded with m_WaitTime.
				if( m_Time < 0.0f ) {
					if( m_StartBGM ) {
						SoundManager.Instance.PlayBGM( m_StartBGM, 0.0f );
					}
					m_Time = m_WaitTime;
					m_eStep = eSTEP_LIST.ANIMWAIT;
				}
				break;
			// アニメを見せておく
			case eSTEP_LIST.ANIMWAIT:
				m_Time -= Time.deltaTime;
				if (m_Time < 0.0f) {
					if( m_FadeBoard ) {
						m_FadeBoard.Start( FadeBoard.eTYPE_LIST.FADEOUT, FadeBoard.eCOLOR_LIST.WHITE, m_EndFadeTime );
					}
						m_eStep = eSTEP_LIST.FADEOUT;
				}
				break;
			// フェードアウト待ち
			case eSTEP_LIST.FADEOUT:
				if (m_FadeBoard == null || m_FadeBoard.GetState() == FadeBoard.eSTEP_LIST.NONE) {
					// The skip path zeroes m_EndFadeWaitTime, so the next frame's subtraction goes
					// below zero and the scene changes right after the fade.
					m_Time = m_EndFadeWaitTime;
					m_eStep = eSTEP_LIST.FADEAFTER_WAIT;
				}
				break;
			// フェードアウト後待機 
			case eSTEP_LIST.FADEAFTER_WAIT:
				m_Time -= Time.deltaTime;
				if (m_Time < 0.0f) {
					m_eStep = eSTEP_LIST.CHANGE_SCENE;
				}
				break;
			// シーン変更中
			case eSTEP_LIST.CHANGE_SCENE:
				// The gallery is the return target only when the ending was entered from the
				// gallery; every other previous scene leads home.
				if( m_CommonData.m_ePreScene == CommonData.eSCENE_LIST.GALLERY ) {
					m_CommonData.ChangeScene( CommonData.eSCENE_LIST.GALLERY );
				} else {
					m_CommonData.ChangeScene( CommonData.eSCENE_LIST.HOME );
				}
				// NONE has no case, so the machine idles after one ChangeScene request instead of
				// repeating it every frame.
				m_eStep = eSTEP_LIST.NONE;
				break;
		}

		// FADEOUT is outside the range, so a click during the fade-out does not restart it.
		if( ( m_eStep >= eSTEP_LIST.WAIT ) && ( m_eStep < eSTEP_LIST.FADEOUT ) && m_CommonData.m_ePreScene == CommonData.eSCENE_LIST.GALLERY ) {
			if (Input.GetMouseButtonDown(0)) {
				SoundManager.Instance.StopBGM(0.0f);

				if( m_FadeBoard ) {
					m_FadeBoard.Start( FadeBoard.eTYPE_LIST.FADEOUT, FadeBoard.eCOLOR_LIST.WHITE, 1.0f );
				}

				// The skip uses a fixed one-second fade and no wait afterward, instead of
				// m_EndFadeTime and m_EndFadeWaitTime.
				m_EndFadeWaitTime = 0.0f;
				m_eStep = eSTEP_LIST.FADEOUT;
			}
		}

	}
}
