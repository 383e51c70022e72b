using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Scene = CommonData.eSCENE_LIST;
using Window = CommonData.eWINDOW_STATE_LIST;

/// <summary>
/// The title, the home screen, the ending, the review dialog and the gallery, and
/// the rules they rest on. The scenes the home leads to are built here from the game's classes;
/// the common object and the sound manager come along from Home.
/// </summary>
public class HomeTests : GameTest
{
	static readonly string[] s_GalleryCols = {
		"Story01", "Story02", "Story03", "Story04", "Story05", "Story06",
		"Omake01", "Omake02", "Omake03", "Omake04", "Omake05", "Omake06",
		"EndingCG", "AllClearCG", "Back" };

	/// <summary>Saves the progress, registers the scenes that home leads to and goes home.</summary>
	static MainHome Home( int clearedStages, int clearedBonus = 0, bool ending = false )
	{
		// The builders are registered before StartHome, so any later ChangeScene into the ending,
		// the gallery or one of the twelve story scenes finds one. All the stories share
		// BuildStory.
		SaveProgress( clearedStages, clearedBonus, ending );
		Host.RegisterScene( "Ending", -1, BuildEnding );
		Host.RegisterScene( "CGGallery", -1, BuildGallery );
		for( int i = 1; i <= 6; i++ )
		{
			Host.RegisterScene( "ClearStory0" + i, -1, BuildStory );
			Host.RegisterScene( "OmakeStory0" + i, -1, BuildStory );
		}
		return StartHome();
	}

	static void BuildEnding()
	{
		HomeScene.BuildCamera();
		EndingEvent ending = new GameObject( "Ending", typeof( EndingEvent ) ).GetComponent<EndingEvent>();
		Animator anim = HomeScene.Child( ending.gameObject, "EndingAnim", typeof( Animator ) ).GetComponent<Animator>();
		anim.enabled = false;
		anim.gameObject.SetActive( false );
		ending.m_AnimList = new List<Animator> { anim };
		ending.m_WaitBgmTime = 1.0f;
		ending.m_WaitTime = 3.0f;
		ending.m_EndFadeTime = 2.0f;
		ending.m_EndFadeWaitTime = 1.0f;
		ending.m_StartBGM = HomeScene.Clip( "bgm_ending", 60.0f );
	}

	static void BuildGallery()
	{
		HomeScene.BuildCamera();
		CGGallery gallery = new GameObject( "CGGallery", typeof( CGGallery ) ).GetComponent<CGGallery>();
		gallery.m_ColList = s_GalleryCols.Select( n => HomeScene.Touchable( gallery.gameObject, n ) ).ToList();
		gallery.m_EndFadeTime = 1.0f;
		gallery.m_StartBGM = HomeScene.Clip( "bgm_gallery", 60.0f );
	}

	static void BuildStory()
	{
		HomeScene.BuildCamera();
		new GameObject( "ClearStory", typeof( ClearStory ) );
	}

	static int Count( string text ) { return Host.Lines.Count( l => l.Contains( text ) ); }

	/// <summary>
	/// Returns false for an inactive object and for one destroyed or marked for destruction, since
	/// the host's finding skips those. So Shown means visible now, not merely existing.
	/// </summary>
	static bool Shown( string name ) { return GameObject.Find( name ) != null; }

	/// <summary>
	/// Press and release fall in separate frames at the origin. This serves scenes that answer a
	/// tap anywhere, such as a story or the ending, rather than a tap on a named object.
	/// </summary>
	static void TapScreen()
	{
		Host.PointerDown( Vector3.zero );
		Host.Frame();
		Host.PointerUp();
		Host.Frame();
	}

	// ------------------------------------------------------------ the jobs

