/*
 * Exercises the options screen together with ads, consent, saving, sound and language, each test
 * starting from stage 1. Stage registers BuildOption as the builder for the additive "Option"
 * scene, loads the stage, sets the language and plays it for a while. Open taps the option button
 * and advances one frame so the scene is loaded and started before its OptionMain is returned. The
 * assertions read state back through small helpers: label and hint texts, the sprite a dialog
 * shows, and the lines the host has printed for scene loads, audio, ads, the store and opened
 * pages. Relaunch between steps checks what PlayerPrefs carried over to the next launch.
 */
using System;
using System.Globalization;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Options, ads, saving, sound and language, over a running stage with the "Option"
/// scene built as the scene holds it and opened by the option button.
/// </summary>
public class OptionTests : GameTest
{
	/// <summary>Builds the Option scene: OptionMain with its sliders, buttons, hints, canvases, dialogs and mask.</summary>
	static void BuildOption()
	{
		// Every control is created under the name the tests later find it by, and its OptionMain
		// field or handler is assigned directly, so the object is complete before the scene starts
		// on the following frame.
		GameObject go = new GameObject( "Option", typeof( OptionMain ) );
		OptionMain o = go.GetComponent<OptionMain>();
		GameObject main = HomeScene.Child( go, "OptionCanvas", typeof( Canvas ) );
		o.m_MainCanvas = main.GetComponent<Canvas>();
		// Both sliders report every change, including the value assignments the volume test makes
		// from code.
		o.m_SliderBgm = Slider( main, "SliderBgm", o.ChangeVolumeBgm );
		o.m_SliderSe = Slider( main, "SliderSe", o.ChangeVolumeSe );
		HomeScene.Button( main, "OptionClose", "btn_close", o.CloseOption );
		// The home and hint buttons are kept as GameObjects; one test expects the hint button to
		// be absent while the stage name still shows, with the home button left active.
		o.m_ButtonGotoHome = HomeScene.Button( main, "OptionHome", "btn_option_home", o.ClickButtonGotoHome ).gameObject;
		o.m_ButtonHint1 = HomeScene.Button( main, "OptionHint1", "btn_hint1", o.ClickButtonHint1 ).gameObject;
		o.m_ButtonHint2 = HomeScene.Button( main, "OptionHint2", "btn_hint2", o.ClickButtonHint2 ).gameObject;
		o.m_HintData1 = HomeScene.Child( main, "HintData1" );
		HomeScene.Text( o.m_HintData1, "HintText1" );
		o.m_HintData2 = HomeScene.Child( main, "HintData2" );
		HomeScene.Text( o.m_HintData2, "HintText2" );

		// 広告削除：押すとボタンを止め、同じオブジェクトのストアのボタンが購入する
		o.m_ButtonAdDel = Labelled( main, "RemoveAds", o.ClickButtonRemoveAds );
		// The button starts disabled. Opened without a common object it must stay that way, while
		// over a stage the purchase tests expect it enabled.
		o.m_ButtonAdDel.GetComponent<Button>().interactable = false;
		// The store button sits on the same object and buys "remove_ads". A success reaches
		// OnPurchaseComplete, and a failure calls ClickButtonAdEnable, which is how the new-user
		// test sees the button become interactable again one frame after the tap.
		IAPButton iap = o.m_ButtonAdDel.AddComponent<IAPButton>();
		iap.productId = "remove_ads";
		iap.onPurchaseComplete.AddListener( o.OnPurchaseComplete );
		iap.onPurchaseFailed.AddListener( ( product, reason ) => o.ClickButtonAdEnable() );
		// Restore also starts disabled; over a stage the first test expects GameObject.Find to
		// return nothing for it.
		o.m_ButtonRestore = Labelled( main, "Restore", o.ClickButtonRestore );
		o.m_ButtonRestore.GetComponent<Button>().interactable = false;
		o.m_ButtonTwitter = Labelled( main, "Twitter", o.ClickButtonTwitter );
		// The field holds only the Text of the privacy button's label, not the button itself.
		o.m_PrivacyPolicy = Labelled( main, "Privacy", o.ClickButtonPrivacyPolicy ).GetComponentInChildren<Text>();

		GameObject dialogs = HomeScene.Child( go, "DialogCanvas", typeof( Canvas ) );
		o.m_DialogCanvas = dialogs.GetComponent<Canvas>();
		// The tests answer the first dialog with OptionDialogYes or OptionDialogNo, and close the
		// second with OptionDialogOkYes.
		o.m_Dialog = HomeScene.Dialog( dialogs, "OptionDialog", true );
		o.m_DialogOk = HomeScene.Dialog( dialogs, "OptionDialogOk", false );
		// The home test expects the mask shown during the fade to black, and the hint tests expect
		// it gone again once an ad has finished.
		o.m_Mask = HomeScene.Child( dialogs, "OptionMask", typeof( Image ) );
		o.m_Mask.SetActive( false );
	}

