/*
 * Tests a stage end to end through the host's simulated input and clock. Each test enters a stage
 * with a lambda that adds its own touch objects before the first frames run. It then taps objects
 * by name, runs time, and checks shown state, sprite alphas, PlayerPrefs and the lines the host
 * printed for audio, scenes and logs. The helpers at the top build touchable parts and find
 * objects under the current stage's Root, hidden ones included. The tests are grouped into whole
 * jobs a player does, then the rules behind touches, the item bar, hints and the bonus stage.
 */
using System;
using UnityEngine;
using Xunit;
using T = ItemData.eTYPE_LIST;

/// <summary>A stage: its start, touches, item bar, backgrounds, cat pieces and the cat, and its clear.</summary>
public class StageTests : GameTest
{
	/// <summary>A stage object that taps hit, with its touch script.</summary>
	static C Touch<C>( GameObject parent, string name, params Type[] more ) where C : Component
	{
		// The touch script is added after Touchable has made the object hittable and added the
		// extra components.
		return HomeScene.Touchable( parent, name, more ).AddComponent<C>();
	}

	/// <summary>
	/// A plain sprite part, used for things that touches show or erase; pass false to start it
	/// hidden.
	/// </summary>
	static GameObject Part( GameObject parent, string name, bool active = true )
	{
		GameObject go = HomeScene.Child( parent, name, typeof( SpriteRenderer ) );
		go.SetActive( active );
		return go;
	}

	static AudioClip Se( string name ) { return HomeScene.Clip( name, 1.0f ); }

	/// <summary>An object of the current stage by name, shown or hidden; null once destroyed.</summary>
	static GameObject Obj( string name )
	{
		// Passing true includes inactive children, so hidden parts are found too. The first name
		// match wins, so names must be unique under Root.
		Transform t = Array.Find( StageScene.Current.Root.GetComponentsInChildren<Transform>( true ), x => x.name == name );
		return t != null ? t.gameObject : null;
	}

	/// <summary>
	/// Throws if the object is gone or has no SpriteRenderer, so check for null first where the
	/// object may have been destroyed.
	/// </summary>
	static float Alpha( string name ) { return Obj( name ).GetComponent<SpriteRenderer>().color.a; }

	static string SpriteOf( Component c ) { return c.GetComponent<SpriteRenderer>().sprite.name; }

	/// <summary>The exit: a touch shows the object that runs GotoClearStory.</summary>
	static void Exit( GameObject parent, int stageNo, bool omake )
	{
		// The GotoClear object starts hidden, and showing it through the Exit touch is what sets
		// the clear in motion.
		GameObject clear = HomeScene.Child( parent, "GotoClear", typeof( GotoClearStory ) );
		clear.SetActive( false );
		GotoClearStory gc = clear.GetComponent<GotoClearStory>();
		gc.m_StageNo = stageNo;
		gc.m_IsOmake = omake;
		gc.m_ClearSe = Se( "se_clear" );
		Touch<TouchEvent>( parent, "Exit" ).m_UseVisiblePartObj.Add( clear );
	}

	/// <summary>A drag of 192 screen pixels to the left at screen height y, then release.</summary>
	static void Drag( float y, Action held = null )
	{
		// The pointer goes from x = 540 to x = 348, which is 192 pixels. It is held for 0.1
		// seconds so the bar can follow, and held runs before release so a test can check state
		// mid drag.
		Host.PointerDown( new Vector3( 540, y, 0 ) );
		Host.Frame();
		Host.PointerMove( new Vector3( 348, y, 0 ) );
		Run( 0.1f );
		held?.Invoke();
		Host.PointerUp();
		Host.Frame();
	}

	// ------------------------------------------------------------ jobs

	[Fact]
	public void StageStartsFromHome()
	{
		// Cleared so the loop below can tell when the stage has actually been built.
		StageScene.Current = null;
		StageScene.Register( 1 );
		StartHome();
		// Home needs two taps on Window1 before the stage loads.
		Tap( "Window1" );
		Tap( "Window1" );
		// Waits at most 30 steps of 0.1 seconds, about 3 seconds, for the stage builder to run.
		for( int i = 0; i < 30 && StageScene.Current == null; i++ ) { Run( 0.1f ); }
		StageScene s = StageScene.Current;
		Assert.True( Printed( "[scene] load Stage01" ) );
		Run( 0.5f );
		// Half a second in, the fade board is part way through its fade.
		Assert.InRange( Common.GetFadeBoard().GetComponent<SpriteRenderer>().color.a, 0.1f, 0.9f );
		Assert.True( Common.m_OptionButton.gameObject.activeSelf );
		Assert.NotNull( Common.GetHintData( 1 ) );
		Assert.Equal( "num_3", SpriteOf( s.Pieces.m_MaxPieceNum ) );
		Assert.Equal( 1, PlayerPrefs.GetInt( "Tutorial" ) );
		Assert.True( Printed( "play bgm_stage01 (loop)" ) );
		Assert.True( s.Name && !s.Name.m_SelectData.activeSelf );
		Assert.True( s.Chara.m_IsNotSleep );
		// Two seconds later the stage name has destroyed itself (a destroyed object tests false)
		// and the fade board is hidden.
		Run( 2.0f );
		Assert.False( s.Name );
		Assert.False( Common.GetFadeBoard().gameObject.activeSelf );
	}

