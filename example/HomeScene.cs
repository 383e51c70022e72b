/*
 * Builds, in code, the object tree of the Home scene at build index 0 from the game's own
 * components, and offers its small factories for reuse. Register hands Build to
 * Host.RegisterScene, and Host.Reset clears every builder, so Register has to run again after each
 * reset. When Home loads, Host runs Build with that scene marked as building, so every new root
 * lands in Home and the active scripts wake together once it returns. Build makes the shared
 * objects first and MainHome's tree second, storing the parts in the scripts' fields and hooking
 * taps and clip ends to the scripts' methods.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// The host's part: builds in code the objects that the Home scene holds (build index 0), from the
/// game's own classes, wired as the scene and its clips wire them. The tests reuse its parts.
/// </summary>
public static class HomeScene
{
	/// <summary>
	/// The single clip length given to every ClipEvent.Add in BuildMainHome, so changing it changes
	/// them all at once.
	/// </summary>
	public const float ClipLength = 1.0f;

	public static void Register()
	{
		// Build index 0 makes Host.SceneName(0) return "Home"; registering the same name again
		// replaces the earlier builder.
		Host.RegisterScene( "Home", 0, Build );
	}

	public static void Build()
	{
		BuildShared();
		BuildMainHome();
	}

	/// <summary>What every scene holds: the camera, the common object, the sound manager and the ads.</summary>
	public static void BuildShared()
	{
		BuildCamera();
		BuildCommon();
		BuildSound();
		new GameObject( "AdMob", typeof( AdMob ) );
		new GameObject( "AdMediation", typeof( AdMediation ) );
	}

	// ------------------------------------------------------------ shared parts

	public static Sprite Sprite( string name )
	{
		// Each call makes a new sprite and a new empty texture that share the given name, so equal
		// names still give distinct objects.
		return new Sprite { name = name, texture = new Texture2D { name = name } };
	}

	public static AudioClip Clip( string name, float seconds )
	{
		// Mono at 44100 Hz, with seconds times 44100 as the sample count, truncated: 1.0 gives
		// 44100 samples and 60.0 gives 2,646,000.
		return AudioClip.Create( name, (int)( seconds * 44100 ), 1, 44100, false );
	}

	public static GameObject Child( GameObject parent, string name, params System.Type[] components )
	{
		GameObject go = new GameObject( name, components );
		// Passing false keeps the child's local position, rotation and scale as they are rather
		// than adjusting them to hold its world placement; a null parent leaves it a root object
		// of the scene.
		if( parent != null ) { go.transform.SetParent( parent.transform, false ); }
		return go;
	}

	/// <summary>A UI button with its image and pressed sprite; a tap calls the action.</summary>
	public static Button Button( GameObject parent, string name, string sprite, UnityAction onClick )
	{
		GameObject go = Child( parent, name, typeof( Image ), typeof( Button ) );
		// The normal and pressed sprites differ only by the "_on" suffix, so "btn_start" gives
		// "btn_start" and "btn_start_on".
		go.GetComponent<Image>().sprite = Sprite( sprite );
		Button button = go.GetComponent<Button>();
		button.spriteState = new SpriteState { pressedSprite = Sprite( sprite + "_on" ) };
		if( onClick != null ) { button.onClick.AddListener( onClick ); }
		return button;
	}

	public static Text Text( GameObject parent, string name )
	{
		return Child( parent, name, typeof( Text ) ).GetComponent<Text>();
	}

	/// <summary>An object that taps hit, through its collider.</summary>
	public static GameObject Touchable( GameObject parent, string name, params System.Type[] components )
	{
		GameObject go = Child( parent, name, components );
		// The collider is what lets Host.Hittable accept the object for taps, since a
		// SpriteRenderer or Animator on it would not count.
		go.AddComponent<BoxCollider2D>();
		return go;
	}

	public static Camera BuildCamera()
	{
		GameObject go = new GameObject( "Main Camera", typeof( Camera ) );
		// The tag is what Camera.main matches; without it this camera is not the main one.
		go.tag = "MainCamera";
		go.transform.position = new Vector3( 0, 0, -10 );
		return go.GetComponent<Camera>();
	}

	/// <summary>The common object: CommonData, its fade board, option button, canvas, consent dialog and InputGame.</summary>
	public static CommonData BuildCommon()
	{
		GameObject go = new GameObject( "CommonData", typeof( CommonData ), typeof( InputGame ) );
		go.tag = "Common";
		Child( go, "FadeBoard", typeof( SpriteRenderer ), typeof( FadeBoard ) );
		GameObject canvas = Child( go, "Canvas", typeof( Canvas ) );
		// The option button is built with no action, given an OptionButton wired to that
		// component's LoadOption, then hidden.
		OptionButton option = Button( canvas, "OptionButton", "btn_option", null ).gameObject.AddComponent<OptionButton>();
		option.GetComponent<Button>().onClick.AddListener( option.LoadOption );
		option.gameObject.SetActive( false );

		// The consent dialog's five texts and six buttons are its children, each stored in its
		// field, with every button wired to its Click method; CommonData reaches the dialog only
		// through m_Gdpr.
		GameObject gdprObj = Child( canvas, "DialogGDPR", typeof( DialogGDPR ) );
		DialogGDPR gdpr = gdprObj.GetComponent<DialogGDPR>();
		gdpr.m_TextTop = Text( gdprObj, "TextTop" );
		gdpr.m_TextCenter = Text( gdprObj, "TextCenter" );
		gdpr.m_TextBottom = Text( gdprObj, "TextBottom" );
		gdpr.m_TextNo = Text( gdprObj, "TextNo" );
		gdpr.m_TextLearn = Text( gdprObj, "TextLearn" );
		gdpr.m_ButtonYes = Button( gdprObj, "GdprYes", "btn_gdpr_yes", gdpr.ClickYes );
		gdpr.m_ButtonNo = Button( gdprObj, "GdprNo", "btn_gdpr_no", gdpr.ClickNo );
		gdpr.m_ButtonBack = Button( gdprObj, "GdprBack", "btn_gdpr_back", gdpr.ClickBack );
		gdpr.m_ButtonAgree = Button( gdprObj, "GdprAgree", "btn_gdpr_agree", gdpr.ClickAgree );
		gdpr.m_ButtonLearn = Button( gdprObj, "GdprLearn", "btn_gdpr_learn", gdpr.ClickLearn );
		gdpr.m_ButtonPolicy = Button( gdprObj, "GdprPolicy", "btn_gdpr_policy", gdpr.ClickPolicy );

		CommonData common = go.GetComponent<CommonData>();
		common.m_Gdpr = gdprObj;
		return common;
	}

	/// <summary>The sound manager; the get-item SE comes first in its SE list.</summary>
	public static SoundManager BuildSound()
	{
		GameObject go = new GameObject( "SoundManager", typeof( SoundManager ) );
		SoundManager sound = go.GetComponent<SoundManager>();
		sound.m_BGMList = new List<AudioClip>();
		sound.m_SEList = new List<AudioClip> { Clip( "se_get_item", 1.0f ) };
		sound.m_DefaultVolume = 1.0f;
		return sound;
	}

	/// <summary>A Yes/No (or, without no, an OK) dialog, hidden until shown.</summary>
	public static DialogYesNo Dialog( GameObject parent, string name, bool withNo )
	{
		GameObject go = Child( parent, name, typeof( DialogYesNo ) );
		DialogYesNo dialog = go.GetComponent<DialogYesNo>();
		dialog.m_Image = Child( go, name + "Image", typeof( Image ) ).GetComponent<Image>();
		dialog.m_GameObjectYes = Button( go, name + "Yes", "btn_yes", dialog.ClickYes ).gameObject;
		// Without withNo, no No button exists and m_GameObjectNo is never assigned here.
		if( withNo ) { dialog.m_GameObjectNo = Button( go, name + "No", "btn_no", dialog.ClickNo ).gameObject; }
		go.SetActive( false );
		return dialog;
	}

	// ------------------------------------------------------------ the home screen

	public static MainHome BuildMainHome()
	{
		GameObject go = new GameObject( "MainHome", typeof( MainHome ) );
		MainHome home = go.GetComponent<MainHome>();

		// タイトル
		home.m_Title = Child( go, "Title" );
		Button( home.m_Title, "Start", "btn_start", home.ClickTitleStart );
		// TitleMove and StartAnim sit under Title and start with their Animator disabled; each
		// still gets its clip event, MoveEndHome for the first and ClickStart for the second.
		home.m_TitleAnimator = Child( home.m_Title, "TitleMove", typeof( Animator ) ).GetComponent<Animator>();
		home.m_TitleAnimator.enabled = false;
		ClipEvent.Add( home.m_TitleAnimator, ClipLength, home.MoveEndHome );
		home.m_StartAnimator = Child( home.m_Title, "StartAnim", typeof( Animator ) ).GetComponent<Animator>();
		home.m_StartAnimator.enabled = false;
		ClipEvent.Add( home.m_StartAnimator, ClipLength, home.ClickStart );
		// HomeRoom, like HomeTouch below, is a child of MainHome itself, not of Title or Home, so
		// hiding either of those leaves it shown.
		home.m_HomeRoomAnimator = Child( go, "HomeRoom", typeof( Animator ), typeof( SpriteRenderer ) ).GetComponent<Animator>();
		home.m_HomeRoomAnimator.GetComponent<SpriteRenderer>().sprite = Sprite( "tex_home_room" );
		home.m_AFterBGTex = Sprite( "tex_home_room_after" );
		home.m_Mask = Child( go, "Mask" );

		// ホーム
		home.m_Home = Child( go, "Home" );
		home.m_HomeTitleAnimator = Child( home.m_Home, "HomeTitle", typeof( Animator ) ).GetComponent<Animator>();
		ClipEvent.Add( home.m_HomeTitleAnimator, ClipLength, home.EndHomeTitle );
		home.m_HomeTouchAnimator = Child( go, "HomeTouch", typeof( Animator ), typeof( SpriteRenderer ) ).GetComponent<Animator>();
		home.m_HomeTouchAnimator.GetComponent<SpriteRenderer>().sprite = Sprite( "tex_home_touch" );
		home.m_NormalBg = Child( home.m_Home, "NormalBg" );
		home.m_AfterBg = Child( home.m_Home, "AfterBg" );
		home.m_ClearBgEffect = Child( home.m_Home, "ClearBgEffect" );
		// The clear effect and the gallery start inactive, and an inactive gallery cannot be
		// tapped, because Host.Hittable needs it active in the hierarchy.
		home.m_ClearBgEffect.SetActive( false );
		home.m_GalleryCol = Touchable( home.m_Home, "Gallery" );
		home.m_GalleryCol.SetActive( false );

		home.m_WindowList = new List<TouchWindow>();
		home.m_ItemList = new List<GameObject>();
		home.m_StageSpriteList = new List<Sprite>();
		home.m_StageSpriteListEn = new List<Sprite>();
		// Stages 1 to 6: index k of m_WindowList, m_StageSpriteList and m_StageSpriteListEn all
		// belong to stage k + 1, so the three lists must keep the same length and order. For i = 3
		// the sprites are "tex_stage_name_03" and "tex_stage_name_03_en".
		for( int i = 1; i <= 6; i++ )
		{
			TouchWindow window = Touchable( home.m_Home, "Window" + i, typeof( Animator ), typeof( TouchWindow ) ).GetComponent<TouchWindow>();
			window.m_StageNo = i;
			window.GetComponent<Animator>().enabled = false;
			home.m_WindowList.Add( window );
			home.m_StageSpriteList.Add( Sprite( "tex_stage_name_0" + i ) );
			home.m_StageSpriteListEn.Add( Sprite( "tex_stage_name_0" + i + "_en" ) );
		}
		// Twelve item animators, Item1 to Item12, each with MoveEndItem as its clip event;
		// m_ItemList keeps their GameObjects in that order.
		for( int i = 1; i <= 12; i++ )
		{
			Animator item = Child( home.m_Home, "Item" + i, typeof( Animator ) ).GetComponent<Animator>();
			ClipEvent.Add( item, ClipLength, home.MoveEndItem );
			home.m_ItemList.Add( item.gameObject );
		}

		home.m_StageName = Child( home.m_Home, "StageName", typeof( Animator ) );
		ClipEvent.Add( home.m_StageName.GetComponent<Animator>(), ClipLength, home.ChangeStageTex, "EndTrigger" );
		home.m_StageNameSprite = Touchable( home.m_StageName, "StageNameSprite", typeof( SpriteRenderer ) ).GetComponent<SpriteRenderer>();
		// Deactivating StageName also hides its touchable sprite, so that sprite cannot be hit
		// until StageName is shown again.
		home.m_StageName.SetActive( false );

		TouchEndingDoor door = Touchable( home.m_Home, "EndingDoor", typeof( TouchEndingDoor ) ).GetComponent<TouchEndingDoor>();
		// The door's open child starts hidden, and its close SE is the same clip object that
		// MainHome gets as m_CloseSe below.
		door.m_Clear = Child( door.gameObject, "EndingDoorOpen" );
		door.m_Clear.SetActive( false );
		door.m_CloseSE = Clip( "se_close", 1.0f );

		// オールクリアロゴ（プレハブ）
		GameObject prefabs = Child( go, "Prefabs" );
		// The inactive Prefabs holder keeps AllClearLogo inactive in the hierarchy while the
		// logo's own active flag stays true, so a copy made from it with no parent comes out
		// active.
		prefabs.SetActive( false );
		home.m_AllClear = Child( prefabs, "AllClearLogo" );
		home.m_AllClearWait = 3.0f;

		home.m_StartBGM = Clip( "bgm_home", 60.0f );
		home.m_EndingBGM = Clip( "bgm_home_ending", 60.0f );
		home.m_OmakeBGM = Clip( "bgm_home_omake", 60.0f );
		home.m_StarttSe = Clip( "se_start", 1.0f );
		home.m_SelectSe = Clip( "se_select", 1.0f );
		home.m_ItemSe = Clip( "se_item", 1.0f );
		home.m_DecideSe = Clip( "se_decide", 1.0f );
		home.m_EndingSe = Clip( "se_ending", 1.0f );
		home.m_CloseSe = door.m_CloseSE;

		// ダイアログ
		GameObject canvas = Child( go, "HomeCanvas", typeof( Canvas ) );
		GameObject reviewObj = Child( canvas, "DialogReview", typeof( DialogReview ) );
		DialogReview review = reviewObj.GetComponent<DialogReview>();
		review.m_Image = Child( reviewObj, "DialogReviewImage", typeof( Image ) ).GetComponent<Image>();
		review.m_GameObjectReview = Button( reviewObj, "Review", "btn_review", review.ClickReview ).gameObject;
		review.m_GameObjectBack = Button( reviewObj, "ReviewBack", "btn_back", review.ClickBack ).gameObject;
		review.m_GameObjectRequest = Button( reviewObj, "Request", "btn_request", review.ClickRequest ).gameObject;
		reviewObj.SetActive( false );
		home.m_ReviewDialog = review;
		// Both of these are OK-only dialogs: with withNo false they get a Yes button and no No
		// button.
		home.m_DialogOk = Dialog( canvas, "DialogOmake", false );
		home.m_TwitterDialog = Dialog( canvas, "DialogTwitter", false );
		return home;
	}
}