	static Slider Slider( GameObject parent, string name, UnityAction changed )
	{
		// The label child is named after the slider plus "Label", which is the name Label() reads
		// back.
		Slider slider = HomeScene.Child( parent, name, typeof( Slider ) ).GetComponent<Slider>();
		HomeScene.Text( slider.gameObject, name + "Label" );
		// The float from onValueChanged is dropped so that a parameterless handler such as
		// ChangeVolumeBgm can be subscribed.
		slider.onValueChanged.AddListener( v => changed() );
		return slider;
	}

	static GameObject Labelled( GameObject parent, string name, UnityAction onClick )
	{
		// The sprite name is "btn_" plus the lower-cased name, so "RemoveAds" asks for
		// "btn_removeads".
		GameObject go = HomeScene.Button( parent, name, "btn_" + name.ToLower(), onClick ).gameObject;
		HomeScene.Text( go, name + "Label" );
		return go;
	}

	/// <summary>Enters stage 1 as a player in the given language (null: the device's) and plays it for a while.</summary>
	static StageScene Stage( CommonData.eLANG_LIST? lang = CommonData.eLANG_LIST.ENGLISH, Action<StageScene> extra = null, float seconds = 3.0f )
	{
		// Registered before the stage loads, so a later request for "Option" from the option
		// button runs BuildOption.
		Host.RegisterScene( "Option", -1, BuildOption );
		// extra lets a test add its own objects to the stage while the stage is being built.
		StageScene.Register( 1, extra );
		Host.LoadScene( "Stage01" );
		// The language is set only after the load. Passing null keeps the one chosen from the
		// device culture, which the device-language test relies on.
		if( lang.HasValue ) { Common.m_eLang = lang.Value; }
		Common.m_eNowScene = CommonData.eSCENE_LIST.STAGE01;
		Run( seconds );
		return StageScene.Current;
	}

	/// <summary>Taps the option button; the Option scene loads at the end of that frame and starts on the next.</summary>
	static OptionMain Open()
	{
		Tap( "OptionButton" );
		Host.Frame();
		return UnityEngine.Object.FindObjectOfType<OptionMain>();
	}

	static string Label( string name ) { return Find( name + "Label" ).GetComponent<Text>().text; }
	static string Hint( int no ) { return Find( "HintText" + no ).GetComponent<Text>().text; }
	/// <summary>
	/// The sprite on the child named dialog plus "Image" identifies which message the dialog
	/// carries.
	/// </summary>
	static string Shown( string dialog ) { return Find( dialog + "Image" ).GetComponent<Image>().sprite.name; }
	/// <summary>
	/// Matches fragments, so "play se_bell" counts every printed line that contains it, whatever
	/// comes before.
	/// </summary>
	static int Count( string text ) { return Host.Lines.Count( l => l.Contains( text ) ); }
	/// <summary>
	/// The first source is taken to be the BGM player; the pool test counts two BGM and ten SE
	/// sources on the same object.
	/// </summary>
	static AudioSource Bgm { get { return SoundManager.Instance.GetComponents<AudioSource>()[0]; } }

	// ------------------------------------------------------------ options