	[Fact]
	public void TouchGivesAndUsesItem()
	{
		int opened = 0;
		StageScene s = StageScene.Enter( 1, st =>
		{
			ItemData key = st.Item( T.KEY1 );
			TouchEvent drawer = Touch<TouchEvent>( st.Root, "Drawer" );
			drawer.m_GetItem = key;
			drawer.m_GetPart = Part( drawer.gameObject, "KeyInDrawer" );
			drawer.m_ThisState = TouchEvent.eTHIS_STATE_LIST.HIDDEN;
			drawer.m_UseSe = Se( "se_drawer" );
			TouchEvent door = Touch<TouchEvent>( st.Root, "Door" );
			door.m_UseItem = key;
			door.m_UsePart = Part( st.Root, "DoorOpen", false );
			door.m_UseState = TouchEvent.ePART_STATE_LIST.VISIBLE;
			door.m_UseErasePartObj.Add( Part( st.Root, "DoorShut" ) );
			door.m_UseVisiblePartObj.Add( Part( st.Root, "Light", false ) );
			door.m_UseSe = Se( "se_door" );
			door.m_Events.AddListener( () => opened++ );
		} );
		Tap( "Drawer" );
		Assert.NotNull( s.Held( T.KEY1 ) );
		Assert.True( Printed( "play se_get_item" ) && Printed( "play se_drawer" ) );
		Assert.Null( Obj( "KeyInDrawer" ) );
		// A hidden drawer takes no more hits, so the key can only be taken once.
		Assert.False( Host.Hittable( Obj( "Drawer" ) ) );
		// Getting the key opened its detail window, so Mask closes it. Half a second covers the
		// 0.3 second scale before the key is tapped to select it.
		Tap( "Mask" );
		Run( 0.5f );
		Tap( "Item_KEY1(Clone)" );
		Tap( "Door" );
		Assert.True( Obj( "DoorOpen" ).activeSelf && Obj( "Light" ).activeSelf && !Obj( "DoorShut" ).activeSelf );
		Assert.True( Printed( "play se_door" ) );
		Assert.Equal( 1, opened );
		// A key with a use count of 1 leaves the bar after one use.
		Assert.Null( s.Held( T.KEY1 ) );
	}

	[Fact]
	public void TouchKindsWaitAnimateAndCycle()
	{
		int turned = 0;
		StageScene.Enter( 1, st =>
		{
			TouchWaitEvent lever = Touch<TouchWaitEvent>( st.Root, "Lever", typeof( SpriteRenderer ) );
			lever.m_ThisState = TouchEvent.eTHIS_STATE_LIST.FADE_DELETE;
			lever.m_WaitTime = 1.0f;
			lever.m_PreUseSe = Se( "se_lever" );
			lever.m_PrevVisiblePartObj.Add( Part( st.Root, "LeverDown", false ) );
			lever.m_InvalidList.Add( HomeScene.Touchable( st.Root, "Shelf" ) );
			lever.m_UsePart = Part( st.Root, "Gate", false );
			lever.m_UseState = TouchEvent.ePART_STATE_LIST.VISIBLE;
			TouchAnimEvent box = Touch<TouchAnimEvent>( st.Root, "Box", typeof( Animator ) );
			box.m_TriggerName = "Open";
			TouchAnimEvent lid = Touch<TouchAnimEvent>( st.Root, "Lid" );
			lid.m_CheckAnimList.Add( box );
			lid.m_UseSe = Se( "se_lid" );
			TouchChangeTex dial = Touch<TouchChangeTex>( st.Root, "Dial", typeof( SpriteRenderer ) );
			for( int i = 0; i < 3; i++ ) { dial.m_NumTexList.Add( HomeScene.Sprite( "dial_" + i ) ); }
			dial.m_TouchSe = Se( "se_dial" );
			dial.m_Events.AddListener( () => turned++ );
			Touch<TouchChangeTex>( st.Root, "NoTex" );
		} );
		// The lever waits 1 second. At the tap it shows LeverDown and plays its sound while Shelf,
		// on its invalid list, is hidden. After the wait Shelf and Gate appear, and 0.2 seconds
		// later the lever has faded and been destroyed.
		Tap( "Lever" );
		Assert.True( Obj( "LeverDown" ).activeSelf && Printed( "play se_lever" ) );
		Assert.False( Obj( "Shelf" ).activeSelf || Obj( "Gate" ).activeSelf );
		Run( 1.1f );
		Assert.True( Obj( "Shelf" ).activeSelf && Obj( "Gate" ).activeSelf );
		Run( 0.2f );
		Assert.Null( Obj( "Lever" ) );

		Tap( "Box" );
		Assert.True( Obj( "Box" ).GetComponent<Animator>().GetBool( "Open" ) );
		// Lid has Box in its check list. Tapped right after Box's trigger was set, it plays no
		// sound.
		Tap( "Lid" );
		Assert.False( Printed( "play se_lid" ) );

		// Three sprites cycle: the first tap shows dial_1, the second dial_2 and the third wraps
		// to dial_0. Each tap fires the event, so the count is 3.
		Tap( "Dial" );
		Assert.Equal( "dial_1", SpriteOf( Obj( "Dial" ).transform ) );
		Tap( "Dial" );
		Tap( "Dial" );
		Assert.Equal( "dial_0", SpriteOf( Obj( "Dial" ).transform ) );
		Assert.Equal( 3, turned );
		Assert.True( Printed( "play se_dial" ) );
		// A TouchChangeTex with an empty sprite list only logs a line naming m_NumTexList.
		Tap( "NoTex" );
		Assert.True( Printed( "[log] m_NumTexList" ) );
	}