	[Fact]
	public void TitleLeadsHomeAndTheUpdateDialogShowsOnce()
	{
		Host.LoadScene( "Home" );
		Run( 1.0f );
		Assert.True( Find( "Title" ).activeSelf );
		Assert.False( Shown( "Window1" ) );
		Assert.True( Printed( "[audio] play bgm_home (loop)" ) );
		Tap( "Start" );
		Assert.True( Printed( "play se_start" ) );
		Run( 3.5f );
		Assert.False( Shown( "Title" ) );
		Assert.True( Shown( "Window1" ) && Shown( "DialogTwitter" ) );
		Assert.False( Shown( "Item1" ) );
		Tap( "DialogTwitterYes" );
		Assert.False( Shown( "DialogTwitter" ) );

		Relaunch();
		StartHome();
		Assert.True( Common.m_IsUpdate );
		Assert.False( Shown( "DialogTwitter" ) );
	}

	[Fact]
	public void WindowShowsItsNameAndTheNameEntersTheStage()
	{
		MainHome home = StartHome();
		Common.m_eLang = CommonData.eLANG_LIST.JAPANESE;
		Tap( "Window1" );
		Assert.Same( home.m_StageSpriteList[0], home.m_StageNameSprite.sprite );
		Assert.True( Common.m_IsNewStage );
		// Stage 1 was never cleared, so it counts as new. Tapping the shown name starts the
		// tutorial, and build index 1 is loaded within the 1.5-second run.
		Tap( "StageNameSprite" );
		Assert.True( Common.m_IsTutorial );
		Assert.True( Printed( "play se_decide" ) );
		Run( 1.5f );
		Assert.True( Printed( "[scene] load build index 1" ) );
		Assert.Equal( Scene.STAGE01, Common.m_eNowScene );
	}

	[Fact]
	public void HomeRevealsTheNewlyEarnedItem()
	{
		// An earned item index i shows as Item( i + 1 ). Stage n gives index n - 1 and bonus n
		// gives n + 5. So stage 1 and bonus 1 show Item1 and Item7, and clearing stage 2 later
		// reveals Item2.
		Home( 1, 1 );
		Assert.True( Shown( "Item1" ) && Shown( "Item7" ) );
		Assert.False( Shown( "Item2" ) || Shown( "Gallery" ) );
		// Coming back from another scene skips the title. Window3 is open at once, while Item2
		// appears only after a delay, together with se_item.
		Common.ClearStage( 2 );
		Common.ChangeScene( Scene.HOME );
		Run( 0.1f );
		Assert.False( Shown( "Title" ) || Shown( "Item2" ) );
		Assert.True( Shown( "Window3" ) );
		Run( 1.5f );
		Assert.True( Shown( "Item2" ) );
		Assert.True( Printed( "play se_item" ) );
	}

	[Fact]
	public void EndingDoorPlaysTheEndingAndReturnsHome()
	{
		Home( 6 );
		Assert.True( Shown( "EndingDoorOpen" ) );
		Tap( "EndingDoor" );
		Assert.True( Common.IsEndingFlag() );
		Assert.True( Printed( "play se_ending" ) );
		Run( 3.0f );
		Assert.True( Printed( "[scene] load Ending" ) );
		Assert.False( Shown( "EndingAnim" ) );
		Run( 1.5f );
		Assert.True( Shown( "EndingAnim" ) );
		Run( 1.0f );
		Assert.True( Printed( "play bgm_ending" ) );
		Assert.Equal( 1, Count( "[scene] load Home" ) );
		// Home loads a second time after the ending, in its after-ending look: AfterBg replaces
		// NormalBg, the open door is gone and the bonus music plays.
		Run( 6.5f );
		Assert.Equal( 2, Count( "[scene] load Home" ) );
		Assert.True( Shown( "AfterBg" ) );
		Assert.False( Shown( "NormalBg" ) || Shown( "EndingDoorOpen" ) );
		Assert.True( Printed( "play bgm_home_omake" ) );
		Run( 3.5f );
		Assert.True( Shown( "DialogReview" ) );

		Relaunch();
		Assert.Equal( 1, PlayerPrefs.GetInt( "Ending" ) );
	}