	[Fact]
	public void OptionsOpenPausedInThePlayersLanguageAndCloseSavingTheVolumes()
	{
		// With only 0.1 s played the fade-in is still running, so the tap must not load the scene
		// even after three more seconds.
		Stage( seconds: 0.1f );
		Tap( "OptionButton" );			// the stage's fade-in still runs
		Run( 3.0f );
		Assert.False( Printed( "load Option" ) );

		OptionMain option = Open();
		// Opening loads the scene additively, pauses with timeScale 0, shows English labels, hides
		// Restore and puts the options canvas on the common main camera.
		Assert.True( Printed( "[scene] load Option (additive)" ) );
		Assert.Equal( 0.0f, Time.timeScale );
		Assert.Equal( "BGM Volume", Label( "SliderBgm" ) );
		Assert.Equal( "SE Volume", Label( "SliderSe" ) );
		Assert.Equal( "Remove Ads", Label( "RemoveAds" ) );
		Assert.Equal( "Official Twitter", Label( "Twitter" ) );
		Assert.Equal( "Privacy policy", Label( "Privacy" ) );
		Assert.Null( GameObject.Find( "Restore" ) );
		Assert.Same( Common.m_MainCamera, option.m_MainCanvas.worldCamera );

		Tap( "OptionClose" );
		// Closing unloads the scene and restores timeScale 1. After Relaunch the saved volumes are
		// the defaults 0.7 and 0.8, because the sliders were never moved.
		Assert.True( Printed( "[scene] unload Option" ) );
		Assert.Null( GameObject.Find( "Option" ) );
		Assert.Equal( 1.0f, Time.timeScale );
		Relaunch();
		Assert.Equal( 0.7f, PlayerPrefs.GetFloat( "BGMVol" ) );
		Assert.Equal( 0.8f, PlayerPrefs.GetFloat( "SEVol" ) );

		// Opened alone, with the sound manager but no common object: English labels, paused, closed.
		Host.RegisterScene( "Option", -1, () => { HomeScene.BuildSound(); BuildOption(); } );
		// One frame after the direct load the scene has started with no stage beneath it.
		Host.LoadScene( "Option" );
		Host.Frame();
		Assert.Equal( "BGM Volume", Label( "SliderBgm" ) );
		Assert.Equal( "Remove Ads", Label( "RemoveAds" ) );
		Assert.False( Find( "RemoveAds" ).GetComponent<Button>().interactable );	// no common data to record a purchase
		Assert.Equal( 0.0f, Time.timeScale );
		Tap( "OptionClose" );
		Assert.Equal( 1.0f, Time.timeScale );
	}

	[Fact]
	public void OptionsOverTheStageNameHideTheHints()
	{
		Stage( seconds: 1.2f );			// the fade-in is over; the stage name still shows
		Open();
		Assert.Equal( 0.0f, Time.timeScale );
		Assert.Null( GameObject.Find( "OptionHint1" ) );
		Assert.True( Find( "OptionHome" ).activeSelf );
	}

	[Fact]
	public void SlidersSetTheBgmAndSeVolumeKeptForTheNextLaunch()
	{
		Stage();
		OptionMain option = Open();
		// The slider opens at the saved BGM volume, 0.7 by default.
		Assert.Equal( 0.7f, option.m_SliderBgm.value );
		option.m_SliderBgm.value = 0.25f;			// the player drags the sliders
		option.m_SliderSe.value = 0.5f;
		// The change takes effect at once: the BGM source drops to 0.25, and an SE started
		// afterwards plays at 0.5.
		Assert.Equal( 0.25f, Bgm.volume );
		Assert.Equal( 0.5f, SoundManager.Instance.PlaySE( HomeScene.Clip( "se_test", 1.0f ) ).m_Source.volume );
		Tap( "OptionClose" );

		// After Relaunch the stage BGM starts at the saved 0.25, and the SE slider reopens at 0.5.
		Relaunch();
		Stage();
		Assert.Equal( 0.25f, Bgm.volume );
		Assert.Equal( 0.5f, Open().m_SliderSe.value );
	}

	[Fact]
	public void YesInTheHomeDialogFadesToBlackAndLoadsHome()
	{
		Stage();
		Open();
		Tap( "OptionHome" );
		// The home button asks first through the yes/no dialog; No only closes the dialog, and the
		// game stays paused.
		Assert.Equal( "tex_option_home_modoru", Shown( "OptionDialog" ) );
		Tap( "OptionDialogNo" );
		Assert.Null( GameObject.Find( "OptionDialog" ) );
		Assert.Equal( 0.0f, Time.timeScale );

		// Set here so the test can check that Yes clears it on the way home.
		Common.m_IsNewStage = true;
		Tap( "OptionHome" );
		Tap( "OptionDialogYes" );
		// After 0.7 s the stage BGM has stopped and the mask covers the screen, but Home has not
		// loaded yet; it loads within the next second.
		Run( 0.7f );
		Assert.True( Printed( "[audio] stop bgm_stage01" ) );
		Assert.True( Find( "OptionMask" ).activeSelf );
		Assert.False( Printed( "[scene] load Home" ) );
		Run( 1.0f );
		Assert.True( Printed( "[scene] load Home" ) );
		Assert.False( Common.m_IsNewStage );
	}

