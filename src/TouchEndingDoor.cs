/*
 * Controls the door that leads to the ending. Start lights it (activates m_Clear) only when all
 * six windows are cleared and the ending has not been seen. A click on the lit door asks MainHome
 * to start the ending, records the ending flag, resets the new-stage flag and removes the door.
 * Otherwise the click plays the closed sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchEndingDoor : MonoBehaviour, IPointerClickHandler {
	public GameObject	m_Clear;
	public AudioClip	m_CloseSE;
	
	private MainHome m_MainHome;
	private CommonData m_CommonData;
	// Use this for initialization
	void Start () {
		m_MainHome = FindObjectOfType<MainHome>();

		// 共通データ取得
		GameObject go = GameObject.FindGameObjectWithTag( "Common" );
		m_CommonData = go.GetComponent< CommonData >();

		// エンディングをすでに見ているか
		bool isClear = true;
		// Any window not in CLEAR stops the check early.
		for( int i = 0; i < 6; ++i ) {
			if( m_CommonData.GetWindowState( i + 1 ) != CommonData.eWINDOW_STATE_LIST.CLEAR ) {
				isClear = false;
				break;
			}
		}

		// Once the ending has been seen the door stays unlit, even with every window cleared.
		if( m_CommonData.IsEndingFlag() ) {
			isClear = false;
		}

		if( isClear ) {
			m_Clear.SetActive( true );
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnPointerClick( PointerEventData eventData ) {
		// 開放済みならエンディングへ
		if (m_Clear.activeSelf) {
			// GotoEnding starts the fade-out; the door is then destroyed so it cannot be clicked
			// again.
			m_MainHome.GotoEnding();

			if( m_CommonData ) {
				m_CommonData.SetEndingFlag();
			}

			// フラグを戻しておく
			m_CommonData.m_IsNewStage = false;

			// オブジェクト消しておく
			Destroy( gameObject );
		} else {
			SoundManager.Instance.PlaySE( m_CloseSE, 0.0f );
		}
	}
}
