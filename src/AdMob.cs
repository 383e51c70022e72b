using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using System;

/// <summary>
/// 広告表示用スクリプト
/// </summary>
public class AdMob : SingletonMonoBehaviour<AdMob>
{
	/// <summary>
	/// ステップ定義
	/// </summary>
	enum eSTEP_LIST
	{
		NONE,		// 初期
		WAIT,		// インターバル判定
		RELOAD,		// リロード
		FAIL,		// 失敗
	}
	/// <summary>
	/// デバッグ用テキストUI
	/// </summary>
	public Text m_Text;

	/// <summary>
	/// ステップ
	/// </summary>
	private eSTEP_LIST		m_eStep;
	/// <summary>
	/// 再取得回数
	/// </summary>
	private int				m_RetryNum;
	/// <summary>
	/// 再取得までのインターバル時間（秒）
	/// </summary>
	private float			m_RetryTime;

	/// <summary>
	/// 共通データ
	/// </summary>
	private CommonData		m_CommonData;
	/// <summary>
	/// バナーデータ
	/// </summary>
	private BannerView		m_Bannerview;

	private bool m_IsGdpr = true;

    /// <summary>
    /// Awake()
    /// </summary>
    public void Awake()
	{
		// 自分自身がシーンに存在していたら削除
		if (this != Instance)
		{
			Destroy(this.gameObject);
			Destroy(this);

			return;
		}
		// シーン遷移で削除しない
		DontDestroyOnLoad(this.gameObject);
	}

	/// <summary>
	/// Start()
	/// </summary>
    void Start()
	{
		bool is_ad_mob = false;

		GameObject obj = GameObject.FindGameObjectWithTag("Common");
		if (obj)
		{
			m_CommonData = obj.GetComponent<CommonData>();
			is_ad_mob = m_CommonData.m_IsAdmob;
		}

		// 広告未取得、広告消去なし、EU圏外の時のみ広告取得
		if (is_ad_mob == false && m_CommonData.m_IsAdRelease == false && !m_CommonData.IsEU())
		{
			RequestBanner();
		}
	}

	/// <summary>
	/// Update()
	/// </summary>
    void Update()
    {
		switch (m_eStep)
		{
			case eSTEP_LIST.WAIT:
				// インターバル
				m_RetryTime -= Time.deltaTime;
				if (m_RetryTime < 0.0f)
				{
					// GameOver経由ならもう広告取得しない
					if (m_CommonData.m_IsAdmob)
					{
						m_eStep = eSTEP_LIST.NONE;
					}
					else
					{
						m_eStep = eSTEP_LIST.RELOAD;
					}
				}
				break;
			case eSTEP_LIST.RELOAD:
				// リトライ
				RequestBanner();
				m_RetryNum++;
				// Gives up after ten retries spaced three seconds apart.
				if (m_RetryNum >= 10)
				{
					// １０回リトライしても取れない場合終了
					m_eStep = eSTEP_LIST.FAIL;
				}
				else
				{
					// 次のインターバル
					m_RetryTime = 3.0f;
					m_eStep = eSTEP_LIST.WAIT;
				}
				break;
			case eSTEP_LIST.FAIL:
				break;
		}
    }

	/// <summary>
	/// 広告発行リクエスト
	/// </summary>
	public void RequestBanner(bool isGDPR)
	{
		// Called from the consent dialog; the choice is stored for every later retry.
		m_IsGdpr = isGDPR;
		RequestBanner();
		DispDebugInfo("RequestBanner:" + isGDPR.ToString());
	}