	[Fact]
	public void AnimEventTypesAndCrossFade()
	{
		int fired = 0;
		StageScene.Enter( 1, st =>
		{
			AnimEvent ev = HomeScene.Child( st.Root, "Anim", typeof( SpriteRenderer ), typeof( Animator ), typeof( AnimEvent ) ).GetComponent<AnimEvent>();
			// AnimHit starts with its collider off; AnimHidden is off as well and also starts
			// inactive.
			HomeScene.Touchable( ev.gameObject, "AnimHit" ).GetComponent<BoxCollider2D>().enabled = false;
			GameObject hidden = HomeScene.Touchable( ev.gameObject, "AnimHidden" );
			hidden.GetComponent<BoxCollider2D>().enabled = false;
			hidden.SetActive( false );
			ev.m_ErasePartObj.Add( Part( st.Root, "Before" ) );
			ev.m_Events.AddListener( () => fired++ );
			ev.m_PlaySE = Se( "se_anim" );
			GameObject photo = Part( st.Root, "Photo", false );
			ev.m_VisiblePartObj.Add( photo );
			CrossFadeEvent fade = photo.AddComponent<CrossFadeEvent>();
			fade.m_NextObj = Part( st.Root, "Photo2", false );
			fade.m_WaitTime = 0.5f;
			fade.m_FadeTime = 0.5f;
			fade.m_EndVisiblePartObj.Add( Part( st.Root, "After", false ) );
			fade.m_EndHiddenPartObj.Add( Part( st.Root, "Frame" ) );
			fade.m_InvalidList.Add( HomeScene.Touchable( st.Root, "Album" ) );
			// a cross fade with no next object only fades itself out
			Part( st.Root, "Caption" ).AddComponent<CrossFadeEvent>().m_FadeTime = 0.5f;
		} );
		AnimEvent a = Obj( "Anim" ).GetComponent<AnimEvent>();
		// type 2 switches on the colliders of children that are shown only later
		a.EventTrigger( 2 );
		Obj( "AnimHidden" ).SetActive( true );
		// The hit succeeds only because type 2 had already enabled the collider while the object
		// was still inactive.
		Assert.True( Host.Tap( Obj( "AnimHidden" ) ) );
		// All seven types run in turn. The checks below show only their combined result: renderer,
		// animator and object off, Before hidden, colliders on, the event fired once and se_anim
		// played.
		for( int type = 1; type <= 7; type++ ) { a.EventTrigger( type ); }
		Assert.False( a.GetComponent<SpriteRenderer>().enabled );
		Assert.True( Obj( "AnimHit" ).GetComponent<BoxCollider2D>().enabled );
		Assert.False( Obj( "Anim" ).activeSelf || Obj( "Before" ).activeSelf );
		Assert.Equal( 1, fired );
		Assert.True( Printed( "play se_anim" ) );
		Assert.False( a.GetComponent<Animator>().enabled );

		// type 4 showed the photo: its cross fade waits, then fades the next one in
		Run( 0.8f );
		Assert.Null( Obj( "Caption" ) );
		Assert.False( Obj( "Album" ).activeSelf );
		// At 0.8 seconds the photo has waited 0.5 and spent 0.3 of its 0.5 second fade, so both
		// photos are part way. The Caption fade, with no wait and no next object, is already done.
		Assert.InRange( Alpha( "Photo2" ), 0.1f, 0.9f );
		Assert.InRange( Alpha( "Photo" ), 0.1f, 0.9f );
		Run( 0.5f );
		// By 1.3 seconds the fade is over: Photo is destroyed, Photo2 is opaque, the end lists are
		// applied and Album is shown again.
		Assert.Null( Obj( "Photo" ) );
		Assert.Equal( 1.0f, Alpha( "Photo2" ) );
		Assert.True( Obj( "After" ).activeSelf && Obj( "Album" ).activeSelf && !Obj( "Frame" ).activeSelf );

		Obj( "Before" ).SetActive( true );
		// Type 0 hides Before again and destroys the object, which is gone after the next frame.
		a.EventTrigger( 0 );
		Host.Frame();
		Assert.Null( Obj( "Anim" ) );
		Assert.False( Obj( "Before" ).activeSelf );
	}

