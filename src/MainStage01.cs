using UnityEngine;

/// <summary>
/// The start of a stage scene: camera, option button, fade-in, hint texts, piece total, tutorial
/// record and BGM. Other objects are touched in the first Update, after every Start has run.
/// </summary>
public class MainStage01 : MonoBehaviour {
	private enum eSTEP_LIST {
		NONE = 0,
		START,
	}

	private eSTEP_LIST			m_eStep;

	[Header("・ネコのカケラ数")]
	public int					m_PieceMax;

	[Header("・ＢＧＭ")]
	public AudioClip			m_StartBGM;

	[Header("・ＢＧＭ２")]
	public AudioClip			m_StartBGM2;

	private CommonData			m_CommonData;

	// 初期化
	void Start () {
		GameObject go = GameObject.FindGameObjectWithTag( "Common" );
		m_CommonData = go.GetComponent< CommonData >();

		m_eStep = eSTEP_LIST.START;
	}

	// 更新
	void Update () {
		switch( m_eStep ) {
			case eSTEP_LIST.START:
				//カメラ調整
				m_CommonData.FindMainCamera();
				m_CommonData.AdjustCamera();
				m_CommonData.m_OptionButton.gameObject.SetActive( true );

				m_CommonData.GetFadeBoard().Start( FadeBoard.eTYPE_LIST.FADEIN, FadeBoard.eCOLOR_LIST.WHITE, 1.0f );

				// ヒントテキスト読み込み（STAGE01～STAGE06 は 1～6）
				if( CommonData.eSCENE_LIST.STAGE01 <= m_CommonData.m_eNowScene && m_CommonData.m_eNowScene <= CommonData.eSCENE_LIST.STAGE06 ) {
					m_CommonData.LoadHintData( (int)m_CommonData.m_eNowScene );
				}

				FindObjectOfType< ItemManager >().SetPieceMax( m_PieceMax );

				// チュートリアルを見た
				if( m_CommonData.m_IsTutorial ) {
					m_CommonData.SaveTutorialEnd();
				}

				if( m_StartBGM ) {
					SoundManager.Instance.PlayBGM( m_StartBGM, 0.0f );
				}
				if( m_StartBGM2 ) {
					SoundManager.Instance.PlayBGM2( m_StartBGM2, 0.0f );
				}

				m_eStep = eSTEP_LIST.NONE;
				break;
		}
	}

	// ステージのＳＥを止める
	public void StopSe() {
		SoundManager.Instance.StopSE();
	}
}
