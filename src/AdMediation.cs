using System;
using UnityEngine;
using UnityEngine.Events;
using GoogleMobileAds.Api;
using GoogleMobileAds.Api.Mediation.AppLovin;

/// <summary>
/// 管理系クラス.
/// </summary>
public class AdMediation : SingletonMonoBehaviour<AdMediation>
{
	/// <summary>
	/// 広告再生終了したときに呼ぶイベント
	/// </summary>
	public UnityEngine.Events.UnityAction	m_ShowEnd;
	/// <summary>
	/// ユーザーが動画を途中キャンセルした時に呼ぶイベント
	/// </summary>
	public UnityEngine.Events.UnityAction	m_ClosedEvent;
	/// <summary>
	/// 失敗したときに呼ぶイベント
	/// </summary>
	public UnityEngine.Events.UnityAction	m_FailEvent;
	/// <summary>
	/// 報酬対象広告読み込み用
	/// </summary>
	private RewardBasedVideoAd				m_RewardAd;

	private bool m_IsGdpr = true;

    /// <summary>
    /// Awakeメソッド.
    /// </summary>
    public void Awake()
    {
        // 自分自身がシーンに存在していたら削除
        if (this != Instance)
        {
            // Duplicates from reloaded scenes are destroyed so only one instance keeps the ad
            // event handlers.
            Destroy(this.gameObject);
			Destroy(this);

			return;
        }
        // シーン遷移で削除しない
        DontDestroyOnLoad(this.gameObject);

		// Initialises mediation before the reward ad instance and its handlers are set up.
		AppLovin.Initialize();

		// 報酬対象広告の初期化
		RequestRewardAd();
    }

    /// <summary>
    /// Startメソッド.
    /// </summary>
    public void Start()
    {
		GameObject obj = GameObject.FindGameObjectWithTag("Common");
		if (obj)
		{
			CommonData common_data = obj.GetComponent<CommonData>();
			// Outside the EU the ad loads at once; inside it, loading waits for the consent
			// dialog, which calls LoadStart(bool).
			if (!common_data.IsEU())
			{
				// 報酬対象広告の読み込み
				LoadStart();
			}
		}
    }

	/// <summary>
	/// 報酬対象広告のインスタンス初期化
	/// </summary>
	private void RequestRewardAd()
	{
		// The reward ad is a shared instance, so handlers are attached only once here, in the
		// surviving singleton.
		m_RewardAd = RewardBasedVideoAd.Instance;

		m_RewardAd.OnAdLoaded += OnAdLoaded;
		m_RewardAd.OnAdFailedToLoad += OnAdLoadFailed;
		m_RewardAd.OnAdStarted += OnAdStarted;
		m_RewardAd.OnAdClosed += OnAdClosed;
		m_RewardAd.OnAdRewarded += OnAdRewarded;
		m_RewardAd.OnAdLeavingApplication += OnAdLeavingApp;
	}

	/// <summary>
	/// 報酬対象広告の読み込み処理
	/// </summary>
	public void LoadStart(bool isGDPR)
	{
		// The consent choice is kept so later reloads after a close use the same request type.
		m_IsGdpr = isGDPR;
		LoadStart();
	}

	/// <summary>
	/// 報酬対象広告の読み込み処理
	/// </summary>
	public void LoadStart()
	{
		string adUnitId = "unexpected_platform";
		if (SingletonMonoBehaviour<CommonData>.Instance.m_eLang == CommonData.eLANG_LIST.JAPANESE)
		{
			// 日本
			adUnitId = "YOUR_REWARD_AD_UNIT_ID_JA";
		}
		else
		{
			// 英語
			adUnitId = "YOUR_REWARD_AD_UNIT_ID_EN";
		}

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
		m_RewardAd.LoadAd(request, adUnitId);
	}

	/// <summary>
	/// 広告が読み込まれているか判定する
	/// </summary>
	/// <returns></returns>
	public bool IsLoaded()
	{
		return (m_RewardAd.IsLoaded());
	}

	/// <summary>
	/// 広告表示処理
	/// </summary>
	public void Show()
	{
		m_RewardAd.Show();
	}

	/// <summary>
	/// 動画の読み込みが完了した時に呼ぶイベント
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="args"></param>
	protected void OnAdLoaded(object sender, EventArgs args)
	{
		DispDebugInfo("AdLoaded");
	}

	/// <summary>
	/// 動画の読み込みに失敗した時に呼ぶイベント
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="args"></param>
	protected void OnAdLoadFailed(object sender, AdFailedToLoadEventArgs args)
	{
		DispDebugInfo("AdLoadFailed:" + args.Message);
		if (m_FailEvent != null)
		{
			// 失敗イベントを呼ぶ
			m_FailEvent.Invoke();
		}
	}

	/// <summary>
	/// 動画の表示開始時に呼ぶイベント
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="args"></param>
	protected void OnAdStarted(object sender, EventArgs _args)
	{
		DispDebugInfo("AdStarted");
	}
	
	/// <summary>
	/// 動画の表示終了時に呼ぶイベント（スキップ、閉じた場合も含む）
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="args"></param>
	protected void OnAdClosed(object sender, EventArgs _args)
	{
		DispDebugInfo("AdClosed");
		// Closed fires after a finished video too, so callers may receive both rewarded and closed
		// events.
		if (m_ClosedEvent != null)
		{
			// 途中キャンセル時
			m_ClosedEvent.Invoke();
		}

		// 次の広告を読み込んでおく
		LoadStart();
	}

	/// <summary>
	/// 報酬対象広告完了時に呼ぶイベント
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="args"></param>
	protected void OnAdRewarded(object sender, Reward _args)
	{
		DispDebugInfo("AdRewarded!!!");
		if (_args != null)
		{
			Debug.Log("AdRewardedRewardType[" + _args.Type + "]");
			Debug.Log("AdRewardedRewardAmount[" + _args.Amount.ToString() + "]");
		}
		if (m_ShowEnd != null)
		{
			// 報酬対象広告完了処理
			m_ShowEnd.Invoke();
		}
	}

	/// <summary>
	/// 広告からアプリを離れる時に呼ぶイベント
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="args"></param>
	protected void OnAdLeavingApp(object _sender, EventArgs _args)
	{
		DispDebugInfo("AdLeavingApplication");
	}

	/// <summary>
	/// デバックメッセージ
	/// </summary>
	/// <param name="msg"></param>
	private void DispDebugInfo(string msg)
	{
	}
}