	[Fact]
	public void HintsComeAfterARewardedAdAndStayUntilTheCheckpointChanges()
	{
		StageScene s = Stage();
		Open();
		Tap( "OptionHint1" );
		// Each hint offers a rewarded ad first. After Yes the ad is shown once and the stage 1,
		// checkpoint 1 hint appears.
		Assert.Equal( "tex_option_douga", Shown( "OptionDialog" ) );
		Tap( "OptionDialogYes" );
		Assert.Equal( 1, Count( "[ads] rewarded ad shown" ) );
		Assert.Equal( "Stage 1, checkpoint 1: hint 1", Hint( 1 ) );
		// The bought hint's button is disabled, so the same hint cannot be bought twice.
		Assert.False( Find( "OptionHint1" ).GetComponent<Button>().enabled );
		Tap( "OptionHint2" );
		Assert.Equal( "tex_option_douga2", Shown( "OptionDialog" ) );
		Tap( "OptionDialogYes" );
		Assert.Equal( 2, Count( "[ads] rewarded ad shown" ) );
		Assert.Equal( "Stage 1, checkpoint 1: hint 2", Hint( 2 ) );
		Assert.Null( GameObject.Find( "OptionMask" ) );

		Tap( "OptionClose" );
		// Reopening keeps both hints and leaves the second button disabled, because the checkpoint
		// has not changed.
		Open();
		Assert.Equal( "Stage 1, checkpoint 1: hint 1", Hint( 1 ) );
		Assert.Equal( "Stage 1, checkpoint 1: hint 2", Hint( 2 ) );
		Assert.False( Find( "OptionHint2" ).GetComponent<Button>().enabled );

		Tap( "OptionClose" );
		s.Hints.Check( 1 );			// the player solves the first checkpoint
		Open();
		// Once the checkpoint advances the hints are cleared and the button is enabled again; the
		// next ad gives the checkpoint 2 hint.
		Assert.Equal( "", Hint( 1 ) );
		Assert.True( Find( "OptionHint1" ).GetComponent<Button>().enabled );
		Tap( "OptionHint1" );
		Tap( "OptionDialogYes" );
		Assert.Equal( "Stage 1, checkpoint 2: hint 1", Hint( 1 ) );
	}

	[Fact]
	public void HintsNeedANetworkAndALoadedAd()
	{
		// Ad loading fails from the start, so no rewarded ad is ready until the flag is cleared.
		AdNetwork.FailLoading = true;
		Stage();
		Open();
		// Offline, accepting the ad brings up the network error in the OK dialog instead of an ad.
		Host.Network = NetworkReachability.NotReachable;
		Tap( "OptionHint1" );
		Tap( "OptionDialogYes" );
		Assert.Equal( "tex_option_net_errer", Shown( "OptionDialogOk" ) );
		Tap( "OptionDialogOkYes" );
		// Remove Ads is refused offline in the same way, with the OK dialog.
		Tap( "RemoveAds" );
		Assert.True( Find( "OptionDialogOk" ).activeSelf );
		Tap( "OptionDialogOkYes" );

		// With the network back, the ad that failed at start is loaded again, and the hint waits for it.
		Host.Network = NetworkReachability.ReachableViaLocalAreaNetwork;
		Tap( "OptionHint1" );
		Tap( "OptionDialogYes" );
		// A count of two means the retry failed as well, so the OK dialog shows, no mask is left
		// and no hint is given.
		Assert.Equal( 2, Count( "[ads] rewarded ad YOUR_REWARD_AD_UNIT_ID_EN failed to load" ) );
		Assert.True( Find( "OptionDialogOk" ).activeSelf );
		Assert.Null( GameObject.Find( "OptionMask" ) );
		Assert.Equal( "", Hint( 1 ) );
		Tap( "OptionDialogOkYes" );
		// Even with loading working again, the first try finds no ad ready and gets the OK dialog;
		// the try after that gets the hint.
		AdNetwork.FailLoading = false;
		Tap( "OptionHint1" );
		Tap( "OptionDialogYes" );
		Assert.True( Find( "OptionDialogOk" ).activeSelf );
		Tap( "OptionDialogOkYes" );
		Tap( "OptionHint1" );
		Tap( "OptionDialogYes" );
		Assert.Equal( "Stage 1, checkpoint 1: hint 1", Hint( 1 ) );
	}

	[Fact]
	public void RemoveAdsTriedAsANewUserFailsAndGivesTheButtonsBack()
	{
		Stage();
		Open();
		Button button = Find( "RemoveAds" ).GetComponent<Button>();
		Assert.True( button.interactable );
		// Host.Tap reports that the tap hit the button, and the button is disabled at once while
		// the purchase is pending.
		Assert.True( Host.Tap( button.gameObject ) );
		Assert.False( button.interactable );
		// One frame later the store reports the unpaid failure, the button comes back, ads stay on
		// and the banner stays visible.
		Host.Frame();
		Assert.True( Printed( "[store] purchase failed, unpaid: remove_ads" ) );
		Assert.True( button.interactable );
		Assert.False( Common.m_IsAdRelease );
		Assert.False( AdNetwork.LastBanner.IsHidden );
	}

