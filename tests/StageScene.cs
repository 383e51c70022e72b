/*
 * Assembles a stage scene from plain GameObjects so tests can drive it without scene assets.
 * Register hands the host a builder for the scene named "Stage0" plus the number. Enter registers
 * it, loads it and runs its first 0.1 seconds. The builder stores its result in the static
 * Current, which tests read afterwards. Build sets every component's fields before the first frame
 * runs. Item and Held create item templates under the inactive Prefabs holder and find the bar's
 * copies of them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code what a stage scene holds: the common objects, MainStage01, the hint manager,
/// the background changer, the item bar with its cat pieces and detail window, the cat and the
/// stage name. A test adds its own objects under Root.
/// </summary>
public class StageScene
{
	/// <summary>
	/// Prefabs is switched off in Build, so everything created under it (items, cursor, press icon,
	/// piece sprites, effects) stays inert as a template and is only used once cloned.
	/// </summary>
	public GameObject Root, Prefabs;
	public MainStage01 Main;
	public HintManager Hints;
	public BgChanger Bg;
	public ItemManager Items;
	public ItemWindow Window;
	public CatPieceManager Pieces;
	public CharaManager Chara;
	public StageName Name;

	/// <summary>
	/// Reassigned every time the registered scene loads, so it always refers to the latest build;
	/// the tests' object lookups search under its Root.
	/// </summary>
	public static StageScene Current;

	/// <summary>Registers the stage's scene (build index = stage number) with a test's own additions.</summary>
	public static void Register( int stageNo, Action<StageScene> extra = null )
	{
		// Stage 3 gives the name "Stage03". The lambda runs when the host loads that scene, not
		// now. extra runs after Build, so a test's additions see a fully wired stage.
		Host.RegisterScene( "Stage0" + stageNo, stageNo, () =>
		{
			Current = Build( stageNo );
			if( extra != null ) { extra( Current ); }
		} );
	}

	/// <summary>Enters the stage as if from home: it loads, and its first frames run.</summary>
	public static StageScene Enter( int stageNo, Action<StageScene> extra = null )
	{
		Register( stageNo, extra );
		Host.LoadScene( "Stage0" + stageNo );
		// The stage number is cast straight to the scene enum, so stage 1 becomes the enum value
		// 1.
		CommonData.Instance.m_eNowScene = (CommonData.eSCENE_LIST)stageNo;
		// Runs 0.1 seconds so the stage's first frames happen before Current is handed back.
		Host.Run( 0.1f );
		return Current;
	}

	static StageScene Build( int stageNo )
	{
		StageScene s = new StageScene();
		// The shared objects are built before any of the stage's own.
		HomeScene.BuildShared();

		s.Root = new GameObject( "Stage", typeof( MainStage01 ) );
		s.Main = s.Root.GetComponent<MainStage01>();
		// Three pieces in all, which the tests expect the max counter to show as num_3.
		s.Main.m_PieceMax = 3;
		s.Main.m_StartBGM = HomeScene.Clip( "bgm_stage0" + stageNo, 60.0f );
		s.Main.m_StartBGM2 = HomeScene.Clip( "bgm_stage0" + stageNo + "_2", 60.0f );
		s.Prefabs = HomeScene.Child( s.Root, "Prefabs" );
		// Switched off here, before anything is created under it, so no template ever becomes
		// active.
		s.Prefabs.SetActive( false );

		s.Hints = HomeScene.Child( s.Root, "HintManager0" + stageNo, typeof( HintManager ) ).GetComponent<HintManager>();
		s.Bg = HomeScene.Child( s.Root, "BgChanger", typeof( BgChanger ) ).GetComponent<BgChanger>();
		s.Bg.m_BgList.Add( HomeScene.Child( s.Root, "Bg1" ) );
		s.Bg.m_BgList.Add( HomeScene.Child( s.Root, "Bg2" ) );
		// Only the first background starts shown.
		s.Bg.m_BgList[1].SetActive( false );

		BuildItemBar( s );

		s.Chara = HomeScene.Child( s.Root, "Chara", typeof( CharaManager ) ).GetComponent<CharaManager>();
		s.Chara.m_Default = HomeScene.Touchable( s.Chara.gameObject, "CatDefault", typeof( Animator ) );
		s.Chara.m_Happy = HomeScene.Child( s.Chara.gameObject, "CatHappy" );
		s.Chara.m_Happy.SetActive( false );
		// The tests wait 1.1 then 9.5 seconds after entering, about 10.7 in all, to pass this 10
		// second limit and find the cat asleep.
		s.Chara.m_SleepTime = 10.0f;
		s.Chara.m_HappySE = HomeScene.Clip( "se_happy", 1.0f );

		GameObject nameObj = HomeScene.Child( s.Root, "StageName", typeof( StageName ) );
		s.Name = nameObj.GetComponent<StageName>();
		s.Name.m_StageNameRender = HomeScene.Child( nameObj, "StageNameText", typeof( SpriteRenderer ) ).GetComponent<SpriteRenderer>();
		s.Name.m_StageNameSprite = HomeScene.Sprite( "tex_stage_name_select" );
		s.Name.m_SelectData = HomeScene.Child( nameObj, "SelectData", typeof( Canvas ) );
		HomeScene.Button( s.Name.m_SelectData, "NormalStage", "btn_normal", s.Name.StartDefaultStage );
		HomeScene.Button( s.Name.m_SelectData, "BonusStage", "btn_bonus", s.Name.StartOmakeStage );
		s.Name.m_NormalStage = HomeScene.Child( s.Root, "NormalStageObjs" );
		s.Name.m_BonusStage = HomeScene.Child( s.Root, "BonusStageObjs" );
		// Only the normal stage group starts shown; the NormalStage and BonusStage buttons choose
		// between the two groups.
		s.Name.m_BonusStage.SetActive( false );
		s.Name.m_WaitTime = 1.0f;
		s.Name.m_FadeTime = 1.0f;
		s.Name.m_TouchSE = HomeScene.Clip( "se_touch", 1.0f );
		return s;
	}

	static void BuildItemBar( StageScene s )
	{
		GameObject bar = HomeScene.Child( s.Root, "ItemManager", typeof( ItemManager ) );
		// The bar sits at y = -4.4; the tests expect a selected item's slot at -4.3.
		bar.transform.position = new Vector3( 0, -4.4f, 0 );
		s.Items = bar.GetComponent<ItemManager>();
		s.Items.m_ScrollObject = HomeScene.Child( bar, "ItemScrollBg" );
		s.Items.m_ScrollIconObject = HomeScene.Child( bar, "ItemIcons" );
		// Ten slots named prf_if_bg_icon_no_00 to prf_if_bg_icon_no_09 ("0" + i with i below 10),
		// spaced 0.8 apart from x = 0 to x = 7.2. The tests show items filling them in order and
		// an eleventh being dropped.
		for( int i = 0; i < 10; i++ )
		{
			HomeScene.Child( s.Items.m_ScrollIconObject, "prf_if_bg_icon_no_0" + i ).transform.localPosition = new Vector3( i * 0.8f, 0, 0 );
		}
		s.Items.m_ArrowNext = HomeScene.Touchable( bar, "ArrowNext", typeof( ItemUIArrow ) );
		s.Items.m_ArrowBack = HomeScene.Touchable( bar, "ArrowBack", typeof( ItemUIArrow ) );
		s.Items.m_ArrowBack.GetComponent<ItemUIArrow>().m_eType = ItemUIArrow.eTYPE_LIST.BACK;
		s.Items.m_ArrowNext.GetComponent<ItemUIArrow>().m_eType = ItemUIArrow.eTYPE_LIST.NEXT;
		// A straight line from (0,0) to (1,1), so scroll progress maps one to one onto position.
		s.Items.m_ScrollCurve = AnimationCurve.Linear( 0, 0, 1, 1 );
		// Kept under Prefabs so the bar places clones; the tests look for SelCursol(Clone) and
		// PressIcon(Clone).
		s.Items.m_SelCursolPrefab = HomeScene.Child( s.Prefabs, "SelCursol" );
		s.Items.m_PressPrefab = HomeScene.Child( s.Prefabs, "PressIcon" );

		GameObject effect = HomeScene.Child( s.Prefabs, "PieceGetEffect", typeof( Animator ), typeof( PieceGetEvent ) );
		ClipEvent.Add( effect.GetComponent<Animator>(), HomeScene.ClipLength, "AddNum" );
		effect.GetComponent<PieceGetEvent>().m_AllPieceGetEffect = HomeScene.Child( s.Prefabs, "AllPieceEffect" );
		s.Items.m_PieceGetEffect = effect;

		s.Window = HomeScene.Child( s.Root, "ItemWindow", typeof( ItemWindow ) ).GetComponent<ItemWindow>();
		s.Window.m_ScaleTime = 0.3f;
		HomeScene.Touchable( s.Window.gameObject, "Mask" );
		// Hidden until an item is picked up or pressed; the touchable Mask is what the tests tap
		// to close it.
		s.Window.gameObject.SetActive( false );
		s.Items.m_ItemWindow = s.Window;

		s.Pieces = HomeScene.Child( bar, "CatPiece", typeof( CatPieceManager ) ).GetComponent<CatPieceManager>();
		s.Pieces.m_CatBase = HomeScene.Child( s.Pieces.gameObject, "CatBase" );
		// Five piece sprites Piece0 to Piece4 are added in order, plus the separate Piece4Of5.
		for( int i = 0; i < 5; i++ ) { s.Pieces.m_PieceList.Add( HomeScene.Child( s.Prefabs, "Piece" + i ) ); }
		s.Pieces.m_Piece4 = HomeScene.Child( s.Prefabs, "Piece4Of5" );
		s.Pieces.m_MaxPieceNum = Number( s.Pieces.gameObject, "PieceMax" );
		s.Pieces.m_NowPieceNum = Number( s.Pieces.gameObject, "PieceNow" );
	}

	/// <summary>
	/// Builds a counter whose ten sprites num_0 to num_9 are added in digit order, so list index n
	/// holds digit n and the tests can read the shown sprite's name.
	/// </summary>
	static NumTex Number( GameObject parent, string name )
	{
		NumTex num = HomeScene.Child( parent, name, typeof( SpriteRenderer ), typeof( NumTex ) ).GetComponent<NumTex>();
		for( int i = 0; i < 10; i++ ) { num.m_NumTexList.Add( HomeScene.Sprite( "num_" + i ) ); }
		return num;
	}

	/// <summary>An item prefab of the given type, with its detail sprite, that a touch can give.</summary>
	public ItemData Item( ItemData.eTYPE_LIST type, int useCount = 1 )
	{
		// Created under the inactive Prefabs holder and named after the enum value, e.g.
		// Item_KEY1. The copy placed in the bar is a clone, hence Item_KEY1(Clone) in the tests.
		GameObject go = HomeScene.Touchable( Prefabs, "Item_" + type, typeof( SpriteRenderer ), typeof( ItemData ) );
		ItemData item = go.GetComponent<ItemData>();
		item.m_Type = type;
		item.m_UseCount = useCount;
		item.m_DetailObj = HomeScene.Child( Prefabs, "Detail_" + type, typeof( SpriteRenderer ) );
		return item;
	}

	/// <summary>The copy of an item that sits in the bar.</summary>
	public ItemData Held( ItemData.eTYPE_LIST type )
	{
		// Array.Find returns the first match or null. The d check skips empty slots and destroyed
		// items, since a destroyed Unity object converts to false.
		return Array.Find( Items.m_ItemArray, d => d && d.m_Type == type );
	}
}