	/// <summary>
	/// 広告発行リクエスト
	/// </summary>
	public void RequestBanner()
	{
		DispDebugInfo("RequestBanner:" + m_CommonData.m_IsAdRelease.ToString());

		// After ad removal no banner is created and the retry loop is stopped.
		if (m_CommonData.m_IsAdRelease)
		{
			// 広告消去してる場合はなにもしない
			m_eStep = eSTEP_LIST.NONE;
			return;
		}

		/// <summary>
		/// ユニット名
		/// </summary>
		string unit_name = "YOUR_BANNER_AD_UNIT_ID";
		/// <summary>
		/// AdSize
		/// </summary>
		AdSize ad_size = AdSize.Banner;

		// A new BannerView is made on every request, including each retry after a failure; the
		// one before is destroyed first.
		if (m_Bannerview != null)
		{
			m_Bannerview.Destroy();
		}
		m_Bannerview = new BannerView(unit_name, ad_size, AdPosition.Top);

		// Called when an ad request has successfully loaded.
		m_Bannerview.OnAdLoaded += this.HandleOnAdLoaded;
		// Called when an ad request failed to load.
		m_Bannerview.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
		// Called when an ad is clicked.
		m_Bannerview.OnAdOpening += this.HandleOnAdOpened;
		// Called when the user returned from the app after an ad click.
		m_Bannerview.OnAdClosed += this.HandleOnAdClosed;
		// Called when the ad click caused the user to leave the application.
		m_Bannerview.OnAdLeavingApplication += this.HandleOnAdLeavingApplication;

		// Create an empty ad request.
		AdRequest request = null;
		if (m_IsGdpr)
		{
			request = new AdRequest.Builder()
				.AddTestDevice("TEST_DEVICE_ID_1")
				.AddTestDevice("TEST_DEVICE_ID_2")
				.AddTestDevice("TEST_DEVICE_ID_3")
				.Build();
		}
		else
		{
			request = new AdRequest.Builder()
				.AddExtra("npa", "1")	// 非GDPR認証時に非パーソナライズ広告にする
				.AddTestDevice("TEST_DEVICE_ID_1")
				.AddTestDevice("TEST_DEVICE_ID_2")
				.AddTestDevice("TEST_DEVICE_ID_3")
				.Build();
		}

		// Load the banner with the request.
		m_Bannerview.LoadAd(request);

		DispDebugInfo("start");
	}

	// Called when an ad request has successfully loaded.
	public void HandleOnAdLoaded(object sender, EventArgs args)
	{
		DispDebugInfo("HandleAdLoaded event received");

		// Marks that a banner was shown so Start and the retry loop do not request another.
		m_CommonData.m_IsAdmob = true;
		if (m_CommonData.m_IsAdRelease)
		{
			// 広告消去してる場合は広告画面外へ
			HideBanner();
		}
	}

	// Called when an ad request failed to load.
	public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		DispDebugInfo("HandleFailedToReceiveAd event received with message: " + args.Message);
		HideBanner();

		// The failed view is destroyed and dropped so HideBanner later does nothing for it.
		m_Bannerview.Destroy();
		m_Bannerview = null;

		if (m_CommonData.m_IsAdRelease)
		{
			// 広告消去してる場合はなにもしない
			m_eStep = eSTEP_LIST.NONE;
		}
		else
		{
			// 失敗したらリトライする
			m_RetryTime = 3.0f;
			// The retry interval is counted down in Update.
			m_eStep = eSTEP_LIST.WAIT;
		}
	}

	// Called when an ad is clicked.
	public void HandleOnAdOpened(object sender, EventArgs args)
	{
		DispDebugInfo("HandleAdOpened event received");
	}

	// Called when the user returned from the app after an ad click.
	public void HandleOnAdClosed(object sender, EventArgs args)
	{
		DispDebugInfo("HandleAdClosed event received");
	}

	// Called when the ad click caused the user to leave the application.
	public void HandleOnAdLeavingApplication(object sender, EventArgs args)
	{
		DispDebugInfo("HandleAdLeftApplication event received");
	}

	/// <summary>
	/// 広告消去
	/// </summary>
	public void HideBanner()
	{
		DispDebugInfo("hide");

		if (m_Bannerview != null)
		{
			m_Bannerview.Hide();

			DispDebugInfo("hide OK");
		}
	}

	/// <summary>
	/// デバック情報表示
	/// </summary>
	/// <param name="msg"></param>
	public void DispDebugInfo(string msg)
	{
		if (m_Text)
		{
			// Appends, so the text keeps growing with every message.
			m_Text.text = m_Text.text + msg + System.Environment.NewLine;
		}
	}
}