	[Fact]
	public void RemoveAdsBoughtHidesTheBannerGivesHintsWithoutAnAdAndLasts()
	{
		Stage();
		Open();
		// With the product marked as bought, the tap completes the purchase at once.
		StandInStore.MarkBought( "remove_ads" );
		Tap( "RemoveAds" );
		Assert.True( Common.m_IsAdRelease );
		Assert.True( AdNetwork.LastBanner.IsHidden );
		Assert.False( Find( "RemoveAds" ).GetComponent<Button>().interactable );
		// With ads released, a hint is given straight away, with no dialog and no rewarded ad.
		Tap( "OptionHint1" );
		Assert.Null( GameObject.Find( "OptionDialog" ) );
		Assert.False( Printed( "[ads] rewarded ad shown" ) );
		Assert.Equal( "Stage 1, checkpoint 1: hint 1", Hint( 1 ) );

		Relaunch();
		Stage();
		// After Relaunch the saved release means no banner is requested at all.
		Assert.Equal( 0, AdNetwork.BannerLoads );
		Open();
		Assert.False( Find( "RemoveAds" ).GetComponent<Button>().interactable );
		Tap( "OptionHint2" );
		Assert.Equal( "Stage 1, checkpoint 1: hint 2", Hint( 2 ) );
	}

	[Fact]
	public void PrivacyPolicyAndTwitterOpenTheirPages()
	{
		Stage();
		Open();
		Tap( "Privacy" );
		Tap( "Twitter" );
		// Both pages are opened through the host's url log.
		Assert.True( Printed( "[url] http://www.studio.example/app/privacy-app.html" ) );
		Assert.True( Printed( "[url] https://twitter.com/example_studio" ) );
	}

	// ------------------------------------------------------------ ads and consent

	[Fact]
	public void BannerIsRequestedAtStartOnce()
	{
		Stage();
		// One request is made at start, and changing to the Home scene does not make another.
		Assert.Equal( 1, AdNetwork.BannerLoads );
		Assert.True( AdNetwork.LastBanner.IsLoaded );
		Common.ChangeScene( CommonData.eSCENE_LIST.HOME );
		Run( 1.0f );
		Assert.True( Printed( "[scene] load Home" ) );
		Assert.Equal( 1, AdNetwork.BannerLoads );
	}

	[Fact]
	public void BannerRetriesThreeSecondsApartThenGivesUpOrLoads()
	{
		AdNetwork.FailLoading = true;
		// With loading failing, retries come about three seconds apart: one request at 2.9 s, two
		// at 3.1 s. After another minute the count stops at 11, the first request plus ten
		// retries, and stays there.
		Stage( seconds: 2.9f );
		Assert.Equal( 1, AdNetwork.BannerLoads );
		Run( 0.2f );
		Assert.Equal( 2, AdNetwork.BannerLoads );
		Run( 60.0f );
		Assert.Equal( 11, AdNetwork.BannerLoads );		// the first request and ten retries
		Run( 10.0f );
		Assert.Equal( 11, AdNetwork.BannerLoads );

		Relaunch();
		// Only the first request fails here, so the retry about three seconds later loads: two
		// requests in all and a loaded banner.
		AdNetwork.FailLoading = true;
		Stage( seconds: 0.1f );
		AdNetwork.FailLoading = false;
		Run( 10.0f );
		Assert.Equal( 2, AdNetwork.BannerLoads );
		Assert.True( AdNetwork.LastBanner.IsLoaded );
	}

	[Fact]
	public void RewardedAdShowsRewardsReloadsAndReportsAFailure()
	{
		Stage();
		AdMediation ad = AdMediation.Instance;
		int rewarded = 0, closed = 0, failed = 0;
		// Each callback is counted. A successful show fires the reward and close callbacks once
		// each, and the ad is reloaded ready.
		ad.m_ShowEnd = () => rewarded++;
		ad.m_ClosedEvent = () => closed++;
		ad.m_FailEvent = () => failed++;
		Assert.True( ad.IsLoaded() );
		ad.Show();
		Assert.Equal( new[] { 1, 1, 0 }, new[] { rewarded, closed, failed } );
		Assert.True( ad.IsLoaded() );
		// With loading now failing, the ad that was already loaded still shows and rewards. The
		// reload after it fails, firing the fail callback and leaving nothing loaded.
		AdNetwork.FailLoading = true;
		ad.Show();
		Assert.Equal( new[] { 2, 2, 1 }, new[] { rewarded, closed, failed } );
		Assert.False( ad.IsLoaded() );
	}