	[Fact]
	public void ItemBarShowsSelectsAndDetails()
	{
		StageScene s = StageScene.Enter( 1, st =>
		{
			ItemData key = st.Item( T.KEY1 );
			key.m_GetOnlyObj = HomeScene.Child( st.Prefabs, "GotKey", typeof( SpriteRenderer ) );
			Touch<TouchEvent>( st.Root, "Drawer" ).m_GetItem = key;
		} );
		Tap( "Drawer" );
		ItemData held = s.Held( T.KEY1 );
		// The first item goes into the first slot, 00.
		Assert.Equal( "prf_if_bg_icon_no_00", held.transform.parent.name );
		Assert.True( s.Window.gameObject.activeSelf && Obj( "Detail_KEY1(Clone)" ) );
		// While the detail window is open, the held copy in the bar stays hidden.
		Assert.False( held.gameObject.activeSelf );
		Run( 0.75f );
		// The GotKey clone is fading at 0.75 seconds and destroyed by 1.25.
		Assert.InRange( Alpha( "GotKey(Clone)" ), 0.1f, 0.9f );
		Run( 0.5f );
		Assert.Null( Obj( "GotKey(Clone)" ) );

		Tap( "Mask" );
		Run( 0.15f );
		// Halfway through the window's 0.3 second close, its scale is between 0.3 and 0.9; it is
		// hidden once the close ends.
		Assert.InRange( s.Window.transform.localScale.x, 0.3f, 0.9f );
		Run( 0.3f );
		Assert.False( s.Window.gameObject.activeSelf );
		Assert.True( held.gameObject.activeSelf );

		Tap( "Item_KEY1(Clone)" );
		Assert.Same( held, s.Items.GetSelect() );
		Assert.NotNull( Obj( "SelCursol(Clone)" ) );
		// Selecting lifts the slot from the bar's y of -4.4 to -4.3, a rise of 0.1.
		Assert.Equal( -4.3f, held.transform.parent.position.y, 3 );
		// Holding the item shows the PressIcon clone after 0.5 seconds. Releasing after 1.3
		// seconds removes it and opens the detail window.
		Host.Press( held.gameObject );
		Run( 0.5f );
		Assert.NotNull( GameObject.Find( "PressIcon(Clone)" ) );
		Run( 0.8f );
		Host.Release( held.gameObject );
		Host.Frame();
		Assert.Null( GameObject.Find( "PressIcon(Clone)" ) );
		Assert.True( s.Window.gameObject.activeSelf && Obj( "Detail_KEY1(Clone)" ) );

		// a pickup while the last one's "got" sprite fades replaces both its sprites
		ItemData bell = s.Item( T.BELL );
		bell.m_GetOnlyObj = HomeScene.Child( s.Prefabs, "GotBell", typeof( SpriteRenderer ) );
		s.Items.AddItem( bell );
		Host.Frame();
		// ORB arrives one frame after BELL, so BELL's got sprite and detail are both gone 1.5
		// seconds later and only ORB's detail remains.
		s.Items.AddItem( s.Item( T.ORB ) );
		Run( 1.5f );
		Assert.Null( Obj( "GotBell(Clone)" ) );
		Assert.Null( Obj( "Detail_BELL(Clone)" ) );
		Assert.NotNull( Obj( "Detail_ORB(Clone)" ) );
		Tap( "Mask" );
		Run( 0.5f );
		Assert.False( s.Window.gameObject.activeSelf );
	}

