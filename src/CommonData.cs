/*
 * Keeps game-wide state in one persistent object: open, closed and cleared status for six stages,
 * clear flags for six extra stages, an ending flag, audio volumes and purchase and notice flags,
 * all mirrored to PlayerPrefs by Save and Load. Awake discards duplicates and sizes both progress
 * lists to six before calling Load, which writes into them by index, so that order is required.
 * Clearing a stage updates the lists, sets m_GetItemNo for the next scene to read, and saves at
 * once. ChangeScene records the previous scene and loads the target, while the language-folder
 * helpers resolve localized hint XML and sprites from Resources.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Xml;
using UnityEngine.UI;

public class CommonData : SingletonMonoBehaviour<CommonData>
{
	//共通メッセージ
	public List<string> m_CommonMsg { get; set; }

	//クリアステージ
	private List<eWINDOW_STATE_LIST> m_WindowStateList;
	//おまけクリアリスト
	private List<bool> m_OmakeClearList;
	//フェード処理
	private FadeBoard m_FadeBoard;
	//おまけを全部クリアしたか
	private bool m_IsEnding;
	//広告削除アリか
	public bool m_IsAdRelease;
	//アプデ通知アリか
	public bool m_IsUpdate;
	//まじないメッセージリスト
	private List<HintData> m_HintList = new List<HintData>();
	//言語開放GDPR
	public GameObject m_Gdpr;

	//ゲーム開始したか(急遽追加。思わず使っちゃって投稿ボタンがでちゃう場合があるので、canvas２以降に影響があるので仕方なく。)
	public bool m_IsStartTitle { get; set; }
	//チュートリアル画面か
	public bool m_IsTutorial { get; set; }
	//チュートリアル終了したか
	public bool m_IsTutorialEnd { get; set; }
	//新しいステージか
	public bool m_IsNewStage { get; set; }
	//取得品目
	public int m_GetItemNo { get; set; }
	//現在のシーンＩＤ
	public eSCENE_LIST m_eNowScene { get; set; }
	//前回のシーンＩＤ
	public eSCENE_LIST m_ePreScene { get; set; }
	//言語
	public eLANG_LIST m_eLang { get; set; }
	//ＢＧＭ音量
	public float m_BGMVol { get; set; }
	//ＳＥ音量
	public float m_SEVol { get; set; }
	//メインのカメラ
	public Camera m_MainCamera { get; set; }
	//オプションボタン
	public Button m_OptionButton { get; set; }
	//広告出した
	public bool m_IsAdmob { get; set; }


	public enum eLANG_LIST
	{
		JAPANESE = 0,
		ENGLISH,
		CHINA_KAN,
		CHINA_HAN,
		HANGUL,
	}

	//シーンリスト
	public enum eSCENE_LIST
	{
		HOME = 0,		//ホーム
		STAGE01,		//ステージ
		STAGE02,		//ステージ
		STAGE03,		//ステージ
		STAGE04,		//ステージ
		STAGE05,		//ステージ
		STAGE06,		//ステージ
		CLEAR01,		//ステージクリア
		CLEAR02,		//ステージクリア
		CLEAR03,        //ステージクリア
		CLEAR04,        //ステージクリア
		CLEAR05,        //ステージクリア
		CLEAR06,        //ステージクリア
		OMAKE01,        // おまけ
		OMAKE02,        // おまけ
		OMAKE03,        // おまけ
		OMAKE04,        // おまけ
		OMAKE05,        // おまけ
		OMAKE06,        // おまけ
		ENDING,         // おまけ終了
		GALLERY,        // ギャラリー
		ALLCLEAR,		//全てクリア
	}

	//ウィンドウの状態リスト
	public enum eWINDOW_STATE_LIST
	{
		CLOSE = 0,       //閉じている
		OPEN,           //開いている
		CLEAR,          //クリア
	}

	//Awake
	public void Awake()
	{
		//２個作られないように、２個あるなら削除
		if (this != CommonData.Instance)
		{
			// A second copy removes its whole GameObject and this component and returns before
			// DontDestroyOnLoad, so only the first instance survives scene loads.
			Destroy(this.gameObject);
			Destroy(this);
			return;
		}

		//削除されないように
		DontDestroyOnLoad(this.gameObject);

		// Both lookups include inactive children; the option button is whichever Button comes
		// first in this object's hierarchy.
		m_FadeBoard = this.GetComponentInChildren<FadeBoard>(true);
		m_OptionButton = this.GetComponentInChildren<Button>(true);

		//クリア状況初期化
		m_WindowStateList = new List<eWINDOW_STATE_LIST>();
		m_OmakeClearList = new List<bool>();
		// Both lists get exactly six entries, one per stage index 0 to 5, before Load assigns into
		// them by index.
		for (int i = 0; i < 6; i++)
		{
			m_WindowStateList.Add(eWINDOW_STATE_LIST.CLOSE);
			m_OmakeClearList.Add(false);
		}
		// -1 means no newly obtained item; ClearStage and ClearOmakeStage overwrite it.
		m_GetItemNo = -1;

		//セーブデータの方で書き換えられるのでここで初期化
		Load();

		// Language comes from the device every launch and is not saved. Plain Chinese maps to the
		// same folder as ChineseSimplified, and anything unlisted falls back to English.
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Japanese:
				m_eLang = eLANG_LIST.JAPANESE;
				break;
			case SystemLanguage.ChineseTraditional:
				m_eLang = eLANG_LIST.CHINA_HAN;
				break;
			case SystemLanguage.ChineseSimplified:
				m_eLang = eLANG_LIST.CHINA_KAN;
				break;
			case SystemLanguage.Chinese:
				m_eLang = eLANG_LIST.CHINA_KAN;
				break;
			case SystemLanguage.Korean:
				m_eLang = eLANG_LIST.HANGUL;
				break;
			default:
				//英語
				m_eLang = eLANG_LIST.ENGLISH;
				break;
		}
	}
	//Start
	private void Start()
	{
		FindMainCamera();

		// IsEU returns false, so the GDPR object is deactivated here.
		if (CommonData.Instance.IsEU())
        {
			m_Gdpr.SetActive(true);
        }
        else
        {
			m_Gdpr.SetActive(false);
		}
	}

	//クリア状況取得
	public eWINDOW_STATE_LIST GetWindowState(int stageNo)
	{
		// Stage numbers are 1-based: stageNo 1 reads index 0, stageNo 6 reads index 5, and 0 or 7
		// falls through to CLOSE.
		int no = stageNo - 1;
		if (no < 6 && 0 <= no)
		{
			return m_WindowStateList[no];
		}

		return eWINDOW_STATE_LIST.CLOSE;
	}

	//全て解いたか
	public bool IsAllClear()
	{
		bool isAllClear = true;
		for (int i = 0; i < 6; i++)
		{
			// Stops at the first stage that is not CLEAR; only all six CLEAR returns true.
			if (GetWindowState(i + 1) != CommonData.eWINDOW_STATE_LIST.CLEAR)
			{
				isAllClear = false;
				break;
			}
		}

		return isAllClear;
	}

	//ステージクリア(引数はステージ番号)
	public void ClearStage(int stageNo)
	{
		int no = stageNo - 1;
		if (no < 6 && 0 <= no)
		{
			//クリア済みか
			if (m_WindowStateList[no] == eWINDOW_STATE_LIST.OPEN)
			{
				// Only a stage still OPEN yields a new item: ClearStage(3) on an OPEN stage sets
				// m_GetItemNo to 2, while replaying an already CLEAR stage sets -1.
				m_GetItemNo = no;
			}
            else
            {
				m_GetItemNo = -1;
            }

			//このステージをクリアにする
			m_WindowStateList[no] = eWINDOW_STATE_LIST.CLEAR;

			//次のステージがあるなら
			int nextNo = no + 1;
			// Clearing stage 6 gives nextNo 6, so nothing opens; a following stage already OPEN or
			// CLEAR is left as is.
			if (nextNo < 6)
			{
				//開いていないので
				if (m_WindowStateList[nextNo] == eWINDOW_STATE_LIST.CLOSE)
				{
					//次のステージを開ける
					m_WindowStateList[nextNo] = eWINDOW_STATE_LIST.OPEN;
				}
			}

			//セーブ
			Save();
		}
	}

	//おまけのステージクリアをセット
	public void ClearOmakeStage(int stageNo)
	{
		int no = stageNo - 1;
		if (no < 6 && 0 <= no)
		{
			if (!m_OmakeClearList[no])
			{
				// Extra-stage items are numbered after the six stage items: the first clear of
				// extra stage 2 gives 1 + 6 = 7, and a repeat gives -1.
				m_GetItemNo = no + 6;
			}
            else
            {
				m_GetItemNo = -1;
            }

			m_OmakeClearList[no] = true;

			//セーブ
			Save();
		}
	}

	//おまけのステージがクリアされているか
	public bool IsOmakeStageClear(int stageNo)
	{
		int no = stageNo - 1;
		if (no < 6 && 0 <= no)
		{
			return m_OmakeClearList[no];
		}

		return false;
	}

	//おまけも含めて全てクリアしたか
	public bool IsOmakeAllClear()
	{
		bool isAllClear = true;
		foreach (var item in m_OmakeClearList)
		{
			if (!item)
			{
				isAllClear = false;
				break;
			}
		}

		return isAllClear;
	}

	//フェード用の取得
	public FadeBoard GetFadeBoard()
	{
		return m_FadeBoard;
	}

	//全部クリアフラグセット
	public void SetEndingFlag()
	{
		m_IsEnding = true;

		//セーブ
		Save();
	}

	//全部クリアされているか？
	public bool IsEndingFlag()
	{
		return m_IsEnding;
	}

	//シーンの移動
	public void ChangeScene(eSCENE_LIST eScene)
	{
        //オプション非表示
        m_OptionButton.gameObject.SetActive(false);

        // The previous scene is recorded before any load, even for a value that matches no case
        // and loads nothing.
        m_ePreScene = m_eNowScene;
		m_eNowScene = eScene;

		//ガベコレ
		System.GC.Collect();

		switch (eScene)
		{
			case eSCENE_LIST.HOME:      // ホーム
				SceneManager.LoadScene("Home");
				break;
			case eSCENE_LIST.STAGE01:   // ステージ１
			case eSCENE_LIST.STAGE02:   // ステージ２
			case eSCENE_LIST.STAGE03:   // ステージ３
			case eSCENE_LIST.STAGE04:   // ステージ４
			case eSCENE_LIST.STAGE05:   // ステージ５
			case eSCENE_LIST.STAGE06:   // ステージ６
				// Stage scenes load by a build index equal to the enum value, 1 to 6, so the Build
				// Settings order must match.
				SceneManager.LoadScene((int)eScene);
				break;
			case eSCENE_LIST.CLEAR01:   // ステージクリア１
			case eSCENE_LIST.CLEAR02:   // ステージクリア２
			case eSCENE_LIST.CLEAR03:   // ステージクリア３
			case eSCENE_LIST.CLEAR04:   // ステージクリア４
			case eSCENE_LIST.CLEAR05:   // ステージクリア５
			case eSCENE_LIST.CLEAR06:   // ステージクリア６
				{
					// Enum arithmetic gives the story number: CLEAR03 minus CLEAR01 plus 1 is 3,
					// loading ClearStory03; the single 0 prefix fits only the numbers 1 to 9.
					int index = eScene - eSCENE_LIST.CLEAR01 + 1;
					SceneManager.LoadScene("ClearStory0" + index.ToString());
				}
				break;
			case eSCENE_LIST.OMAKE01:   // おまけ１
			case eSCENE_LIST.OMAKE02:   // おまけ２
			case eSCENE_LIST.OMAKE03:   // おまけ３
			case eSCENE_LIST.OMAKE04:   // おまけ４
			case eSCENE_LIST.OMAKE05:   // おまけ５
			case eSCENE_LIST.OMAKE06:   // おまけ６
				{
					int index = eScene - eSCENE_LIST.OMAKE01 + 1;
					SceneManager.LoadScene("OmakeStory0" + index.ToString());
				}
				break;
			case eSCENE_LIST.ENDING:    // エンディング
				SceneManager.LoadScene("Ending");
				break;
			case eSCENE_LIST.ALLCLEAR:  // パーフェクトクリア
				SceneManager.LoadScene("AllClear");
				break;
			case eSCENE_LIST.GALLERY:	// ギャラリー
				SceneManager.LoadScene("CGGallery");
				break;
			default:
				break;
		}
	}

	//メインカメラを見つける
	public void FindMainCamera()
	{
		// Looks up by exact object name; if none exists, m_MainCamera and the canvas camera keep
		// their previous values.
		GameObject obj = GameObject.Find("Main Camera");
		if (obj)
		{
			m_MainCamera = obj.GetComponentInChildren<Camera>();

			Canvas canvas = this.GetComponentInChildren<Canvas>();
			canvas.worldCamera = m_MainCamera;
		}
	}

    //幅にあわせる
    public void AdjustCamera()
    {
        // The reference layout is 576 by 1024, aspect 0.5625. A 1080 by 2400 screen has aspect
        // 0.45, so subAsp is 0.8 and the size is multiplied by 1.25, turning 5 into 6.25.
        float srcW = 576.0f;
        float srcH = 1024.0f;

        float screenwSize = Screen.width;
        float screenhSize = Screen.height;
        float screenAspect = screenwSize / screenhSize;

        float srcAspect = srcW / srcH;

        float subAsp = screenAspect / srcAspect;

        //カメラの大きさを変更して調整
        float size = m_MainCamera.orthographicSize;
        float subSize = 1 / subAsp;

        // Scales the current size rather than a stored base value, so each call compounds on the
        // previous result.
        m_MainCamera.orthographicSize = size * subSize;

        // Wider screens shrink the size: 1536 by 2048 gives aspect 0.75 and a factor of 0.75, so 5
        // would become 3.75, which is raised back to 5.
        if (m_MainCamera.orthographicSize < 5.0f)
        {
            m_MainCamera.orthographicSize = 5.0f;
        }
    }

	//チュートリアル終了を保存する
	public void SaveTutorialEnd()
	{
		m_IsTutorialEnd = true;
		// The Tutorial key is written only here; Save does not touch it, and Load reads it back
		// into m_IsTutorialEnd.
		PlayerPrefs.SetInt("Tutorial", 1);
		PlayerPrefs.Save();
	}

	//ゲームデータをセーブ
	public void Save()
	{
		//クリア状況
		for (int i = 0; i < 6; i++)
		{
			//ステージ01
			string key = "Stage0" + (i+1).ToString();
			// Stored as the enum integer (0 closed, 1 open, 2 cleared) under the keys Stage01 to
			// Stage06.
			PlayerPrefs.SetInt(key, (int)m_WindowStateList[i]);
		}

		//おまけのクリア状況
		for (int i = 0; i < 6; i++)
		{
			string key = "Omake0" + (i + 1).ToString();
			int flag = 0;
			if (m_OmakeClearList[i])
			{
				flag = 1;
			}
			PlayerPrefs.SetInt(key, flag);
		}

		//エンディングかどうか
		if (m_IsEnding)
		{
			PlayerPrefs.SetInt("Ending", 1);
		}
        else
        {
			PlayerPrefs.SetInt("Ending", 0);
		}

		//BGM音量
		PlayerPrefs.SetFloat("BGMVol", m_BGMVol);

		//SE音量
		PlayerPrefs.SetFloat("SEVol", m_SEVol);

        //広告削除かどうか
        if (m_IsAdRelease)
        {
            PlayerPrefs.SetInt("AdRelease", 1);
        }
        else
        {
            PlayerPrefs.SetInt("AdRelease", 0);
        }

        //アップデート通知ありか
        if (m_IsUpdate)
        {
            PlayerPrefs.SetInt("UpdateInfo", 1);
        }
        else
        {
            PlayerPrefs.SetInt("UpdateInfo", 0);
        }

        // セーブ
        PlayerPrefs.Save();
	}

	//ゲームデータをロード
	public void Load()
	{
		//クリア状況
		{
			//ステージ01
			int value = PlayerPrefs.GetInt("Stage01", 1);
			// Stage01 defaults to 1, so with no save data the first stage starts OPEN while the
			// others default to CLOSE.
			m_WindowStateList[0] = (eWINDOW_STATE_LIST)value;

			//ステージ02〜06
			for (int i = 1; i < 6; i++)
			{
				string key = "Stage0" + (i + 1).ToString();
				int defValue = 0;
				value = PlayerPrefs.GetInt(key, defValue);
				m_WindowStateList[i] = (eWINDOW_STATE_LIST)value;
			}
		}

		//おまけのクリア状況
		{
			for (int i = 0; i < 6; i++)
			{
				string key = "Omake0" + (i + 1).ToString();
				int defVal = 0;
				int value = PlayerPrefs.GetInt(key, defVal);

				if (value == 0)
				{
					m_OmakeClearList[i] = false;
				}
				else
				{
					m_OmakeClearList[i] = true;
				}
			}
		}

		//エンディングかどうか
		{
			int defVal = 0;
			int value = PlayerPrefs.GetInt("Ending", defVal);

			if (value == 0)
			{
				m_IsEnding = false;
			}
			else
			{
				m_IsEnding = true;
			}
		}

		//BGM音量
		m_BGMVol = PlayerPrefs.GetFloat("BGMVol", 0.7f);

		//SE音量
		m_SEVol = PlayerPrefs.GetFloat("SEVol", 0.8f);

		//チュートリアル終了した
		{
			int defVal = 0;
			int value = PlayerPrefs.GetInt("Tutorial", defVal);

			if (value == 0)
			{
				m_IsTutorialEnd = false;
			}
			else
			{
				m_IsTutorialEnd = true;
			}
		}

        //広告削除されているかどうか
        {
            int defVal = 0;
            int value = PlayerPrefs.GetInt("AdRelease", defVal);

            if (value == 0)
            {
                m_IsAdRelease = false;
            }
            else
            {
                m_IsAdRelease = true;
            }
        }

        //アップデート情報
        {
            int defVal = 0;
            int value = PlayerPrefs.GetInt("UpdateInfo", defVal);

            if (value == 0)
            {
                m_IsUpdate = false;
            }
            else
            {
                m_IsUpdate = true;
            }
        }
    }

	//ヒントテキスト読み込み
	public void LoadHintData(int stageNo)
	{
		m_HintList.Clear();
		// Builds a Resources path such as Language/ja/Text/HintStage03 for Japanese stage 3; the
		// list is cleared first, so it holds only one stage's hints.
		string path = GetLanguageFolderName() + "Text/HintStage" + stageNo.ToString("00");
		TextAsset asset = (TextAsset)Resources.Load(path);
		XmlDocument xml = new XmlDocument();
		xml.LoadXml(asset.text);
		XmlNodeList nodes = xml.GetElementsByTagName("HintData");
		foreach (XmlNode node in nodes)
		{
			if (node.Name == "HintData")
			{
				HintData hintData = new HintData();
				XmlNodeList cNodes = node.ChildNodes;
				foreach (XmlNode cNode in cNodes)
				{
					switch (cNode.Name)
					{
						case "m_CheckPoint":
							// int.Parse throws a FormatException if the check point text is not an
							// integer.
							hintData.m_CheckPoint = int.Parse(cNode.InnerText);
							break;
						case "m_Hint1":
							hintData.m_Hint1 = cNode.InnerText;
							break;
						case "m_Hint2":
							hintData.m_Hint2 = cNode.InnerText;
							break;
						case "m_Hint3":
							hintData.m_Hint3 = cNode.InnerText;
							break;
					}
				}
				// An element is added even when some children are missing; those properties keep
				// their defaults, 0 or null.
				m_HintList.Add(hintData);
			}
		}
	}

	//ヒントデータ取得
	public HintData GetHintData(int checkPoint)
	{
		// Returns the first hint with the matching check point, or null when none matches.
		return m_HintList.Find(val => val.m_CheckPoint == checkPoint);
	}

	//言語フォルダの取得
	public string GetLanguageFolderName()
	{
		string path = string.Empty;
		switch (m_eLang)
		{
			case CommonData.eLANG_LIST.JAPANESE:
				path = "Language/ja/";
				break;
			case CommonData.eLANG_LIST.ENGLISH:
				path = "Language/en/";
				break;
			case CommonData.eLANG_LIST.CHINA_KAN:
				path = "Language/ch_kan/";
				break;
			case CommonData.eLANG_LIST.CHINA_HAN:
				path = "Language/ch_han/";
				break;
			case CommonData.eLANG_LIST.HANGUL:
				path = "Language/ko/";
				break;
		}

		// Every enum value has a folder; any other value returns an empty string, leaving callers'
		// paths without a language prefix.
		return path;
	}

	//Buttonのテクスチャの置き換え
	public void ChangeButtonTex(string path, GameObject obj)
	{
		Image image = obj.GetComponentInChildren<Image>(true);
		Button button = obj.GetComponentInChildren<Button>(true);

		string myPath = GetLanguageFolderName() + path;

		// The replacement sprite is found by the current texture's name inside the language folder
		// plus path, so localized assets must share names with the originals.
		Sprite sprite = Resources.Load<Sprite>(myPath + image.mainTexture.name);
		image.sprite = sprite;

		sprite = Resources.Load<Sprite>(myPath + button.spriteState.pressedSprite.texture.name);
		// SpriteState is a struct, so it is copied, changed and assigned back for the new pressed
		// sprite to take effect.
		SpriteState state = button.spriteState;
		state.pressedSprite = sprite;
		button.spriteState = state;
    }

	//SpriteRendererのテクスチャの置き換え
	public void ChangeSpriteTex(string path, GameObject obj)
	{
		SpriteRenderer sr = obj.GetComponentInChildren<SpriteRenderer>();

		string myPath = GetLanguageFolderName() + path;

		// Uses the same name-based lookup for the first SpriteRenderer; Resources.Load returns
		// null when no asset matches, which leaves the renderer with no sprite.
		Sprite sprite = Resources.Load<Sprite>(myPath + sr.sprite.name);
		sr.sprite = sprite;
    }

	//EUかどうか
	public bool IsEU()
	{
		return false;
	}

	//特殊処理
	[ContextMenu("Test")]
	public void Test()
	{

	}

	//セーブ初期化
	[ContextMenu("SaveInit")]
	public void SaveInit()
	{
		// Clears every PlayerPrefs key, tutorial included, but leaves this object's in-memory
		// state unchanged until the next Load.
		PlayerPrefs.DeleteAll();
    }
}