	[Fact]
	public void ConsentDialogPagesAndPersonalisedOrNotRequests()
	{
		Stage();
		GameObject gdpr = Common.m_Gdpr;
		Assert.False( gdpr.activeSelf );		// outside the EU it stays closed
		// Opened by hand, the learn-more page shows its text and has no yes button.
		gdpr.SetActive( true );
		Host.Frame();
		Tap( "GdprLearn" );
		Assert.True( Find( "TextLearn" ).activeSelf );
		Assert.Null( GameObject.Find( "GdprYes" ) );
		Tap( "GdprPolicy" );
		Assert.True( Printed( "[url] http://www.studio.example/app/privacy-app.html" ) );
		// From the No page, agreeing closes the dialog and requests a new banner with the "npa"
		// extra set to "1", a non-personalised request.
		Tap( "GdprBack" );
		Tap( "GdprNo" );
		Assert.True( Find( "TextNo" ).activeSelf );
		Tap( "GdprAgree" );
		Assert.False( gdpr.activeSelf );
		Assert.Equal( 2, AdNetwork.BannerLoads );
		Assert.Equal( "1", AdNetwork.LastRequest.Extras["npa"] );

		// Reopened, Back returns to the top page; Yes requests again with no extras, a
		// personalised request.
		gdpr.SetActive( true );
		Tap( "GdprBack" );
		Assert.True( Find( "TextTop" ).activeSelf );
		Tap( "GdprYes" );
		Assert.Equal( 3, AdNetwork.BannerLoads );
		Assert.Empty( AdNetwork.LastRequest.Extras );
	}

	// ------------------------------------------------------------ saving, sound, language

	[Fact]
	public void ProgressIsSavedAcrossLaunchesFromItsDefaultsAndSaveInitClearsIt()
	{
		Stage();
		// A fresh save gives window 1 open and window 2 closed, every flag off, and volumes of 0.7
		// and 0.8.
		Assert.Equal( CommonData.eWINDOW_STATE_LIST.OPEN, Common.GetWindowState( 1 ) );
		Assert.Equal( CommonData.eWINDOW_STATE_LIST.CLOSE, Common.GetWindowState( 2 ) );
		Assert.False( Common.IsOmakeStageClear( 2 ) || Common.IsEndingFlag() || Common.m_IsAdRelease || Common.m_IsUpdate );
		Assert.Equal( 0.7f, Common.m_BGMVol );
		Assert.Equal( 0.8f, Common.m_SEVol );
		Common.ClearStage( 1 );
		Common.ClearOmakeStage( 2 );
		Common.SetEndingFlag();

		Relaunch();
		Stage();
		// Clearing stage 1 marks its window CLEAR and opens window 2.
		Assert.Equal( CommonData.eWINDOW_STATE_LIST.CLEAR, Common.GetWindowState( 1 ) );
		Assert.Equal( CommonData.eWINDOW_STATE_LIST.OPEN, Common.GetWindowState( 2 ) );
		Assert.True( Common.IsOmakeStageClear( 2 ) && Common.IsEndingFlag() );

		// SaveInit returns the progress to the defaults, which the next launch checks.
		Common.SaveInit();
		PlayerPrefs.Save();			// as the engine writes the prefs when the game quits
		Relaunch();
		Stage();
		Assert.Equal( CommonData.eWINDOW_STATE_LIST.OPEN, Common.GetWindowState( 1 ) );
		Assert.False( Common.IsOmakeStageClear( 2 ) || Common.IsEndingFlag() );
	}

	static SoundPlayEvent Sound( StageScene s, string name, float wait )
	{
		// Each sound is a SoundPlayEvent under the stage root with a one-second clip, set to play
		// wait seconds after it is enabled.
		SoundPlayEvent e = HomeScene.Child( s.Root, name, typeof( SoundPlayEvent ) ).GetComponent<SoundPlayEvent>();
		e.m_AudioClip = HomeScene.Clip( name, 1.0f );
		e.m_StartWaitTime = wait;
		return e;
	}