	[Fact]
	public void BackgroundsFadeSwitchAndZoom()
	{
		StageScene s = StageScene.Enter( 1, st =>
		{
			GameObject bg1 = st.Bg.m_BgList[0], bg2 = st.Bg.m_BgList[1], bg3 = Part( st.Root, "Bg3", false );
			TouchEvent go = Touch<TouchEvent>( bg1, "ToBg2" );
			go.m_ChangeBg = bg2;
			go.m_UseVisiblePartObj.Add( Part( st.Root, "Shown", false ) );
			go.m_UseErasePartObj.Add( Part( st.Root, "Erased" ) );
			TouchEvent back = Touch<TouchEvent>( bg2, "Back" );
			back.m_ChangeBg = bg1;
			back.m_eBGChangeType = TouchEvent.eBGCHANGE_TYPE_LIST.INSTANT;
			back.m_UseVisiblePartObj.Add( Part( st.Root, "Lamp", false ) );
			Touch<TouchEvent>( bg1, "Zoom" ).m_Events.AddListener( () => st.Bg.ScaleChange( bg3 ) );
		} );
		// The first switch is made 1.5 seconds after entering.
		Run( 1.5f );
		Tap( "ToBg2" );
		Assert.True( s.Bg.IsChange() );
		// The default switch is not instant, so Shown stays hidden until it ends.
		Assert.False( Obj( "Shown" ).activeSelf );
		// Zoom is tapped during the switch; Bg3 is still hidden after it ends.
		Tap( "Zoom" );
		Run( 0.1f );
		Color board = Common.GetFadeBoard().GetComponent<SpriteRenderer>().color;
		// At 0.1 seconds the fade board is black (red 0) and more than half opaque.
		Assert.True( board.r == 0.0f && board.a > 0.5f );
		Run( 0.3f );
		Assert.False( s.Bg.IsChange() );
		Assert.True( Obj( "Bg2" ).activeSelf && Obj( "Shown" ).activeSelf );
		Assert.False( Obj( "Bg1" ).activeSelf || Obj( "Erased" ).activeSelf || Obj( "Bg3" ).activeSelf );

		// INSTANT swaps the backgrounds and shows Lamp within the tap itself.
		Tap( "Back" );
		Assert.True( Obj( "Bg1" ).activeSelf && !Obj( "Bg2" ).activeSelf && Obj( "Lamp" ).activeSelf );

		Tap( "Zoom" );
		// Bg3's scale grows from 0: part way at 0.25 seconds and exactly 1 by 0.65. It ends at z =
		// -1 with Bg1 hidden.
		Run( 0.25f );
		Assert.InRange( Obj( "Bg3" ).transform.localScale.x, 0.2f, 0.8f );
		Run( 0.4f );
		Assert.Equal( 1.0f, Obj( "Bg3" ).transform.localScale.x );
		Assert.Equal( new Vector3( 0, 0, -1 ), Obj( "Bg3" ).transform.localPosition );
		Assert.False( Obj( "Bg1" ).activeSelf );

		// a scene without an item bar switches too
		s.Items.gameObject.SetActive( false );
		// Bg2 is still shown here, so this switch ends with Bg3 hidden and Bg2 shown.
		Touch<TouchEvent>( s.Root, "NoBar" ).m_ChangeBg = Obj( "Bg2" );
		Host.Frame();
		Tap( "NoBar" );
		Run( 0.3f );
		Assert.True( Obj( "Bg2" ).activeSelf && !Obj( "Bg3" ).activeSelf );
	}

	[Fact]
	public void CatPiecesAndTheCat()
	{
		StageScene s = StageScene.Enter( 2, st =>
		{
			for( int i = 0; i < 3; i++ )
			{
				TouchEvent piece = Touch<TouchEvent>( st.Root, "FoundPiece" + i );
				// Enum arithmetic gives CAT_PIECE1 and the two values after it.
				piece.m_GetItem = st.Item( T.CAT_PIECE1 + i );
				piece.m_ThisState = TouchEvent.eTHIS_STATE_LIST.DELETE;
			}
			// A touch script on the default cat forwards taps to EventTouch.
			st.Chara.m_Default.AddComponent<TouchEvent>().m_Events.AddListener( st.Chara.EventTouch );
		} );
		Tap( "FoundPiece0" );
		// After 1.1 seconds the count reads 1 and the first piece's clone is shown.
		Run( 1.1f );
		Assert.Equal( 1, s.Pieces.m_NowNum );
		Assert.Equal( "num_1", SpriteOf( s.Pieces.m_NowPieceNum ) );
		Assert.NotNull( Obj( "Piece0(Clone)" ) );

		Animator cat = s.Chara.m_Default.GetComponent<Animator>();
		// With 0.1 + 1.1 + 9.5 = 10.7 seconds since entering, past the 10 second m_SleepTime, the
		// cat is asleep with Sleep at 1.
		Run( 9.5f );
		Assert.Equal( 1, cat.GetInteger( "Sleep" ) );
		int taps = 0;
		// Taps until Sleep returns to 0, at most ten times. Waking takes 2, 4 or 6 taps, so the
		// count is not fixed.
		while( cat.GetInteger( "Sleep" ) != 0 && taps < 10 ) { Tap( "CatDefault" ); taps++; }
		Assert.Contains( taps, new[] { 2, 4, 6 } );
		Assert.True( cat.GetBool( "SleepEndTrigger" ) );

		Tap( "FoundPiece1" );
		Tap( "FoundPiece2" );
		Run( 1.1f );
		Assert.Equal( 3, s.Pieces.m_NowNum );
		// The third piece puts the all-pieces effect at the piece manager's position and swaps the
		// default cat for the happy one.
		Assert.Equal( s.Pieces.transform.position, Obj( "AllPieceEffect(Clone)" ).transform.position );
		Assert.True( s.Chara.m_Happy.activeSelf && !s.Chara.m_Default.activeSelf );
		// its background is left and shown again
		s.Chara.gameObject.SetActive( false );
		s.Chara.gameObject.SetActive( true );
		Assert.True( Printed( "play se_happy" ) );

		new CharaBehaviour().OnStateMachineEnter( cat, 0 );
		// Entering the state machine sets Random to a value from 0 to 99.
		Assert.InRange( cat.GetInteger( "Random" ), 0, 99 );
	}