	[Fact]
	public void ReviewDialogButtons()
	{
		Home( 6, 0, true );
		// Setting m_eNowScene first makes ChangeScene record ENDING as m_ePreScene, so home is
		// entered as if after the ending. The dialog is not up at 2 seconds and can be tapped at
		// 4.
		Common.m_eNowScene = Scene.ENDING;
		Common.ChangeScene( Scene.HOME );
		Run( 2.0f );
		Assert.False( Shown( "DialogReview" ) );
		Run( 2.0f );
		Tap( "Review" );
		Assert.True( Printed( "[url] market://details?id=" ) );
		Tap( "Request" );
		Assert.True( Printed( "[url] http://www.lanredor.example/app/support.html" ) );
		Assert.True( Shown( "DialogReview" ) );
		Tap( "ReviewBack" );
		Assert.False( Shown( "DialogReview" ) );
		Assert.True( Shown( "DialogOmake" ) );
	}

	[Fact]
	public void GalleryShowsBackHomeOnlyOnceEveryBonusStageIsClear()
	{
		// Five cleared bonus stages keep Gallery hidden, and six reveal it. STAGE01 as the current
		// scene keeps the title away, and the last pass leaves home ready for the tap.
		foreach( int bonus in new[] { 5, 6 } )
		{
			Home( 1, bonus );
			Common.m_eNowScene = Scene.STAGE01;
			Common.ChangeScene( Scene.HOME );
			Run( 1.5f );
			Assert.Equal( bonus == 6, Shown( "Gallery" ) );
		}
		Tap( "Gallery" );
		Run( 1.5f );
		Assert.True( Printed( "[scene] load CGGallery" ) );
	}

	[Fact]
	public void GalleryPlaysAStoryAndGoesBackHome()
	{
		Home( 6, 6, true );
		Tap( "Gallery" );
		Run( 1.5f );
		int load = Host.Lines.IndexOf( "[scene] load CGGallery" );
		// load > 0 requires the load line to be printed and not be the first line. The home music
		// must stop only after the gallery load is printed.
		Assert.True( load > 0 && Host.Lines.IndexOf( "[audio] stop bgm_home_omake" ) > load );
		Run( 1.5f );
		Assert.True( Printed( "play bgm_gallery" ) );
		Tap( "Story03" );
		Run( 1.5f );
		Assert.True( Printed( "[scene] load ClearStory03" ) );
		Run( 2.0f );
		Assert.Equal( 1, Count( "[scene] load CGGallery" ) );
		TapScreen();
		Run( 1.0f );
		Assert.Equal( 2, Count( "[scene] load CGGallery" ) );
		Run( 1.5f );
		Tap( "Back" );
		Run( 1.5f );
		Assert.Equal( 2, Count( "[scene] load Home" ) );
		Assert.NotNull( Object.FindObjectOfType<MainHome>() );
	}

	// ------------------------------------------------------------ the rules

	[Fact]
	public void AnotherWindowSwapsTheNameAndASecondTapEnters()
	{
		MainHome home = Home( 1 );
		Common.m_eLang = CommonData.eLANG_LIST.ENGLISH;
		Tap( "Window1" );
		Assert.Same( home.m_StageSpriteListEn[0], home.m_StageNameSprite.sprite );
		// While Window1's name shows, tapping Window2 keeps the old sprite until the swap is done.
		// By 1.2 seconds it is Window2's sprite, and Window2 is new because only stage 1 is
		// cleared.
		Tap( "Window2" );
		Assert.True( Common.m_IsNewStage );
		Assert.Same( home.m_StageSpriteListEn[0], home.m_StageNameSprite.sprite );
		Run( 1.2f );
		Assert.Same( home.m_StageSpriteListEn[1], home.m_StageNameSprite.sprite );
		// Window1 is already cleared, so it is not new, and its second tap enters without the
		// tutorial.
		Tap( "Window1" );
		Assert.False( Common.m_IsNewStage );
		Tap( "Window1" );
		Run( 1.5f );
		Assert.True( Printed( "[scene] load build index 1" ) );
		Assert.False( Common.m_IsTutorial );
	}