	[Fact]
	public void SoundsPlayOnEnableOrAfterTheirDelayAndStopOnDisable()
	{
		SoundPlayEvent drip = null, bell = null;
		Stage( extra: s =>
		{
			// drip loops with no delay; bell waits one second and destroys its object after
			// playing.
			drip = Sound( s, "se_drip", 0.0f );
			drip.m_IsLoop = true;
			bell = Sound( s, "se_bell", 1.0f );
			bell.m_IsDestroy = true;
		}, seconds: 0.9f );
		// At 0.9 s only the loop plays; the bell starts between 0.9 and 1.1 s.
		Assert.True( Printed( "[audio] play se_drip (loop)" ) );
		Assert.False( Printed( "play se_bell" ) );
		Run( 0.2f );
		Assert.True( Printed( "[audio] play se_bell" ) );
		Run( 1.1f );
		Assert.True( bell == null );		// played out, it goes
		// Disabling the looping sound's object stops its sound.
		drip.gameObject.SetActive( false );
		Assert.True( Printed( "[audio] stop se_drip" ) );
	}

	[Fact]
	public void ASoundEnabledBeforeTheSoundManagerWaitsItsDelayAndPlaysOnce()
	{
		GameObject manager = null;
		Stage( extra: s =>
		{
			Sound( s, "se_bell", 1.0f );
			manager = GameObject.Find( "SoundManager" );
			// Because the manager is switched off during the build and back on with no time
			// played, the sound is enabled before the manager is active.
			manager.SetActive( false );			// the manager comes just after the sound is enabled
		}, seconds: 0.0f );
		manager.SetActive( true );
		// The sound still waits its full second and plays exactly once.
		Run( 0.9f );
		Assert.False( Printed( "play se_bell" ) );
		Run( 0.2f );
		Assert.Equal( 1, Count( "play se_bell" ) );
	}

	[Fact]
	public void ASoundSwitchedOffBeforeItsDelayStopsNothing()
	{
		SoundPlayEvent gong = null;
		Stage( extra: s =>
		{
			gong = Sound( s, "se_gong", 2.5f );
			Sound( s, "se_drip", 0.0f ).m_IsLoop = true;
		}, seconds: 1.0f );
		// Disabling gong before its 2.5 s delay keeps it from ever playing; the only stop printed
		// is the one asked for by name.
		gong.gameObject.SetActive( false );
		SoundManager.Instance.StopSE( "se_drip" );
		Assert.True( Printed( "[audio] stop se_drip" ) && !Printed( "play se_gong" ) );
	}

	[Fact]
	public void SoundPlayerFadesInAndOut()
	{
		Stage();
		// The sound fades in over 2 s to the SE volume of 0.8: about half, 0.4, at 1 s, and full
		// after 2.1 s.
		SoundPlayer se = SoundManager.Instance.PlaySE( HomeScene.Clip( "se_wind", 5.0f ), true, 2.0f );
		Assert.Equal( 0.0f, se.m_Source.volume );
		Run( 1.0f );
		Assert.InRange( se.m_Source.volume, 0.35f, 0.45f );
		Run( 1.1f );
		Assert.Equal( 0.8f, se.m_Source.volume );

		// A 1 s fade-out from 0.7 is at about half, 0.35, after 0.5 s and still playing; after 1.1
		// s the BGM has stopped.
		SoundManager.Instance.StopBGM( 1.0f );
		Run( 0.5f );
		Assert.InRange( Bgm.volume, 0.3f, 0.4f );
		Assert.True( Bgm.isPlaying );
		Run( 0.6f );
		Assert.True( Printed( "[audio] stop bgm_stage01" ) );
		Assert.False( Bgm.isPlaying );
		// Playing again brings the BGM back at the full volume of 0.7.
		SoundManager.Instance.PlayBGM( StageScene.Current.Main.m_StartBGM );
		Assert.True( Bgm.isPlaying );
		Assert.Equal( 0.7f, Bgm.volume );

		// Another BGM played while the fade-out runs is not faded out with it.
		SoundManager.Instance.StopBGM( 1.0f );
		Run( 0.5f );
		SoundManager.Instance.PlayBGM( HomeScene.Clip( "bgm_next", 60.0f ) );
		Run( 0.6f );
		// The new BGM is still playing at 0.7 after the old fade-out would have ended.
		Assert.True( Bgm.isPlaying );
		Assert.Equal( 0.7f, Bgm.volume );
	}

	[Fact]
	public void SePoolHoldsTenPlayersAndReusesIdleOnes()
	{
		Stage();
		AudioClip clip = HomeScene.Clip( "se_long", 2.0f );
		// Ten two-second SE play at once and an eleventh gets null with a warning. Once they end,
		// a player is reused, so the source count stays at twelve.
		for( int i = 0; i < 10; i++ ) { Assert.NotNull( SoundManager.Instance.PlaySE( clip ) ); }
		Assert.Null( SoundManager.Instance.PlaySE( clip ) );
		Assert.True( Printed( "SE AudioSource is full" ) );
		Run( 2.1f );
		Assert.NotNull( SoundManager.Instance.PlaySE( clip ) );
		Assert.Equal( 12, SoundManager.Instance.GetComponents<AudioSource>().Length );	// two BGM players, ten SE players
	}