	[Fact]
	public void StageClearLeadsToStoryAndHome()
	{
		// The story scene gets its own small builder: camera, common objects, sound and the
		// ClearStory object.
		Host.RegisterScene( "ClearStory01", -1, () =>
		{
			HomeScene.BuildCamera();
			HomeScene.BuildCommon();
			HomeScene.BuildSound();
			new GameObject( "ClearStory", typeof( ClearStory ) );
		} );
		StageScene.Enter( 1, st => Exit( st.Root, 1, false ) );
		// After 2.5 seconds the stage name has gone before the exit is tapped.
		Run( 2.5f );
		Tap( "Exit" );
		// Tapping the exit hides the option button at once.
		Assert.False( Common.m_OptionButton.gameObject.activeSelf );
		// The BGM has stopped by 0.6 seconds, and se_clear plays between 0.6 and 0.9.
		Run( 0.6f );
		Assert.True( Printed( "[audio] stop bgm_stage01" ) );
		Assert.False( Printed( "play se_clear" ) );
		Run( 0.3f );
		Assert.True( Printed( "play se_clear" ) );
		Run( 1.5f );
		// Having cleared stage 1, Stage01 is saved as 2 and Stage02 as 1. Home loads only after a
		// further 5.5 seconds in the story.
		Assert.True( Printed( "[scene] load ClearStory01" ) );
		Assert.Equal( 0, Common.m_GetItemNo );
		Assert.Equal( 2, PlayerPrefs.GetInt( "Stage01" ) );
		Assert.Equal( 1, PlayerPrefs.GetInt( "Stage02" ) );
		Assert.False( Printed( "[scene] load Home" ) );
		Run( 5.5f );
		Assert.True( Printed( "[scene] load Home" ) );
	}

	// ------------------------------------------------------------ rules

	[Fact]
	public void TouchFailsWithoutItemOrPieces()
	{
		int failed = 0;
		StageScene s = StageScene.Enter( 2, st =>
		{
			TouchEvent door = Touch<TouchEvent>( st.Root, "Door" );
			door.m_UseItem = st.Item( T.KEY1 );
			door.m_NormalSe = Se( "se_locked" );
			door.m_UsePart = Part( st.Root, "DoorOpen", false );
			door.m_UseState = TouchEvent.ePART_STATE_LIST.VISIBLE;
			door.m_FailEvents.AddListener( () => failed++ );
			TouchEvent catDoor = Touch<TouchEvent>( st.Root, "CatDoor" );
			catDoor.m_CatNum = 1;
			catDoor.m_UseItem = st.Item( T.SWEET );
			catDoor.m_UsePart = Part( st.Root, "CatDoorOpen", false );
			catDoor.m_UseState = TouchEvent.ePART_STATE_LIST.VISIBLE;
			catDoor.m_FailEvents.AddListener( () => failed++ );
		} );
		// The first tap fails with no item selected and plays m_NormalSe. Selecting SWEET and
		// tapping fails again, since the door wants KEY1, and SWEET is kept.
		Tap( "Door" );
		s.Items.AddItem( s.Item( T.SWEET ), true );
		Tap( "Item_SWEET(Clone)" );
		Tap( "Door" );
		Assert.Equal( 2, failed );
		Assert.True( Printed( "play se_locked" ) );
		Assert.False( Obj( "DoorOpen" ).activeSelf );
		Assert.NotNull( s.Held( T.SWEET ) );

		// the right item without the pieces fails and keeps the item
		Tap( "CatDoor" );
		Assert.Equal( 3, failed );
		Assert.NotNull( s.Held( T.SWEET ) );
		// One piece meets the door's m_CatNum of 1. The 1.1 seconds let the count update before
		// the retry succeeds, spends SWEET and adds no failure.
		s.Items.AddItem( s.Item( T.CAT_PIECE1 ) );
		Run( 1.1f );
		Tap( "CatDoor" );
		Assert.Equal( 3, failed );
		Assert.True( Obj( "CatDoorOpen" ).activeSelf );
		Assert.Null( s.Held( T.SWEET ) );
	}