	[Fact]
	public void StageClearOpensTheNextWindowAndIgnoresOutOfRange()
	{
		StartHome();
		Assert.Equal( Window.OPEN, Common.GetWindowState( 1 ) );
		Assert.Equal( Window.CLOSE, Common.GetWindowState( 2 ) );
		Assert.Equal( Window.CLOSE, Common.GetWindowState( 0 ) );
		Assert.Equal( Window.CLOSE, Common.GetWindowState( 7 ) );

		// ClearStage( n ) on the open stage gives item n - 1 and opens window n + 1. Stages 0 and
		// 7 are out of range and leave m_GetItemNo as it was. Clearing stage 1 again sets -1,
		// meaning no new item.
		Common.ClearStage( 1 );
		Assert.Equal( 0, Common.m_GetItemNo );
		Assert.Equal( Window.CLEAR, Common.GetWindowState( 1 ) );
		Assert.Equal( Window.OPEN, Common.GetWindowState( 2 ) );
		Common.ClearStage( 2 );
		Assert.Equal( 1, Common.m_GetItemNo );
		Common.ClearStage( 0 );
		Common.ClearStage( 7 );
		Assert.Equal( 1, Common.m_GetItemNo );
		Common.ClearStage( 1 );
		Assert.Equal( -1, Common.m_GetItemNo );
		Assert.Equal( Window.CLEAR, Common.GetWindowState( 2 ) );
		Assert.Equal( Window.OPEN, Common.GetWindowState( 3 ) );

		Relaunch();
		StartHome();
		Assert.Equal( Window.CLEAR, Common.GetWindowState( 2 ) );
		Assert.Equal( Window.OPEN, Common.GetWindowState( 3 ) );
		Assert.Equal( Window.CLOSE, Common.GetWindowState( 4 ) );
		Assert.False( Common.IsAllClear() );
		for( int i = 3; i <= 6; i++ ) { Common.ClearStage( i ); }
		Assert.Equal( 5, Common.m_GetItemNo );
		Assert.True( Common.IsAllClear() );
	}

	[Fact]
	public void BonusClearGivesItsItemOnce()
	{
		StartHome();
		// Bonus n gives item n + 5, from 6 for bonus 1 to 11 for bonus 6. Out-of-range numbers and
		// repeats behave as in ClearStage.
		Common.ClearOmakeStage( 1 );
		Assert.Equal( 6, Common.m_GetItemNo );
		Assert.True( Common.IsOmakeStageClear( 1 ) );
		Common.ClearOmakeStage( 0 );
		Common.ClearOmakeStage( 7 );
		Assert.Equal( 6, Common.m_GetItemNo );
		Assert.False( Common.IsOmakeStageClear( 0 ) || Common.IsOmakeStageClear( 7 ) );
		Common.ClearOmakeStage( 1 );
		Assert.Equal( -1, Common.m_GetItemNo );
		Assert.False( Common.IsOmakeAllClear() );
		for( int i = 2; i <= 6; i++ ) { Common.ClearOmakeStage( i ); }
		Assert.Equal( 11, Common.m_GetItemNo );
		Assert.True( Common.IsOmakeAllClear() );
		Relaunch();
		StartHome();
		Assert.True( Common.IsOmakeAllClear() );
	}

