/*
 * Runs the option screen loaded over the current scene. Start sets slider values and per-language
 * labels, shows hint buttons to match saved hint progress, hooks the dialog and ad callbacks, and
 * pauses the game with a time scale of zero. A hint button opens a yes/no dialog, and
 * m_eDialogState records which question is open so ClickEvent knows what a Yes means. A hint opens
 * at once when ads are removed, otherwise after an ad finishes. Going home resumes time, fades to
 * black and changes scene through Update's steps, while CloseOption saves the volumes and unloads
 * the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class OptionMain : MonoBehaviour {
	/// <summary>
	/// Steps for returning home; NONE is idle, and CloseOption acts only then.
	/// </summary>
	public enum eSTEP_LIST
	{
		NONE = 0,
		START,
		FADEOUT,
		END,

		MAX,
	}
	//---------------------------------------------------.
	//・スライダー(BGM volume)
	//---------------------------------------------------.
	[Header("・BGM用スライダー")]
	public Slider m_SliderBgm;
	//---------------------------------------------------.
	//・スライダー(Se volume)
	//---------------------------------------------------.
	[Header("・ＳＥ用スライダー")]
	public Slider m_SliderSe;

	//---------------------------------------------------.
	//・ホームへ戻るボタン
	//---------------------------------------------------.
	[Header("・ホームへ戻るボタン")]
	public GameObject m_ButtonGotoHome;

	//---------------------------------------------------.
	//・ヒントボタン
	//---------------------------------------------------.
	[Header("・ヒント１ボタン")]
	public GameObject m_ButtonHint1;

	[Header("・ヒント２ボタン")]
	public GameObject m_ButtonHint2;

	[Header("・ヒント１")]
	public GameObject m_HintData1;

	[Header("・ヒント２")]
	public GameObject m_HintData2;

	[Header("・広告削除ボタン")]
	public GameObject m_ButtonAdDel;
	[Header("・リストアボタン")]
	public GameObject m_ButtonRestore;
	[Header("・Twitterボタン")]
	public GameObject m_ButtonTwitter;

	[Header("・メインのキャンパス")]
	public Canvas m_MainCanvas;
	[Header("・ダイアログ用キャンパス")]
	public Canvas m_DialogCanvas;

	[Header("・Ｙ／Ｎダイアログ")]
	public DialogYesNo m_Dialog;
	[Header("・警告ダイアログ")]
	public DialogYesNo m_DialogOk;

	[Header("・マスク")]
	public GameObject m_Mask;
	[Header("・プライバシーポリシー")]
	public Text m_PrivacyPolicy;

	private SoundManager	m_SoundManager;
	private HintManager		m_HintManager;

	/// <summary>
	/// Which question the yes/no dialog is answering; it is set before the dialog is shown and read
	/// by ClickEvent and ShowHint.
	/// </summary>
	private enum eDIALOGSTATE_LIST
	{
		NONE,
		HINT1_CHECK,
		HINT2_CHECK,
		GOTO_HOME,
	}
	private eDIALOGSTATE_LIST m_eDialogState;

	private Text	m_HintText1;
	private Text	m_HintText2;

	//---------------------------------------------------.
	//・ステップ管理
	//---------------------------------------------------.
	private eSTEP_LIST	m_eStep;
	private CommonData	m_CommonData;

	//--------------------------------------------------------.
	//. ゲーム開始
	//--------------------------------------------------------.
	void Start () {
		GameObject obj = GameObject.FindGameObjectWithTag( "Common" );
		if ( obj != null )
		{
			m_CommonData = obj.GetComponent<CommonData>();
		}
		// Without common data (the scene opened alone) the labels take the English text.
		CommonData.eLANG_LIST lang = ( m_CommonData != null ) ? m_CommonData.m_eLang : CommonData.eLANG_LIST.ENGLISH;

		m_SoundManager = GameObject.FindObjectOfType<SoundManager>();
		if ( m_SoundManager != null )
		{
			// Sliders start from the sound manager's current volumes, and their labels are set
			// only when a sound manager is found.
			m_SliderBgm.value = m_SoundManager.GetBGMVolume();
			m_SliderSe.value = m_SoundManager.GetSEVolume();

			Text name;
			name = m_SliderBgm.GetComponentInChildren<Text>();
			if ( name != null )
			{
				if ( lang == CommonData.eLANG_LIST.CHINA_HAN )
				{
					name.text = "音樂的音量";
				}
				else if ( lang == CommonData.eLANG_LIST.CHINA_KAN )
				{
					name.text = "音乐的音量";
				}
				else
				{
					name.text = "BGM Volume";
				}
			}

			name = m_SliderSe.GetComponentInChildren<Text>();
			if ( name != null )
			{
				if ( lang == CommonData.eLANG_LIST.CHINA_HAN )
				{
					name.text = "效果音的音量";
				}
				else if ( lang == CommonData.eLANG_LIST.CHINA_KAN )
				{
					name.text = "效果音的音量";
				}
				else
				{
					name.text = "SE Volume";
				}
			}
		}

		m_HintManager = GameObject.FindObjectOfType<HintManager>();
		// Hint texts are fetched before hint progress is applied, because ChangeButton writes into
		// them.
		m_HintText1 = m_HintData1.GetComponentInChildren<Text>();
		m_HintText2 = m_HintData2.GetComponentInChildren<Text>();

		if ( m_HintManager != null )
		{
			// Restores hint progress: after hint 1, that hint shows and the hint 2 button appears;
			// after hint 2, both hints show. Any other state leaves the buttons as laid out.
			switch( m_HintManager.GetState() )
			{
				case HintManager.eHINTSTATE_LIST.HINT1_OPEN:
				{
					ChangeButton( 1 );
				}
				break;
				case HintManager.eHINTSTATE_LIST.HINT2_OPEN:
				{
					ChangeButton( 1 );
					ChangeButton( 2 );
				}
				break;
			}
		}
		Text text;
		text = m_ButtonAdDel.GetComponentInChildren<Text>();
		// Languages without their own case, English included, fall to the default label.
		switch( lang )
		{
			case CommonData.eLANG_LIST.JAPANESE:			text.text = "広告削除";	break;
			case CommonData.eLANG_LIST.CHINA_HAN:			text.text = "刪除廣告";	break;
			case CommonData.eLANG_LIST.CHINA_KAN:			text.text = "删除广告";	break;
			case CommonData.eLANG_LIST.HANGUL:				text.text = "광고 삭제";	break;
			default:										text.text = "Remove Ads";	break;
		}


		text = m_ButtonRestore.GetComponentInChildren<Text>();
		switch( lang )
		{
			case CommonData.eLANG_LIST.JAPANESE:			text.text = "リストア";	break;
			case CommonData.eLANG_LIST.CHINA_HAN:			text.text = "恢復購買";	break;
			case CommonData.eLANG_LIST.CHINA_KAN:			text.text = "恢复购买";	break;
			case CommonData.eLANG_LIST.HANGUL:				text.text = "구매 재개";	break;
			default:										text.text = "Restore";	break;
		}
		// Remove Ads is moved to the centre and Restore is hidden, so one purchase button shows.
		m_ButtonAdDel.transform.SetLocalPositionX( 0.0f );
		m_ButtonRestore.SetActive( false );


		text = m_ButtonTwitter.GetComponentInChildren<Text>();
		switch( lang )
		{
			case CommonData.eLANG_LIST.JAPANESE:			text.text = "公式Twitter";	break;
			case CommonData.eLANG_LIST.CHINA_HAN:			text.text = "官方推特";		break;
			case CommonData.eLANG_LIST.CHINA_KAN:			text.text = "官方推特";		break;
			case CommonData.eLANG_LIST.HANGUL:				text.text = "공식 트위터";	break;
			default:										text.text = "Official Twitter";	break;
		}

		// Both dialogs report presses through these delegates; the OK dialog's handler does
		// nothing.
		m_Dialog.m_ClickEvent = this.ClickEvent;
		m_DialogOk.m_ClickEvent = this.ClickEventOk;

		// ヒントがあるステージかどうか
		MainStage01 mainStage = GameObject.FindObjectOfType<MainStage01>();
		// Outside a MainStage01 scene there are no home or hint buttons; on a stage, an existing
		// StageName object also hides both hint buttons.
		if ( mainStage == null )
		{
			m_ButtonGotoHome.SetActive( false );
			m_ButtonHint1.SetActive( false );
			m_ButtonHint2.SetActive( false );
		}
		else
		{
			// 名前が表示されているかどうか
			StageName stageName = GameObject.FindObjectOfType<StageName>();
			if ( stageName != null )
			{
				m_ButtonHint1.SetActive( false );
				m_ButtonHint2.SetActive( false );
			}
		}

		// ゲーム説明中はヒント芽生えない
		GameObject stageObj = GameObject.Find( "BG_Main_Ex" );
		if ( stageObj != null )
		{
			if ( stageObj.activeSelf )
			{
				m_ButtonHint1.SetActive( false );
			}
		}

		// Both canvases render through the shared main camera, with the main canvas 120 units in
		// front of it.
		if ( m_CommonData != null )
		{
			// Canvasのカメラにセット
			m_MainCanvas.worldCamera = m_CommonData.m_MainCamera;
			// Canvasは2Dなのでカメラとの距離を設定
			m_MainCanvas.planeDistance = 120;
			m_DialogCanvas.worldCamera = m_CommonData.m_MainCamera;
		}

		if ( m_CommonData != null )
		{
			m_CommonData.ChangeButtonTex( "Textures/icon/", m_ButtonGotoHome );
			m_CommonData.ChangeButtonTex( "Textures/icon/", m_ButtonHint1 );
			m_CommonData.ChangeButtonTex( "Textures/icon/", m_ButtonHint2 );
		}

		if ( m_PrivacyPolicy != null )
		{
			switch( lang )
			{
				case CommonData.eLANG_LIST.JAPANESE:			m_PrivacyPolicy.text = "プライバシーポリシー";			break;
				case CommonData.eLANG_LIST.ENGLISH:				m_PrivacyPolicy.text = "Privacy policy";		break;
				case CommonData.eLANG_LIST.CHINA_HAN:			m_PrivacyPolicy.text = "隱私權保護";	break;
				case CommonData.eLANG_LIST.CHINA_KAN:			m_PrivacyPolicy.text = "隐私权保护";	break;
				case CommonData.eLANG_LIST.HANGUL:				m_PrivacyPolicy.text = "개인정보 보호정책";	break;
				default:										m_PrivacyPolicy.text = "Privacy policy";	break;
			}
		}

        // The ad service's finish, fail and close callbacks are pointed at this screen: a finished
        // ad opens the pending hint, and a failed or closed ad lifts the mask.
        if (SingletonMonoBehaviour<AdMediation>.Instance)
        {
			SingletonMonoBehaviour<AdMediation>.Instance.m_ShowEnd = Maio_OnFinishedAd;
            SingletonMonoBehaviour<AdMediation>.Instance.m_FailEvent = Maio_OnFailed;
			SingletonMonoBehaviour<AdMediation>.Instance.m_ClosedEvent = Maio_OnClosedAd;
        }

		// Purchase buttons become interactable only once the store is initialized. Remove Ads
		// stays disabled if ads are already removed, or without common data to record a purchase.
		if ( IAPButton.IAPButtonStoreManager.Instance.StoreController != null &&
		     IAPButton.IAPButtonStoreManager.Instance.ExtensionProvider != null )
		{
			var button_ad = m_ButtonAdDel.GetComponent<Button>();
			if ( button_ad != null )
			{
				if ( m_CommonData != null && !m_CommonData.m_IsAdRelease )
				{
					button_ad.interactable = true;
				}
			}
			button_ad = m_ButtonRestore.GetComponent<Button>();
			if ( button_ad != null )
			{
				button_ad.interactable = true;
			}
		}

		// A time scale of zero pauses deltaTime-driven play under the menu; CloseOption, the home
		// START step and OnDisable each set it back to 1.
		Time.timeScale = 0.0f;
	}
	//--------------------------------------------------------.
	//. 更新
	//--------------------------------------------------------.
	void Update () {
		switch( m_eStep )
		{
			case eSTEP_LIST.START:
			{
				// Entered from the home dialog. Time resumes so the fade can advance, stage sound
				// and music stop, the main canvas goes to sorting order 100, a one-second black
				// fade starts, and the mask blocks input.
				Time.timeScale = 1.0f;
				MainStage01 mainStage = GameObject.FindObjectOfType<MainStage01>();
                mainStage.StopSe();
                SingletonMonoBehaviour<SoundManager>.Instance.StopBGM(0.5f);   

				FadeBoard fade = m_CommonData.GetFadeBoard();
				m_MainCanvas.sortingOrder = 100;	// 裏に回す
				fade.Start( FadeBoard.eTYPE_LIST.FADEOUT, FadeBoard.eCOLOR_LIST.BLACK, 1.0f );
				m_Mask.SetActive( true );

				m_eStep = eSTEP_LIST.FADEOUT;
			}
			break;
					
			case eSTEP_LIST.FADEOUT:
			{
				FadeBoard fade = m_CommonData.GetFadeBoard();
				// The fade board reporting NONE means the fade out has finished.
				if ( fade.GetState() == FadeBoard.eSTEP_LIST.NONE )
				{
					// HOMEへ戻るときは新しく入ったのフラグを消してしまう
					m_CommonData.m_IsNewStage = false;

					m_eStep = eSTEP_LIST.END;
				}
			}
			break;

			case eSTEP_LIST.END:
			{
				// The scene changes one frame after the fade ends, and the steps then return to
				// idle.
				m_CommonData.ChangeScene( CommonData.eSCENE_LIST.HOME );
				m_eStep = eSTEP_LIST.NONE;
			}
			break;

		}
	}

	public void OnDisable()
	{
		// Resuming here covers the object being disabled or the scene unloaded by any route.
		Time.timeScale = 1.0f;
	}



	//--------------------------------------------------------.
	//. オプションを閉じる
	//--------------------------------------------------------.
	public void CloseOption()
	{
		// Ignored while going home. The volumes are copied into common data and saved before
		// unloading, and time resumes so the scene underneath is not left paused.
		if ( m_eStep == eSTEP_LIST.NONE )
		{
			if ( m_CommonData != null )
			{
				m_CommonData.m_BGMVol = m_SliderBgm.value;
				m_CommonData.m_SEVol = m_SliderSe.value;
				m_CommonData.Save();
			}
			Time.timeScale = 1.0f;
			SceneManager.UnloadSceneAsync( "Option" );
		}
	}


	//--------------------------------------------------------.
	//. ＢＧＭのボリューム変更
	//--------------------------------------------------------.
	public void ChangeVolumeBgm()
	{
		// Called as the slider moves, so the volume applies at once; CloseOption later copies the
		// slider value into common data and saves it.
		m_SoundManager.SetBGMVolume( m_SliderBgm.value );
	}

	//--------------------------------------------------------.
	//. ＳＥのボリューム変更
	//--------------------------------------------------------.
	public void ChangeVolumeSe()
	{
		m_SoundManager.SetSEVolume( m_SliderSe.value );
	}

	//--------------------------------------------------------.
	//. Yes/Noダイアログのボタンを押した時の結果
	//--------------------------------------------------------.
	private void ClickEvent()
	{
		// Any answer other than YES clears the pending question. YES on a hint question shows the
		// hint when ads are removed; otherwise an ad plays if the network is reachable, else the
		// error dialog shows. YES on the home question starts the fade when common data exists and
		// otherwise jumps straight to END.
		if ( m_Dialog.m_eResult == DialogYesNo.eRESULT_LIST.YES)
		{
			switch( m_eDialogState )
			{
				case eDIALOGSTATE_LIST.GOTO_HOME:
				{
					if ( m_CommonData != null )
					{
						m_eStep = eSTEP_LIST.START;
					}
					else
					{
						m_eStep = eSTEP_LIST.END;
					}
				}
				break;

				case eDIALOGSTATE_LIST.HINT1_CHECK:
				case eDIALOGSTATE_LIST.HINT2_CHECK:
				{
					if ( m_CommonData.m_IsAdRelease == true )
					{
						ShowHint();
					}
					else
					{
						if ( Application.internetReachability != NetworkReachability.NotReachable )
						{
							ShowAd();
						}
						else
						{
							// エラーメッセージ
							ShowErrorDialog();
						}
					}
				}
				break;
			}
		}
		else
		{
			m_eDialogState = eDIALOGSTATE_LIST.NONE;
		}
	}

	//--------------------------------------------------------.
	//. 警告ダイアログのボタンを押した時の結果
	//--------------------------------------------------------.
	private void ClickEventOk()
	{
	}

	//--------------------------------------------------------.
	//. ホームへ戻る
	//--------------------------------------------------------.
	public void ClickButtonGotoHome()
	{
		// The dialog image path is prefixed with the language folder, so each language has its own
		// dialog texture.
		string filePath = m_CommonData.GetLanguageFolderName() + "Textures/tex_option_home_modoru";
		m_Dialog.Show( filePath );
		m_eDialogState = eDIALOGSTATE_LIST.GOTO_HOME;
	}

	//--------------------------------------------------------.
	//. ヒント表示
	//--------------------------------------------------------.
	public void ClickButtonHint1()
	{
		// The state is set before either branch because ShowHint reads it to choose hint 1.
		m_eDialogState = eDIALOGSTATE_LIST.HINT1_CHECK;
		if ( m_CommonData.m_IsAdRelease == true )
		{
			ShowHint();
		}
		else
		{
			string filePath = m_CommonData.GetLanguageFolderName() + "Textures/tex_option_douga";
			m_Dialog.Show( filePath );
		}
	}

	//--------------------------------------------------------.
	//. ヒント表示２
	//--------------------------------------------------------.
	public void ClickButtonHint2()
	{
		// Set first so ShowHint, or a later YES, opens hint 2.
		m_eDialogState = eDIALOGSTATE_LIST.HINT2_CHECK;
		if ( m_CommonData.m_IsAdRelease == true )
		{
			ShowHint();
		}
		else
		{
			string filePath = m_CommonData.GetLanguageFolderName() + "Textures/tex_option_douga2";
			m_Dialog.Show( filePath );
		}
	}

	//--------------------------------------------------------.
	//. エラーダイアログを表示
	//--------------------------------------------------------.
	public void ShowErrorDialog()
	{
		// The error dialog uses the OK dialog, whose press handler does nothing.
		string filePath = m_CommonData.GetLanguageFolderName() + "Textures/tex_option_net_errer";
		m_DialogOk.Show( filePath );
	}

	//--------------------------------------------------------.
	//. ヒントのテキスト設定
	//--------------------------------------------------------.
	private void SetHintTex( int hintNo )
	{
		if ( m_HintManager != null )
		{
			int stageNo = m_HintManager.m_StageNo;
			int checkPoint = m_HintManager.GetNowCheckPoint();

			// The hint text comes from the current checkpoint; hints 1 and 2 are separate fields
			// of the same record.
			HintData hintData = m_CommonData.GetHintData( checkPoint );
			if ( hintData != null )
			{
				// ヒントがそれぞれ違う
				if ( hintNo == 1 )
				{
					m_HintText1.text = hintData.m_Hint1;
				}
				else
				{
					m_HintText2.text = hintData.m_Hint2;
				}
			}
		}
	}

	//-----------------------------------------------------------.
	//. ボタンを変更する
	//-----------------------------------------------------------.
	private void ChangeButton( int hintNo )
	{
		// Case 1 disables hint 1's button so it can't be pressed again, shows hint 1's text and
		// reveals the hint 2 button, so hint 2 is reachable only after hint 1. Case 2 disables
		// hint 2's button and shows its text. Other numbers do nothing.
		switch( hintNo )
		{
			case 1:
			{
				var button = m_ButtonHint1.GetComponent<Button>();
				if ( button != null )
				{
					button.enabled = false;
				}
				m_ButtonHint2.SetActive( true );
				m_HintData1.SetActive( true );
				SetHintTex( hintNo );
			}
			break;
			case 2:
			{
				var button = m_ButtonHint2.GetComponent<Button>();
				if ( button != null )
				{
					button.enabled = false;
				}

				m_HintData2.SetActive( true );
				SetHintTex( hintNo );
			}
			break;
		}
	}


	private void ShowAd()
	{
		// With no ad ready, ShowAdMediation has started loading one and returned false; the error
		// dialog then shows and the mask comes down so the user can try again.
		if ( ShowAdMediation() == false )
		{
			ShowErrorDialog();
			m_Mask.SetActive( false );
		}
	}

	private bool ShowAdMediation()
	{
		bool retValue = false;

		// The mask blocks input while an ad plays or loads; ShowHint or the ad callbacks take it
		// down.
		m_Mask.SetActive( true );
		// 再生できるなら再生
		if ( SingletonMonoBehaviour<AdMediation>.Instance.IsLoaded() == true )
		{
			SingletonMonoBehaviour<AdMediation>.Instance.Show();
			retValue = true;
		}
		// 読み込み開始
		else
		{
			SingletonMonoBehaviour<AdMediation>.Instance.LoadStart();
		}

		return retValue;
	}

	//--------------------------------------------------------.
	//. 広告を消すボタン
	//--------------------------------------------------------.
	public void ClickButtonRemoveAds()
	{
		// ClickButtonAdDisable makes both purchase buttons non-interactable so neither can be
		// pressed again; ClickButtonAdEnable makes them pressable again.
		if ( Application.internetReachability != NetworkReachability.NotReachable )
		{
			ClickButtonAdDisable();
		}
		else
		{
			// エラーメッセージ
			ShowErrorDialog();
		}
	}

	//--------------------------------------------------------.
	//. リストアを押したとき
	//--------------------------------------------------------.
	public void ClickButtonRestore()
	{
		// Restore takes the same path as Remove Ads: with a network it locks both purchase
		// buttons, and otherwise it shows the error dialog.
		if ( Application.internetReachability != NetworkReachability.NotReachable )
		{
			ClickButtonAdDisable();
		}
		else
		{
			// エラーメッセージ
			ShowErrorDialog();
		}
	}

	public void ClickButtonAdDisable()
	{
		var button = m_ButtonAdDel.GetComponent<Button>();
		if ( button != null )
		{
			button.interactable = false;
		}
		button = m_ButtonRestore.GetComponent<Button>();
		if ( button != null )
		{
			button.interactable = false;
		}

	}
	public void ClickButtonAdEnable()
	{
		var button = m_ButtonAdDel.GetComponent<Button>();
		if ( button != null )
		{
			button.interactable = true;
		}
		button = m_ButtonRestore.GetComponent<Button>();
		if ( button != null )
		{
			button.interactable = true;
		}

	}
	//--------------------------------------------------------.
	//. 購入完了（IAPButtonから）
	//--------------------------------------------------------.
	public void OnPurchaseComplete( Product product )
	{
		// Recording ads as removed and saving makes later hint requests skip the ad; the banner is
		// hidden at once.
		m_CommonData.m_IsAdRelease = true;
		m_CommonData.Save();
		SingletonMonoBehaviour<AdMob>.Instance.HideBanner();
	}

	//--------------------------------------------------------.
	//. プライバシーポリシー
	//--------------------------------------------------------.
	public void ClickButtonPrivacyPolicy()
	{
		Application.OpenURL("http://www.studio.example/app/privacy-app.html");
	}
	public void ClickButtonTwitter()
	{
		Application.OpenURL("https://twitter.com/example_studio");
	}

	//--------------------------------------------------------.
	//. ヒント表示
	//--------------------------------------------------------.
	private void ShowHint()
	{
		// Any state other than HINT1_CHECK opens hint 2. Storing the opened state in the hint
		// manager lets Start restore the shown hints when the option screen opens again.
		if ( m_eDialogState == eDIALOGSTATE_LIST.HINT1_CHECK )
		{
			ChangeButton( 1 );

			if ( m_HintManager != null )
			{
				m_HintManager.SetState( HintManager.eHINTSTATE_LIST.HINT1_OPEN );
			}
		}
		else
		{
			ChangeButton( 2 );

			if ( m_HintManager != null )
			{
				m_HintManager.SetState( HintManager.eHINTSTATE_LIST.HINT2_OPEN );
			}
		}

		m_Mask.SetActive( false );
	}

	/// <summary>
	/// A failed ad only lifts the mask; no hint opens.
	/// </summary>
	private void Maio_OnFailed()
	{
		m_Mask.SetActive( false );
	}

	/// <summary>
	/// Closing an ad without finishing it only lifts the mask, so no hint opens.
	/// </summary>
	private void Maio_OnClosedAd()
	{
		m_Mask.SetActive( false );
	}

	/// <summary>
	/// Finishing an ad opens whichever hint m_eDialogState names.
	/// </summary>
	private void Maio_OnFinishedAd()
	{
		ShowHint();
	}
}