	[Fact]
	public void TouchEndsHiddenDeletedOrFaded()
	{
		StageScene.Enter( 1, st =>
		{
			Touch<TouchEvent>( st.Root, "Hide" ).m_ThisState = TouchEvent.eTHIS_STATE_LIST.HIDDEN;
			TouchEvent gone = Touch<TouchEvent>( st.Root, "Gone" );
			gone.m_ThisState = TouchEvent.eTHIS_STATE_LIST.DELETE;
			gone.m_UseSe = Se( "se_gone" );
			Touch<TouchEvent>( st.Root, "Fade", typeof( SpriteRenderer ) ).m_ThisState = TouchEvent.eTHIS_STATE_LIST.FADE_DELETE;
			Touch<TouchEvent>( st.Root, "NoSprite" ).m_ThisState = TouchEvent.eTHIS_STATE_LIST.FADE_DELETE;
		} );
		Tap( "Hide" );
		// A hidden object takes no more taps.
		Assert.False( Host.Tap( Obj( "Hide" ) ) );
		Tap( "Gone" );
		Assert.Null( Obj( "Gone" ) );
		Assert.True( Printed( "play se_gone" ) );
		// With no SpriteRenderer to fade, FADE_DELETE destroys the object at once.
		Tap( "NoSprite" );
		Assert.Null( Obj( "NoSprite" ) );
		Tap( "Fade" );
		// Fade is part way at 0.05 seconds and destroyed by 0.15.
		Run( 0.05f );
		Assert.InRange( Alpha( "Fade" ), 0.1f, 0.9f );
		Run( 0.1f );
		Assert.Null( Obj( "Fade" ) );
	}

	[Fact]
	public void ItemBarSlotsSpendingAndPages()
	{
		StageScene s = StageScene.Enter( 1, st => Touch<TouchEvent>( st.Root, "Lock" ) );
		ItemManager bar = s.Items;
		TouchEvent lockTouch = Obj( "Lock" ).GetComponent<TouchEvent>();
		// Casting ints gives distinct item types 1 to 12 without naming them.
		Func<int, T> type = i => (T)i;
		bar.AddItem( s.Item( type( 1 ) ), true );
		bar.AddItem( s.Item( type( 2 ), 2 ), true );
		// Use counts of 1, 2 and -1 for types 1, 2 and 3.
		bar.AddItem( s.Item( type( 3 ), -1 ), true );
		Host.Frame();

		// spending: a count of two lasts two uses, a negative one never runs out
		lockTouch.m_UseItem = s.Item( type( 2 ) );
		// The item is selected before each use, since the lock only takes the selected one.
		Host.Tap( s.Held( type( 2 ) ).gameObject );
		Tap( "Lock" );
		Assert.Equal( 1, s.Held( type( 2 ) ).m_UseCount );
		Tap( "Lock" );
		Assert.Null( s.Held( type( 2 ) ) );
		// Type 2 leaves slot 01, and type 3 moves down from 02 to 01.
		Assert.Equal( "prf_if_bg_icon_no_01", s.Held( type( 3 ) ).transform.parent.name );
		lockTouch.m_UseItem = s.Item( type( 3 ) );
		Host.Tap( s.Held( type( 3 ) ).gameObject );
		Tap( "Lock" );
		Tap( "Lock" );
		Assert.NotNull( s.Held( type( 3 ) ) );

		// the first free slot
		bar.AddItem( s.Item( type( 4 ) ), true );
		Host.Frame();
		// The bar now holds types 1 and 3, so type 4 goes into slot 02.
		Assert.Equal( "prf_if_bg_icon_no_02", s.Held( type( 4 ) ).transform.parent.name );

		// a sixth item turns the page, and a picked-up one keeps its window open; the arrows go back and forth
		GameObject icons = bar.m_ScrollIconObject;
		// Types 5 and 6 are added with true and type 7 with false; only type 7's detail window is
		// open afterwards.
		for( int i = 5; i <= 7; i++ ) { bar.AddItem( s.Item( type( i ) ), i < 7 ); }
		Run( 0.5f );
		Assert.True( s.Window.gameObject.activeSelf && Obj( "Detail_" + type( 7 ) + "(Clone)" ) );
		// The icons sit at x = 1.75 on the first page and 0.95 after turning, one 0.8 slot apart.
		// ArrowBack then returns them to 1.75.
		Assert.Equal( 0.95f, icons.transform.localPosition.x, 3 );
		Assert.True( bar.m_ArrowBack.activeSelf && !bar.m_ArrowNext.activeSelf );
		Tap( "ArrowBack" );
		Run( 0.5f );
		Assert.Equal( 1.75f, icons.transform.localPosition.x, 3 );
		Assert.True( !bar.m_ArrowBack.activeSelf && bar.m_ArrowNext.activeSelf );

		// a drag outside the bar does nothing; on the bar it scrolls and drops the selection
		Host.Tap( s.Held( type( 1 ) ).gameObject );
		// At y = 960 the drag misses the bar, so the position and the selection stay.
		Drag( 960 );
		Assert.Equal( 1.75f, icons.transform.localPosition.x, 3 );
		Assert.NotNull( bar.GetSelect() );
		// At y = 100 the drag scrolls one slot back to 0.95 and clears the selection.
		Drag( 100 );
		Assert.Equal( 0.95f, icons.transform.localPosition.x, 3 );
		Assert.True( bar.m_ArrowBack.activeSelf && !bar.m_ArrowNext.activeSelf );
		Assert.Null( bar.GetSelect() );

		// a full bar drops the eleventh item
		for( int i = 8; i <= 12; i++ ) { bar.AddItem( s.Item( type( i ) ), true ); }
		Host.Frame();
		Assert.NotNull( s.Held( type( 11 ) ) );
		Assert.Null( s.Held( type( 12 ) ) );
		Assert.Equal( 10, bar.GetComponentsInChildren<ItemData>().Length );
	}