	static SpriteRenderer Sign( StageScene s )
	{
		GameObject go = HomeScene.Child( s.Root, "Sign", typeof( SpriteRenderer ), typeof( ChangeLangTex ) );
		go.GetComponent<SpriteRenderer>().sprite = HomeScene.Sprite( "tex_home_touch" );
		// ChangeLangTex looks for the sign's sprite under the "Textures" path of the language
		// folder.
		go.GetComponent<ChangeLangTex>().m_TexPath = "Textures";
		return go.GetComponent<SpriteRenderer>();
	}

	[Fact]
	public void AJapanesePlayerGetsJapaneseLabelsTexturesHintsAndAd()
	{
		SpriteRenderer sign = null;
		Stage( CommonData.eLANG_LIST.JAPANESE, s => sign = Sign( s ) );
		// For Japanese the sign keeps the sprite it was built with, not the one in the Japanese
		// folder.
		Assert.Equal( "tex_home_touch", sign.sprite.name );
		Assert.NotSame( Resources.Load<Sprite>( "Language/ja/Textures/tex_home_touch" ), sign.sprite );
		Open();
		Assert.Equal( "広告削除", Label( "RemoveAds" ) );
		Assert.Equal( "公式Twitter", Label( "Twitter" ) );
		Assert.Equal( "プライバシーポリシー", Label( "Privacy" ) );
		Button hint = Find( "OptionHint1" ).GetComponent<Button>();
		// The hint button's normal and pressed sprites come from the Japanese icon folder.
		Assert.Same( Resources.Load<Sprite>( "Language/ja/Textures/icon/btn_hint1" ), hint.GetComponent<Image>().sprite );
		Assert.Same( Resources.Load<Sprite>( "Language/ja/Textures/icon/btn_hint1_on" ), hint.spriteState.pressedSprite );
		Tap( "OptionHint1" );
		Tap( "OptionDialogYes" );
		// The Japanese rewarded ad unit is the one loaded.
		Assert.True( Printed( "[ads] rewarded ad YOUR_REWARD_AD_UNIT_ID_JA loaded" ) );
		Assert.Equal( "ステージ1 チェックポイント1：ヒント1", Hint( 1 ) );
	}

	[Fact]
	public void TheDevicesLanguagePicksTheFolderOfTexturesAndHints()
	{
		// The culture is restored in finally, so later tests run under the culture they started
		// with.
		CultureInfo culture = CultureInfo.CurrentUICulture;
		try
		{
			// Simplified for zh-CN, Traditional for zh-TW: the label and the hint in the same script.
			foreach( string[] pair in new[] { new[] { "zh-CN", "ch_kan", "删除广告", "关卡1 检查点1：提示1" }, new[] { "zh-TW", "ch_han", "刪除廣告", "關卡1 檢查點1：提示1" },
				new[] { "zh", "ch_kan" }, new[] { "ko-KR", "ko" }, new[] { "fr-FR", "en" } } )
			{
				// Each entry gives a culture and the folder it should pick; the two Chinese
				// cultures also give the expected Remove Ads label and first hint. Plain "zh"
				// falls to ch_kan, and a culture without its own folder, such as fr-FR, falls to
				// en.
				CultureInfo.CurrentUICulture = new CultureInfo( pair[0] );
				// After Relaunch the game reads the new culture on start.
				Relaunch();
				SpriteRenderer sign = null;
				Stage( null, s => sign = Sign( s ) );
				string folder = "Language/" + pair[1] + "/";
				Assert.Equal( folder, Common.GetLanguageFolderName() );
				Assert.Same( Resources.Load<Sprite>( folder + "Textures/tex_home_touch" ), sign.sprite );
				// The hint text must come from that folder's HintStage01 text.
				Assert.Contains( Common.GetHintData( 1 ).m_Hint1, Resources.Load<TextAsset>( folder + "Text/HintStage01" ).text );
				// Only entries with expected texts open the options and buy a hint.
				if( pair.Length > 2 )
				{
					Open();
					Tap( "OptionHint1" );
					Tap( "OptionDialogYes" );
					Assert.Equal( new[] { pair[2], pair[3] }, new[] { Label( "RemoveAds" ), Hint( 1 ) } );
				}
			}
		}
		finally { CultureInfo.CurrentUICulture = culture; }
	}
}
