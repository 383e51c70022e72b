/*
 * Drives the home screen and its title screen. Start rebuilds which renovation items are shown
 * from window and bonus-stage progress. It also picks the background and BGM, and either shows the
 * title or goes straight to home before setting the first step. Update runs a step machine paced
 * by the shared fade board. Some steps only wait for outside calls to public methods such as
 * ClickStart or MoveEndItem. Clicks are handled only in the idle step: a first click on a window
 * shows its name and a second click enters it. Every scene change passes through FADE_OUT, WAIT
 * and CHANGE_SCENE using m_eNextScene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainHome : MonoBehaviour, IPointerClickHandler {
	private CommonData m_CommonData;

	// 自分のステップ管理
	private enum eSTEP_LIST {
		NONE = 0,
		TITLE_WAIT,
		START_WAIT,
		CHANGE_HOME,
		HOME_START,
		FADEIN_WAIT,
		FADE_OUT,
		WAIT,
		CHANGE_SCENE,
		ITEM_WAIT,
		CLEAR_LOGO,
		CLEAR_WAIT,
	}

	/// <summary>
	/// NONE is the idle step, and the only one in which OnPointerClick reacts.
	/// </summary>
	private eSTEP_LIST			m_eStep;						// 自分のステップ
	/// <summary>
	/// Scene loaded in CHANGE_SCENE; when it is ALLCLEAR it also routes the fade-in end into
	/// ITEM_WAIT and keeps the touch hint hidden.
	/// </summary>
	private CommonData.eSCENE_LIST m_eNextScene;					// 次のシーン

	/// <summary>
	/// Indices 0 to 5 are the six main windows in stage order; indices 6 and up are bonus-stage
	/// items, used only if the list is long enough.
	/// </summary>
	[Header("・アイテムリスト（ステージ順に登録）")]
	public List<GameObject>		m_ItemList;						// アイテムリスト

	[Header("・窓リスト")]
	public List<TouchWindow>	m_WindowList;					// 窓リスト

	[Header("・ステージ名リスト")]
	public List<Sprite>			m_StageSpriteList;				// ステージ名リスト

	[Header("・ステージ名リスト(英)")]
	public List<Sprite>			m_StageSpriteListEn;			// ステージ名リスト(英)

	[Header("・通常背景")]
	public GameObject			m_NormalBg;

	[Header("・クリア後背景")]
	public GameObject			m_AfterBg;

    /// <summary>
    /// Used only when all bonus stages are clear, replacing the sprite of the home room animator's
    /// object.
    /// </summary>
    [Header("・クリア後背景テクスチャ")]
    public Sprite m_AFterBGTex;

    [Header("・クリア後背景エフェクト")]
	public GameObject			m_ClearBgEffect;

	[Header("・タイトル画面")]
	public GameObject           m_Title;

	[Header("・ホーム画面")]
	public GameObject m_Home;

	[Header("・ステージ名")]
	public GameObject m_StageName;					// 名称

	[Header("・ステージ名スプライト")]
	public SpriteRenderer m_StageNameSprite;			// 名称

	[Header("・タイトル移動アニメ")]
	public Animator m_TitleAnimator;

	[Header("・Startアニメ")]
	public Animator m_StartAnimator;

	[Header("・ホームタイトルアニメ")]
	public Animator m_HomeTitleAnimator;

	[Header("・ホーム部屋アニメ")]
	public Animator m_HomeRoomAnimator;

	[Header("・ホームタッチアニメ")]
	public Animator m_HomeTouchAnimator;

	[Header("・オールクリア時ロゴ")]
	public GameObject m_AllClear;

	[Header("・オールクリア時ウェイト(秒)")]
	public float m_AllClearWait;

	[Header("・ギャラリーの当り判定")]
	public GameObject m_GalleryCol;

	[Header("・タッチ無効マスク")]
	public GameObject m_Mask;

	[Header("・ＢＧＭ(基本)")]
	public AudioClip m_StartBGM;

	[Header("・ＢＧＭ（エンディングまで）")]
	public AudioClip m_EndingBGM;

	[Header("・ＢＧＭ（エンディング後）")]
	public AudioClip m_OmakeBGM;

	[Header("・スタート決定時のＳＥ")]
	public AudioClip m_StarttSe;

	[Header("・選択時のＳＥ")]
	public AudioClip m_SelectSe;

	[Header("・アイテム出現時のＳＥ")]
	public AudioClip m_ItemSe;

	[Header("・ステージ決定時のＳＥ")]
	public AudioClip m_DecideSe;

	[Header("・エンディング時のＳＥ")]
	public AudioClip m_EndingSe;

	[Header("・窓、ドア閉鎖時のＳＥ")]
	public AudioClip m_CloseSe;

	[Header("・レビューダイアログ")]
	public DialogReview m_ReviewDialog;

	[Header("・おまけダイアログ")]
	public DialogYesNo m_DialogOk;

	[Header("・Twitterダイアログ")]
	public DialogYesNo m_TwitterDialog;

	/// <summary>
	/// -1 means no item to reveal; otherwise it is the item hidden in Start and shown once the
	/// fade-in ends.
	/// </summary>
	private int m_AnimItemIndex;					// アイテムアニメ番号
	/// <summary>
	/// Stage number of the selected window, starting at 1; while it is 0, clicking the name label
	/// does nothing and ChangeStageTex skips.
	/// </summary>
	private int m_NowSelNo;
	private float m_Time;							// タイマー
	/// <summary>
	/// True only when arriving from the ending; checked after the fade-in to open the review
	/// dialog.
	/// </summary>
	private bool m_IsReview;						// レビュー表示予定

	// シーン進行管理
	private void Awake() {
		GameObject go = GameObject.FindGameObjectWithTag( "Common" );
		if( go ) {
			m_CommonData = go.GetComponent< CommonData >();
		}
		// When no tagged CommonData exists, one is created from the prefab under Resources, so
		// later code can use m_CommonData without checks.
		if (m_CommonData == null) {
			GameObject prefab = (GameObject)Resources.Load( "Prefabs/CommonData" );
			go = Instantiate( prefab );
			m_CommonData = go.GetComponent< CommonData >();
		}

		m_CommonData.FindMainCamera();
        m_CommonData.AdjustCamera();

		m_CommonData.m_OptionButton.gameObject.SetActive( true );
    }

	private void Start () {
		// 改装物チェック
		m_AnimItemIndex = -1;
		// Turns false as soon as any main window is not cleared; it later selects the ending BGM
		// when returning to home.
		bool isClear = true;
		for( int i = 0; i < 6; ++i ) {
			// Window numbers start at 1, so window i + 1 owns item i. Cleared items stay visible
			// with their animators off, except the item just earned (m_GetItemNo) on a return
			// visit. That item is hidden and recorded so FADEIN_WAIT can reveal it with its
			// animation.
			if( m_CommonData.GetWindowState( i + 1 ) == CommonData.eWINDOW_STATE_LIST.CLEAR ) {
				m_ItemList[i].SetActive( true );

				if( m_CommonData.m_IsStartTitle ) {
					if( m_CommonData.m_GetItemNo == i ) {
						m_ItemList[i].SetActive( false );
						m_AnimItemIndex = i;
					} else {
						Animator animator = m_ItemList[i].GetComponentInChildren< Animator >();
						if( animator ) {
							animator.enabled = false;
						}
					}
				} else {
					Animator animator = m_ItemList[i].GetComponentInChildren< Animator >();
					if( animator ) {
						animator.enabled = false;
					}
				}
			} else {
				m_ItemList[i].SetActive( false );
				isClear = false;
			}
		}

		// おまけ改装物チェック
		for( int i = 0; i < 6; ++i ) {
			// Bonus stage i + 1 maps to item i + 6; for example bonus stage 2 uses item 7. Unlike
			// the main loop, these items do not affect isClear.
			int no = i + 6;
			if( no < m_ItemList.Count ) {
				if( m_CommonData.IsOmakeStageClear( i + 1 ) ) {
					m_ItemList[no].SetActive( true );

					if( m_CommonData.m_IsStartTitle ) {
						if( m_CommonData.m_GetItemNo == no ) {
							m_ItemList[no].SetActive( false );
							m_AnimItemIndex = no;
						} else {
							Animator animator = m_ItemList[no].GetComponentInChildren< Animator >();
							if( animator ) {
								animator.enabled = false;
							}
						}
					} else {
						Animator animator = m_ItemList[no].GetComponentInChildren< Animator >();
						if( animator ) {
							animator.enabled = false;
						}
					}
				} else {
					m_ItemList[no].SetActive( false );
				}
			}
		}

		//-----------------------------------

		// フェードイン
		FadeBoard fade_board = m_CommonData.GetFadeBoard();
		// Returning from the ending uses a slower three-second fade-in instead of one second.
		if( m_CommonData.m_ePreScene != CommonData.eSCENE_LIST.ENDING ) {
			fade_board.Start( FadeBoard.eTYPE_LIST.FADEIN, FadeBoard.eCOLOR_LIST.WHITE, 1.0f );
		} else {
			fade_board.Start( FadeBoard.eTYPE_LIST.FADEIN, FadeBoard.eCOLOR_LIST.WHITE, 3.0f );
		}

		// 門の状態チェック
		if( m_NormalBg && m_AfterBg ) {
			if( m_CommonData.IsEndingFlag() ) {
				m_NormalBg.SetActive( false );
				m_AfterBg.SetActive( true );
			} else {
				m_NormalBg.SetActive( true );
				m_AfterBg.SetActive( false );
			}
		}

		if( m_CommonData.IsOmakeAllClear() ) {
			SpriteRenderer sprite = m_HomeRoomAnimator.gameObject.GetComponent< SpriteRenderer >();
			if( sprite ) {
				sprite.sprite = m_AFterBGTex;
			}
		}

		// 会話シーンからの復帰
		if ( m_CommonData.m_IsStartTitle ) {
			// m_IsStartTitle set means the title was already passed this session, so home is shown
			// at once. The omake BGM plays after the ending, the ending BGM when all six windows
			// are cleared, and the start BGM otherwise.
			m_Title.SetActive( false );
			m_Home.SetActive( true );
			m_HomeRoomAnimator.enabled = false;
			m_HomeTitleAnimator.gameObject.SetActive( true );
			m_Mask.SetActive( false );

			if( m_CommonData.IsOmakeAllClear() ) {
				m_GalleryCol.SetActive( true );
			}

			if( m_CommonData.IsEndingFlag() ) {
				if( m_OmakeBGM ) {
					SoundManager.Instance.PlayBGM( m_OmakeBGM, 0.0f, true );
				}
			} else if( isClear ) {
				if( m_EndingBGM ) {
					SoundManager.Instance.PlayBGM( m_EndingBGM, 0.0f, true );
				}
			} else {
				if( m_StartBGM ) {
					SoundManager.Instance.PlayBGM( m_StartBGM, 0.0f, true );
				}
			}
			m_ClearBgEffect.SetActive( true );

			m_eStep = eSTEP_LIST.HOME_START;
		// 会話シーンからの復帰ではない
		} else {
			m_Title.SetActive( true );
			m_Home.SetActive( false );
			// Setting the flag here makes later loads of this scene skip the title.
			m_CommonData.m_IsStartTitle = true;
			m_HomeRoomAnimator.enabled = true;
			m_HomeTitleAnimator.gameObject.SetActive( false );
			m_GalleryCol.SetActive( false );

			if( m_StartBGM ) {
				SoundManager.Instance.PlayBGM( m_StartBGM, 0.0f, true );
			}

			m_eStep = eSTEP_LIST.TITLE_WAIT;
		}

		// アイテムが出現した時はタッチアニメをOFFにしておく
		if( ( m_AnimItemIndex > 0 ) && m_CommonData.IsOmakeAllClear() ) {
			// When m_AnimItemIndex is above zero and all bonus stages are clear, the item reveal
			// leads into the all-clear logo (ITEM_WAIT, then MoveEndItem, then CLEAR_LOGO) before
			// the scene changes to ALLCLEAR.
			m_HomeTouchAnimator.gameObject.SetActive( false );
			m_eNextScene = CommonData.eSCENE_LIST.ALLCLEAR;
		}

		// チュートリアル終了後は点滅をOFFにする
		if( m_CommonData.m_IsTutorialEnd ) {
			// After the tutorial the touch hint stays hidden; EndHomeTitle applies the same rule
			// when it would show it again.
			m_HomeTouchAnimator.gameObject.SetActive( false );
		} else if( m_HomeTouchAnimator ) {
			m_CommonData.ChangeSpriteTex( "Textures/", m_HomeTouchAnimator.gameObject );
		}

		// レビュー用ダイアログ
		m_ReviewDialog.m_ClickEvent = ClickEvent;

		// The review dialog is shown from FADEIN_WAIT, and its result is handled by ClickEvent,
		// set as its callback just above.
		if( m_CommonData.m_ePreScene == CommonData.eSCENE_LIST.ENDING ) {
			m_IsReview = true;
		} else {
			m_IsReview = false;
		}
	}
	
	// 更新
	void Update () {
		// TITLE_WAIT, START_WAIT and ITEM_WAIT do nothing here; leaving them depends on
		// ClickTitleStart, ClickStart and MoveEndItem.
		switch( m_eStep ) {
			// タイトル
			case eSTEP_LIST.TITLE_WAIT:
				break;
			// スタートアニメ待ち
			case eSTEP_LIST.START_WAIT:
				break;
			// アイテム、ゲート出現
			case eSTEP_LIST.CHANGE_HOME:
				// エンディングorオールクリアだった時はBGMを止めておく
				if( m_CommonData.IsEndingFlag() || m_CommonData.IsAllClear() ) {
					// MoveEndHome plays the omake or ending track in these same cases.
					SoundManager.Instance.StopBGM( 0.5f );
				}

				m_TitleAnimator.enabled = true;
				m_Home.SetActive( true );
				m_eStep = eSTEP_LIST.NONE;
				break;
			// ホームスタート
			case eSTEP_LIST.HOME_START:
				m_eStep = eSTEP_LIST.FADEIN_WAIT;
				break;
			// フェードイン終了待ち
			case eSTEP_LIST.FADEIN_WAIT:
				FadeBoard fade_board = m_CommonData.GetFadeBoard();
				if( fade_board.GetState() == FadeBoard.eSTEP_LIST.NONE ) {
					// 改装物
					if( m_AnimItemIndex >= 0 && m_AnimItemIndex < m_ItemList.Count ) {
						// The reveal is bounds-checked, so -1 or an out-of-range index plays no
						// item and no sound.
						m_ItemList[m_AnimItemIndex].SetActive( true );
						SoundManager.Instance.PlaySE( m_ItemSe, 0.0f );
					}
					if( m_eNextScene == CommonData.eSCENE_LIST.ALLCLEAR ) {
						m_eStep = eSTEP_LIST.ITEM_WAIT;
					} else {
						m_eStep = eSTEP_LIST.NONE;
					}

					// レビュー
					if( m_IsReview ) {
						RequestReview();
					}
				}
				break;
			// フェードアウト開始
			case eSTEP_LIST.FADE_OUT:
				FadeBoard fade_board2 = m_CommonData.GetFadeBoard();
				// The ending gets a 2.5-second fade-out and others one second; the BGM keeps
				// playing only when heading to the gallery.
				if( m_eNextScene == CommonData.eSCENE_LIST.ENDING ) {
					fade_board2.Start( FadeBoard.eTYPE_LIST.FADEOUT, FadeBoard.eCOLOR_LIST.WHITE, 2.5f );
				} else {
					fade_board2.Start( FadeBoard.eTYPE_LIST.FADEOUT, FadeBoard.eCOLOR_LIST.WHITE, 1.0f );
				}

				if( m_eNextScene != CommonData.eSCENE_LIST.GALLERY ) {
					SoundManager.Instance.StopBGM( 1.0f );
				}
				m_CommonData.m_OptionButton.gameObject.SetActive( false );
				m_HomeTouchAnimator.gameObject.SetActive( false );
				m_eStep = eSTEP_LIST.WAIT;
				break;
			// フェードアウト終了待ち
			case eSTEP_LIST.WAIT:
				FadeBoard fade = m_CommonData.GetFadeBoard();
				if ( fade.GetState() == FadeBoard.eSTEP_LIST.NONE ) {
					m_eStep = eSTEP_LIST.CHANGE_SCENE;
				}
				break;
			// シーン変更中
			case eSTEP_LIST.CHANGE_SCENE:
				// Cleared before leaving because Start compares m_GetItemNo against item indices
				// to choose the item to reveal.
				m_CommonData.m_GetItemNo = -1;
				m_CommonData.ChangeScene( m_eNextScene );
				m_eStep = eSTEP_LIST.NONE;
				break;
		// アイテム出現ウェイト
			case eSTEP_LIST.ITEM_WAIT:
				break;
			// オールクリアロゴを出す
			case eSTEP_LIST.CLEAR_LOGO:
				// After m_AllClearWait seconds, CLEAR_WAIT moves to FADE_OUT, which loads the
				// ALLCLEAR scene set in Start.
				Instantiate( m_AllClear );
				m_Time = m_AllClearWait;
				m_eStep = eSTEP_LIST.CLEAR_WAIT;
				break;
			// オールクリアロゴ表示待ち
			case eSTEP_LIST.CLEAR_WAIT:
				m_Time -= Time.deltaTime;
				if( m_Time < 0.0f ) {
					m_eStep = eSTEP_LIST.FADE_OUT;
				}
				break;
	}
	}

	// 窓クリック
	public void OnPointerClick( PointerEventData eventData ) {
		// Ignoring clicks outside NONE blocks input during fades, the title, the item reveal and
		// the scene change.
		if( m_eStep == eSTEP_LIST.NONE ) {
			// 窓にタッチ
			TouchWindow target = m_WindowList.Find( val => val.gameObject == eventData.pointerEnter );
			// A click on the selected window enters it. A click on another open window selects it,
			// shows its name and plays the select sound. For example, clicking window 3 twice
			// selects stage 3 and then calls ChangeScene(3).
			if( target ) {
				CommonData.eWINDOW_STATE_LIST state = m_CommonData.GetWindowState( target.m_StageNo );
				if( state != CommonData.eWINDOW_STATE_LIST.CLOSE ) {
					if( m_NowSelNo == target.m_StageNo ) {
						ChangeScene( target.m_StageNo );
						SoundManager.Instance.PlaySE( m_DecideSe, 0.0f );
					} else {
						if( !m_StageName.activeSelf ) {
							m_StageName.SetActive( true );

							// 名前差し替え
							int nameIndex = target.m_StageNo - 1;
							// Japanese uses the first sprite list; every other language uses the
							// English list at the same index.
							if( m_CommonData.m_eLang == CommonData.eLANG_LIST.JAPANESE ) {
								m_StageNameSprite.sprite = m_StageSpriteList[nameIndex];
							} else {
								m_StageNameSprite.sprite = m_StageSpriteListEn[nameIndex];
							}
						} else {
							Animator animator = m_StageName.GetComponentInChildren< Animator >();
							if( animator ) {
								animator.SetTrigger( "EndTrigger" );
							}
						}

						m_NowSelNo = target.m_StageNo;
						SoundManager.Instance.PlaySE( m_SelectSe, 0.0f );
					}

					// 解放されたばかりかチェック
					if( state == CommonData.eWINDOW_STATE_LIST.OPEN ) {
						// OPEN, as distinct from CLEAR, marks the stage as newly unlocked for the
						// next scene.
						m_CommonData.m_IsNewStage = true;
					} else {
						m_CommonData.m_IsNewStage = false;
					}

					// 改装物を見ているかクリア
                    m_CommonData.m_GetItemNo = -1;
				} else {
					SoundManager.Instance.PlaySE( m_CloseSe, 0.0f );
				}
			// ギャラリーをクリック
			} else if( m_GalleryCol == eventData.pointerEnter ) {
				m_StageName.SetActive( false );
				m_eNextScene = CommonData.eSCENE_LIST.GALLERY;
				SoundManager.Instance.PlaySE( m_DecideSe, 0.0f );
				m_eStep = eSTEP_LIST.FADE_OUT;
			// 窓のステージ名称をクリック
			} else if( eventData.pointerEnter && m_StageName.transform == eventData.pointerEnter.transform.parent ) {
				// Hits on a child of the name label count as a click on the label.
				if( m_NowSelNo > 0 ) {
					ChangeScene( m_NowSelNo );
					SoundManager.Instance.PlaySE( m_DecideSe, 0.0f );
				}
			}
		}
	}

	// タイトル画面クリック
	public void ClickTitleStart() {
		// The mask blocks touches until MoveEndHome hides it; the step waits in START_WAIT for
		// ClickStart.
		m_StartAnimator.enabled = true;
		m_Mask.SetActive( true );

		SoundManager.Instance.PlaySE( m_StarttSe, 0.0f );
		m_eStep = eSTEP_LIST.START_WAIT;
	}

	// 会話シーンへ
	public void ChangeScene( int no ) {
		// Window scenes must be consecutive in the enum. For example, no = 3 gives STAGE01 + 2.
		m_eNextScene = CommonData.eSCENE_LIST.STAGE01 + ( no - 1 );

		// The tutorial flag is reset on every entry and set again only for window 1 while it is
		// still OPEN and the tutorial is not finished.
		m_eStep = eSTEP_LIST.FADE_OUT;

		m_CommonData.m_IsTutorial = false;
		if( ( no == 1 ) && ( m_CommonData.GetWindowState( 1 ) == CommonData.eWINDOW_STATE_LIST.OPEN ) && !m_CommonData.m_IsTutorialEnd ) {
			m_CommonData.m_IsTutorial = true;
		}
	}

	/// <summary>
	/// Called by the ending door; uses the same fade-out path as other scene changes, with the
	/// 2.5-second ending fade.
	/// </summary>
	public void GotoEnding() {
		m_StageName.SetActive( false );
		m_eNextScene = CommonData.eSCENE_LIST.ENDING;
		SoundManager.Instance.PlaySE( m_EndingSe, 0.0f );
		m_eStep = eSTEP_LIST.FADE_OUT;
	}

	// スタート用
	public void ClickStart() {
		// Moves on from START_WAIT; CHANGE_HOME then starts the title animator and leaves the step
		// idle.
		m_StartAnimator.gameObject.SetActive( false );
		m_eStep = eSTEP_LIST.CHANGE_HOME;
	}

	// ホームにもどす
	public void MoveEndHome() {
		// Shows home after the title. No BGM change is made here unless the ending was seen or all
		// windows are cleared. The social dialog appears once per save data, because m_IsUpdate is
		// saved right after.
		m_HomeTitleAnimator.gameObject.SetActive( true );
		m_Title.SetActive( false );
		m_Mask.SetActive( false );

		if( m_CommonData.IsOmakeAllClear() ) {
			m_GalleryCol.SetActive( true );
		}

		m_ClearBgEffect.SetActive( true );
		if( m_CommonData.IsEndingFlag() ) {
			if( m_OmakeBGM ) {
				SoundManager.Instance.PlayBGM( m_OmakeBGM, 0.0f, true );
			}
		} else if( m_CommonData.IsAllClear() ) {
			if( m_EndingBGM ) {
				SoundManager.Instance.PlayBGM( m_EndingBGM, 0.0f, true );
			}
		}

		// ツイッター表示
		if( !m_CommonData.m_IsUpdate ) {
			ShowTwitterDialog();

			m_CommonData.m_IsUpdate = true;
			m_CommonData.Save();
		}
	}

	/// <summary>
	/// Plays the animation of the lowest-numbered OPEN window only, then shows the touch hint
	/// unless the all-clear sequence is pending or the tutorial is done.
	/// </summary>
	public void EndHomeTitle() {
		for( int i = 0; i < 6; ++i ) {
			if( m_CommonData.GetWindowState( i + 1 ) == CommonData.eWINDOW_STATE_LIST.OPEN ) {
				m_WindowList[i].PlayAnim();
				break;
			}
		}

		if( ( m_eNextScene != CommonData.eSCENE_LIST.ALLCLEAR ) && !m_CommonData.m_IsTutorialEnd ) {
			m_HomeTouchAnimator.gameObject.SetActive( true );
		}
	}

	// ステージ名称の名称変え
	public void ChangeStageTex() {
		// Runs only for a selection from 1 to the sprite count; it swaps the name sprite and fires
		// StartTrigger to show the label again.
		if( ( m_NowSelNo - 1 ) >= 0 && ( m_NowSelNo - 1 ) < m_StageSpriteList.Count ) {
			//ステージ名置き換え
			int nameIndex = m_NowSelNo - 1;
			if( nameIndex < m_StageSpriteList.Count ) {
				if( m_CommonData.m_eLang == CommonData.eLANG_LIST.JAPANESE ) {
					m_StageNameSprite.sprite = m_StageSpriteList[nameIndex];
				} else {
					m_StageNameSprite.sprite = m_StageSpriteListEn[nameIndex];
				}
			}

			Animator animator = m_StageName.GetComponentInChildren< Animator >();
			if (animator) {
				animator.SetTrigger( "StartTrigger" );
			}
		}
	}

	// 改装終わり
	public void MoveEndItem() {
		// Has an effect only on the all-clear path; it moves to CLEAR_LOGO whatever the current
		// step is.
		if( m_eNextScene == CommonData.eSCENE_LIST.ALLCLEAR ) {
			m_eStep = eSTEP_LIST.CLEAR_LOGO;
		}
	}

	public void RequestReview()
	{
		ShowDialog();
	}
	
	private void OpenUrl()
	{
		string appId = "YOUR_APP_ID";
		Application.OpenURL( "market://details?id=" + appId );
	}
	
	private void ShowDialog()
	{
		// 画像ロード
		string fileName = m_CommonData.GetLanguageFolderName() + "Textures/icon/tex_review";
		// The image path starts with the language folder name, so each language loads its own
		// texture.
		m_ReviewDialog.Show( fileName );
	}

	private void ClickEvent()
	{
		// REVIEW opens the store page, BACK opens the bonus explanation dialog, and REQUEST opens
		// the support page; any other result does nothing.
		switch( m_ReviewDialog.m_eResult )
		{
			// レビューする
		case DialogReview.eRESULT_LIST.REVIEW:
			OpenUrl();
			break;
			// おまけ説明へ
		case DialogReview.eRESULT_LIST.BACK:
			ShowOmakeDialog();
			break;
			// リクエスト
		case DialogReview.eRESULT_LIST.REQUEST:
			Application.OpenURL("http://www.lanredor.example/app/support.html");
			break;
		}
	}

	public void ShowOmakeDialog() {
		string fileName = m_CommonData.GetLanguageFolderName() + "Textures/tex_omake_tutorial";
		m_DialogOk.Show( fileName );
	}

	public void ShowTwitterDialog() {
		string fileName = m_CommonData.GetLanguageFolderName() + "Textures/tex_twitter";
		m_TwitterDialog.Show( fileName );
	}
}