	[Fact]
	public void ItemBarFramesFollowTheIconsAtTheirOffset()
	{
		StageScene s = StageScene.Enter( 1, st =>
		{
			// The frame strip starts 0.25 after the icons with the same width. The offset must
			// hold after paging, during a drag and after it.
			st.Items.m_ScrollStart = st.Items.m_ScrollIconStart + 0.25f;
			st.Items.m_ScrollWidth = st.Items.m_ScrollIconWidth;
		} );
		Func<float> offset = () => s.Items.m_ScrollObject.transform.position.x - s.Items.m_ScrollIconObject.transform.position.x;
		for( int i = 1; i <= 7; i++ ) { s.Items.AddItem( s.Item( (T)i ), true ); }
		Run( 0.5f );
		Tap( "ArrowBack" );
		Run( 0.5f );
		Assert.Equal( 0.25f, offset(), 3 );
		Drag( 100, () => Assert.Equal( 0.25f, offset(), 3 ) );
		Assert.Equal( 0.95f, s.Items.m_ScrollIconObject.transform.localPosition.x, 3 );
		Assert.Equal( 0.25f, offset(), 3 );
	}

	[Fact]
	public void HintCheckpointsAndMultiPartIds()
	{
		HintManager h = StageScene.Enter( 3 ).Hints;
		Assert.Equal( 3, h.m_StageNo );
		// Checks 1, 2 and 4 give checkpoint 3. Finishing 3 later jumps straight to 5.
		h.Check( 1 );
		h.Check( 2 );
		h.Check( 4 );
		Assert.Equal( 3, h.GetNowCheckPoint() );
		h.SetState( HintManager.eHINTSTATE_LIST.HINT1_OPEN );
		// Neither 3_2_0 alone nor the bare 3_2 moves the checkpoint or clears the open hint. Only
		// 3_2_1, after 3_2_0, does both.
		h.Check( "3_2_0" );
		h.Check( "3_2" );
		Assert.Equal( 3, h.GetNowCheckPoint() );
		Assert.Equal( HintManager.eHINTSTATE_LIST.HINT1_OPEN, h.GetState() );
		h.Check( "3_2_1" );
		Assert.Equal( 5, h.GetNowCheckPoint() );
		Assert.Equal( HintManager.eHINTSTATE_LIST.NONE, h.GetState() );
	}

	[Fact]
	public void AfterTheEndingTheBonusStageIsOffered()
	{
		SaveProgress( 6, 0, true );
		StageScene s = StageScene.Enter( 1, st =>
		{
			// The name's item list gives SNOWMAN when the bonus stage is chosen; the exit is
			// placed inside the bonus group.
			st.Name.m_ItemList.Add( st.Item( T.SNOWMAN ) );
			Exit( st.Name.m_BonusStage, 1, true );
		} );
		Run( 3.0f );
		// With this saved progress, the name still stands after 3 seconds with its select buttons
		// shown.
		Assert.True( s.Name && s.Name.m_SelectData.activeSelf );
		Assert.Equal( "tex_stage_name_select", s.Name.m_StageNameRender.sprite.name );
		Tap( "BonusStage" );
		Assert.True( Obj( "BonusStageObjs" ).activeSelf && !Obj( "NormalStageObjs" ).activeSelf );
		Assert.NotNull( s.Held( T.SNOWMAN ) );
		// The bonus stage starts with all three pieces and stops the second BGM.
		Assert.Equal( 3, s.Pieces.m_NowNum );
		Assert.True( Printed( "[audio] stop bgm_stage01_2" ) );
		Tap( "Exit" );
		Run( 2.5f );
		Assert.True( Printed( "[scene] load OmakeStory01" ) );
		// The bonus exit loads OmakeStory01 and saves Omake01 as 1, with m_GetItemNo at 6.
		Assert.Equal( 6, Common.m_GetItemNo );
		Assert.Equal( 1, PlayerPrefs.GetInt( "Omake01" ) );

		Relaunch();
		s = StageScene.Enter( 2 );
		// Choosing NormalStage on stage 2 removes the name within 1.1 seconds, shows only the
		// normal group and starts with no pieces.
		Tap( "NormalStage" );
		Run( 1.1f );
		Assert.False( s.Name );
		Assert.True( Obj( "NormalStageObjs" ).activeSelf && !Obj( "BonusStageObjs" ).activeSelf );
		Assert.Equal( 0, s.Pieces.m_NowNum );
	}
}
