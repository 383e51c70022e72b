/*
 * Shows a prompt whose main image the caller chooses, with up to three buttons, and reports the
 * pressed button by setting m_eResult and then invoking m_ClickEvent. Start swaps each button's
 * normal and pressed sprites for sprites of the same name under the language folder in Resources.
 * The first button is required; the Back and Request objects may be left unset.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 評価ダイアログ
/// </summary>
public class DialogReview : MonoBehaviour
{
	/// <summary>
	/// 結果定義
	/// </summary>
	public enum eRESULT_LIST
	{
		/// <summary>
		/// NONE is the default value of m_eResult and remains until a button handler sets another
		/// value.
		/// </summary>
		NONE,		// 初期
		BACK,		// 戻る
		REVIEW,		// 評価する
		REQUEST,	// 要望
	}
	/// <summary>
	/// 終了イベント
	/// </summary>
	public UnityEngine.Events.UnityAction	m_ClickEvent;

	/// <summary>
	/// 画像テクスチャ
	/// </summary>
	public Image			m_Image;
	/// <summary>
	/// 評価するボタン
	/// </summary>
	public GameObject		m_GameObjectReview;
	/// <summary>
	/// 戻るボタン
	/// </summary>
	public GameObject		m_GameObjectBack;
	/// <summary>
	/// 要望を送るボタン
	/// </summary>
	public GameObject		m_GameObjectRequest;

	/// <summary>
	/// Each Click handler sets this just before invoking m_ClickEvent, so the callback can read
	/// which button was pressed.
	/// </summary>
	public eRESULT_LIST m_eResult { get; set;}


	/// <summary>
	/// 評価するボタンImage
	/// </summary>
	private Image		m_ImageReview;
	/// <summary>
	/// 戻るボタンImage
	/// </summary>
	private Image		m_ImageBack;
	/// <summary>
	/// 要望を送るボタンImage
	/// </summary>
	private Image		m_ImageRequest;

	/// <summary>
	/// 評価するボタン
	/// </summary>
	private Button		m_ButtonReview;
	/// <summary>
	/// 戻るボタン
	/// </summary>
	private Button		m_ButtonBack;
	/// <summary>
	/// 要望を送るボタン
	/// </summary>
	private Button		m_ButtonRequest;

	/// <summary>
	/// Start()
	/// </summary>
    void Start()
    {
		// Only this object is used without a null check, so it must be assigned. The Back and
		// Request objects are checked first.
		m_ImageReview = m_GameObjectReview.GetComponentInChildren<Image>();
		m_ButtonReview = m_GameObjectReview.GetComponentInChildren<Button>();
		if (m_GameObjectBack)
		{
			m_ImageBack = m_GameObjectBack.GetComponentInChildren<Image>();
			m_ButtonBack = m_GameObjectBack.GetComponentInChildren<Button>();
		}
		if (m_GameObjectRequest)
		{
			m_ImageRequest = m_GameObjectRequest.GetComponentInChildren<Image>();
			m_ButtonRequest = m_GameObjectRequest.GetComponentInChildren<Button>();
		}

		// 言語設定に合わせてファイル名変更
		// リソースファイルのロード
		GameObject obj = GameObject.FindGameObjectWithTag("Common");
		if (obj)
		{
			// 言語設定用フォルダ名
			CommonData common_data = obj.GetComponent<CommonData>();
			// Each load path is the language folder, then Textures/icon/, then the name of the
			// texture currently shown. For example, folder F and texture btn give
			// FTextures/icon/btn. Resources.Load returns null when nothing is found, so a missing
			// localised file leaves that Image without a sprite.
			string folder_name = common_data.GetLanguageFolderName() + "Textures/icon/";
			Sprite img = Resources.Load<Sprite>(folder_name + m_ImageReview.mainTexture.name);
			m_ImageReview.sprite = img;

			if (m_ImageBack)
			{
				img = Resources.Load<Sprite>(folder_name + m_ImageBack.mainTexture.name);
				m_ImageBack.sprite = img;
			}
			if (m_ImageRequest)
			{
				img = Resources.Load<Sprite>(folder_name + m_ImageRequest.mainTexture.name);
				m_ImageRequest.sprite = img;
			}

			// The button's current pressedSprite must be set, because its texture name is the
			// lookup key. SpriteState is a struct, so it is copied, changed and assigned back for
			// the Button to use it.
			img = Resources.Load<Sprite>(folder_name + m_ButtonReview.spriteState.pressedSprite.texture.name);
			SpriteState state = m_ButtonReview.spriteState;
			state.pressedSprite = img;
			m_ButtonReview.spriteState = state;

			if (m_ButtonBack)
			{
				img = Resources.Load<Sprite>(folder_name + m_ButtonBack.spriteState.pressedSprite.texture.name);
				state = m_ButtonBack.spriteState;
				state.pressedSprite = img;
				m_ButtonBack.spriteState = state;
			}
			if (m_ButtonRequest)
			{
				img = Resources.Load<Sprite>(folder_name + m_ButtonRequest.spriteState.pressedSprite.texture.name);
				state = m_ButtonRequest.spriteState;
				state.pressedSprite = img;
				m_ButtonRequest.spriteState = state;
			}
		}
	}

	/// <summary>
	/// Update()
	/// </summary>
    void Update()
    {
        
	}
	
	/// <summary>
	/// 表示させる
	/// </summary>
	/// <param name="texFileName"></param>
	public void Show(string texFileName)
	{
		// texFileName is used as the whole Resources path, with no language folder added, and the
		// dialog is activated after the image is set.
		Sprite img = Resources.Load<Sprite>(texFileName);
		m_Image.sprite = img;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// 消去
	/// </summary>
	public void Hidden()
	{
		// 戻る処理で消去する
	}

	/// <summary>
	/// [評価する]ボタンをクリック
	/// </summary>
	public void ClickReview()
	{
		m_eResult = eRESULT_LIST.REVIEW;
		// m_ClickEvent is called without a null check, so it must be assigned before any button
		// can be pressed.
		m_ClickEvent();
	}

	/// <summary>
	/// [戻る]ボタンをクリック
	/// </summary>
	public void ClickBack()
	{
		m_eResult = eRESULT_LIST.BACK;
		m_ClickEvent();
		// Only Back hides the dialog, and only after the callback has run. The other results leave
		// it showing, since Hidden does nothing.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// [要望を送る]ボタンをクリック
	/// </summary>
	public void ClickRequest()
	{
		m_eResult = eRESULT_LIST.REQUEST;
		m_ClickEvent();
	}
}