	[Fact]
	public void ChangeSceneLoadsEachSceneByNameOrIndex()
	{
		StartHome();
		var scenes = new[] {
			( Scene.STAGE06, "build index 6" ), ( Scene.CLEAR01, "ClearStory01" ), ( Scene.CLEAR06, "ClearStory06" ),
			( Scene.OMAKE03, "OmakeStory03" ), ( Scene.ENDING, "Ending" ), ( Scene.ALLCLEAR, "AllClear" ),
			( Scene.GALLERY, "CGGallery" ), ( Scene.HOME, "Home" ) };
		Scene pre = Common.m_eNowScene;
		// Stages load by build index and the other scenes by name. A load is printed only after
		// Host.Frame, and m_ePreScene always holds the scene changed from.
		foreach( var ( scene, name ) in scenes )
		{
			Common.ChangeScene( scene );
			Host.Frame();
			Assert.Equal( "[scene] load " + name, Host.Lines.Last( l => l.StartsWith( "[scene] load" ) ) );
			Assert.Equal( pre, Common.m_ePreScene );
			pre = scene;
		}
	}

	[Fact]
	public void ClosedWindowAndClosedDoorOnlyPlayTheCloseSE()
	{
		// The collider gives the home object something to hit, so tapping MainHome checks that the
		// backdrop plays no sound and loads nothing.
		StartHome().gameObject.AddComponent<BoxCollider2D>();		// the home's backdrop, between the windows
		Tap( "Window2" );
		Tap( "EndingDoor" );
		Tap( "MainHome" );
		Run( 1.5f );
		Assert.Equal( 2, Count( "play se_close" ) );
		Assert.False( Shown( "StageName" ) );
		Assert.False( Common.IsEndingFlag() );
		Assert.Equal( 1, Count( "[scene] load" ) );
	}

	[Fact]
	public void LastBonusItemLeadsToTheAllClearLogoAndScene()
	{
		Home( 6, 5, true );
		Assert.False( Shown( "Gallery" ) );
		// The sixth bonus earns item 11, shown as Item12, and reveals Gallery. While the all-clear
		// logo plays, HomeTouch is gone and window taps are ignored. m_GetItemNo is -1 once
		// AllClear loads.
		Common.ClearOmakeStage( 6 );
		Common.ChangeScene( Scene.HOME );
		Run( 1.5f );
		Assert.True( Shown( "Item12" ) && Shown( "Gallery" ) );
		Assert.False( Shown( "HomeTouch" ) );
		Tap( "Window1" );
		Assert.False( Shown( "StageName" ) );
		Assert.Equal( "tex_home_room_after", Find( "HomeRoom" ).GetComponent<SpriteRenderer>().sprite.name );
		Run( 1.0f );
		Assert.True( Shown( "AllClearLogo(Clone)" ) );
		Run( 4.5f );
		Assert.True( Printed( "[scene] load AllClear" ) );
		Assert.Equal( -1, Common.m_GetItemNo );
	}

	[Fact]
	public void GalleryIgnoresTapsWhileFadingAndASkippedEndingReturnsToIt()
	{
		Home( 6, 6, true );
		Common.ChangeScene( Scene.GALLERY );
		// At 0.2 seconds the gallery is still fading in, so this tap is dropped. The tap after the
		// fade loads the ending.
		Run( 0.2f );
		Tap( "EndingCG" );
		Run( 1.5f );
		Assert.False( Printed( "[scene] load Ending" ) );
		Tap( "EndingCG" );
		Run( 1.2f );
		Assert.True( Printed( "[scene] load Ending" ) );
		Run( 2.5f );
		Assert.True( Printed( "play bgm_ending" ) );
		// A tap skips the ending started from the gallery: its music stops and the gallery, not
		// home, loads again.
		TapScreen();
		Assert.True( Printed( "stop bgm_ending" ) );
		Run( 1.5f );
		Assert.Equal( 2, Count( "[scene] load CGGallery" ) );
		Run( 1.5f );
		Tap( "Omake02" );
		Run( 1.5f );
		Assert.True( Printed( "[scene] load OmakeStory02" ) );
	}
}
