/*
 * Builds each puzzle component on a touchable "Board" in the first background of stage 1, sets its
 * fields the way the scene holds them, then drives it with taps, frames and timed runs. Puzzle and
 * Wire give the GimmickBase and CheckNumber puzzles the shared objects "Back", "Before" and
 * "After", plus a listener that counts their success event in m_Solved. AssertSolved checks the
 * success sequence in two phases, and AssertNotSolved checks that nothing fired. Away switches to
 * the other background and back to trigger whatever a puzzle does on leaving. Hold and Select put
 * items in the player's hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>
/// Each puzzle stands on the first background of stage 1 as its scene holds it, is solved by
/// taps and then runs its success steps; then the rules that a wrong play meets.
/// </summary>
public class PuzzleTests : GameTest
{
	/// <summary>
	/// The running test's stage and the puzzle's host object. xUnit makes a new instance for each
	/// test, so these and m_Solved start fresh.
	/// </summary>
	StageScene s;
	GameObject m_Board;
	/// <summary>
	/// Counts firings of the success event; the assertions want exactly one.
	/// </summary>
	int m_Solved;

	/// <summary>
	/// Enters stage 1 with the puzzle T on a touchable "Board"; a puzzle with success steps hides
	/// "Back" while it waits, then hides "Before", shows "After" and counts its event.
	/// </summary>
	T Puzzle<T>( Action<T> build ) where T : MonoBehaviour
	{
		T p = null;
		// Enter calls the lambda while building stage 1, so p is set by the time Enter returns.
		StageScene.Enter( 1, st =>
		{
			s = st;
			// The board sits on the first background, which Away hides and shows again.
			m_Board = HomeScene.Touchable( st.Bg.m_BgList[0], "Board", typeof( T ) );
			p = m_Board.GetComponent<T>();
			// Only these two kinds get the shared success objects and sounds.
			if( p is GimmickBase || p is CheckNumber ) { Wire( p ); }
			build( p );
		} );
		return p;
	}

	/// <summary>
	/// dynamic lets the same field assignments work on both types, resolved at run time.
	/// </summary>
	void Wire( dynamic p )
	{
		p.m_SucSe = Se( "se_suc" );
		p.m_ChangeSe = Se( "se_change" );
		// Back is hidden while the success steps run; Before is erased and After shown at their
		// end.
		p.m_SucInvalidList.Add( HomeScene.Child( s.Root, "Back" ) );
		p.m_ErasePartObj.Add( HomeScene.Child( s.Root, "Before" ) );
		GameObject after = HomeScene.Child( s.Root, "After" );
		// After starts inactive so the assertions can see it appear.
		after.SetActive( false );
		p.m_VisiblePartObj.Add( after );
		// The cast is required because a lambda cannot be passed to a dynamically bound call.
		p.m_Events.AddListener( (UnityAction)( () => m_Solved++ ) );
	}

	void AssertSolved()
	{
		// Phase one, a frame after the solving tap: success sound, one event, Back and After not
		// found. Phase two, after 1.1 s: change sound, After shown, Before gone, and still only
		// one event.
		Host.Frame();
		Assert.True( Printed( "play se_suc" ) && m_Solved == 1 && GameObject.Find( "Back" ) == null && GameObject.Find( "After" ) == null );
		Run( 1.1f );
		Assert.True( Printed( "play se_change" ) && m_Solved == 1 && Find( "After" ) && GameObject.Find( "Before" ) == null );
	}

	void AssertNotSolved()
	{
		// After 0.1 s there must be neither the success sound nor an event.
		Run( 0.1f );
		Assert.False( Printed( "play se_suc" ) || m_Solved > 0 );
	}

	/// <summary>
	/// Every clip lasts 0.1 s, so sounds end quickly.
	/// </summary>
	static AudioClip Se( string name ) { return HomeScene.Clip( name, 0.1f ); }

	static List<Sprite> Sprites( string name, int n ) { return Enumerable.Range( 0, n ).Select( i => HomeScene.Sprite( name + i ) ).ToList(); }

	GameObject Part( string name, params Type[] types ) { return HomeScene.Touchable( m_Board, name, types ); }

	List<GameObject> Parts( string name, int n, params Type[] types ) { return Enumerable.Range( 0, n ).Select( i => Part( name + i, types ) ).ToList(); }

	List<SpriteRenderer> Renderers( string name, int n ) { return Parts( name, n, typeof( SpriteRenderer ) ).Select( o => o.GetComponent<SpriteRenderer>() ).ToList(); }

	/// <summary>The names of the sprites that the objects name0..name(n-1) show.</summary>
	static string Shown( string name, int n )
	{
		// A cell with no sprite gives an empty item, so an empty cell shows as nothing between two
		// commas.
		return string.Join( ",", Enumerable.Range( 0, n ).Select( i => Find( name + i ).GetComponent<SpriteRenderer>().sprite ).Select( sp => sp != null ? sp.name : "" ) );
	}

	static void Taps( params string[] names ) { foreach( string name in names ) { Tap( name ); } }

	/// <summary>The player goes to the other background and comes back.</summary>
	void Away()
	{
		// Each change gets a frame so the puzzle sees the board hidden and then shown again.
		s.Bg.InstantChange( s.Bg.m_BgList[1] );
		Host.Frame();
		s.Bg.InstantChange( s.Bg.m_BgList[0] );
		Host.Frame();
	}

	/// <summary>An item arrives in the bar; the player closes its window and taps it to select it.</summary>
	void Hold( ItemData.eTYPE_LIST type, int useCount = 1 )
	{
		// Adding the item opens its window, which has to be closed before the bar can be tapped.
		s.Items.AddItem( s.Item( type, useCount ) );
		Host.Frame();
		CloseWindow();
		Select( type );
	}

	static void CloseWindow()
	{
		// Tapping the mask closes the item window, and 0.5 s lets its close finish.
		Tap( "Mask" );
		Run( 0.5f );
	}

	void Select( ItemData.eTYPE_LIST type )
	{
		// The tap must hit the held item; a frame later it is the current selection.
		Assert.True( Host.Tap( s.Held( type ).gameObject ) );
		Host.Frame();
		Assert.Equal( type, s.Items.GetSelect().m_Type );
	}

	TouchChangeTex Dial( string name, int sprites )
	{
		TouchChangeTex t = Part( name, typeof( SpriteRenderer ), typeof( TouchChangeTex ) ).GetComponent<TouchChangeTex>();
		// The sprites are num0 to num(n-1), so the shown name gives the dial's digit.
		t.m_NumTexList = Sprites( "num", sprites );
		t.m_TouchSe = Se( "se_dial" );
		return t;
	}

	GameObject ResetButton()
	{
		GameObject b = Part( "Reset", typeof( SpriteRenderer ) );
		b.GetComponent<SpriteRenderer>().sprite = HomeScene.Sprite( "btn_reset" );
		return b;
	}

	// ------------------------------------------------------------ dial code

	CheckNumber DialCode()
	{
		return Puzzle<CheckNumber>( c =>
		{
			c.m_CheckScript.Add( Dial( "Dial0", 10 ) );
			c.m_CheckScript.Add( Dial( "Dial1", 10 ) );
			// m_InitNo 10 starts the dials at 1 and 0, and the answer is 21. After solving,
			// m_ChangeBg is the view to switch to, and m_bChangeReset restores the start on
			// leaving.
			c.m_InitNo = 10;
			c.m_AnsNo = 21;
			c.m_bChangeReset = true;
			c.m_ChangeBg = s.Bg.m_BgList[1];
		} );
	}

	[Fact]
	public void DialCodeOpensTheNextView()
	{
		CheckNumber p = DialCode();
		Assert.Equal( "num1,num0", Shown( "Dial", 2 ) );
		// Dial0 and then Dial1 reach 2 and 1, which solves at 21; the third tap, on Dial0, is
		// ignored, so it stays at num2.
		Taps( "Dial0", "Dial1", "Dial0" );
		Assert.True( Shown( "Dial", 2 ) == "num2,num1" && Printed( "play se_dial" ) );
		AssertSolved();
		Run( 3.0f );
		// The second background shows, the first is hidden and the puzzle object has been
		// destroyed.
		Assert.True( s.Bg.m_BgList[1].activeSelf && !s.Bg.m_BgList[0].activeSelf && p == null );
	}

	[Fact]
	public void DialCodeWrongDigitsResetOnLeaving()
	{
		DialCode();
		// Two taps on Dial1 give 1 and 2, that is 12 rather than 21; leaving and coming back
		// restores 10.
		Taps( "Dial1", "Dial1" );
		AssertNotSolved();
		Away();
		Assert.Equal( "num1,num0", Shown( "Dial", 2 ) );
	}

	// ------------------------------------------------------------ colour buttons

	GimmickColorButton ColorButtons()
	{
		return Puzzle<GimmickColorButton>( g =>
		{
			for( int i = 0; i < 4; i++ )
			{
				// Copying i gives each listener its own index; capturing the loop variable would
				// hand every listener 4.
				int no = i;
				g.m_ChangeTexList.Add( Dial( "Color" + i, 2 ) );
				g.m_ChangeTexList[i].m_Events.AddListener( () => g.Judge( no ) );
			}
			// The answer 1110 reads the four two-sprite buttons as digits, each 0 or 1.
			g.m_AnsNo = 1110;
			g.m_ResetBtn = ResetButton();
		} );
	}

	[Fact]
	public void ColorButtonsInOrderSolve()
	{
		ColorButtons();
		Assert.NotNull( Find( "Reset" ).GetComponent<SpriteRenderer>().sprite );
		// Each button goes to 1, making 1111, and a second tap on Color3 turns it back to 0,
		// giving 1110.
		Taps( "Color0", "Color1", "Color2", "Color3", "Color3" );
		AssertSolved();
		// After success neither a button nor Reset changes anything.
		Taps( "Color0", "Reset" );
		Assert.Equal( "num1,num1,num1,num0", Shown( "Color", 4 ) );
	}

	[Fact]
	public void ColorButtonsOutOfOrderBlockUntilReset()
	{
		ColorButtons();
		// Starting with Color1 breaks the order: the buttons still reach 1110, but nothing solves
		// until Reset clears them all to 0.
		Taps( "Color1", "Color0", "Color2", "Color3", "Color3" );
		Assert.Equal( "num1,num1,num1,num0", Shown( "Color", 4 ) );
		AssertNotSolved();
		Tap( "Reset" );
		Assert.Equal( "num0,num0,num0,num0", Shown( "Color", 4 ) );
	}

	// ------------------------------------------------------------ score notes

	[Fact]
	public void ScoreNotesSolve()
	{
		Puzzle<GimmickScore>( g =>
		{
			g.m_TouchSe = Se( "se_note" );
			g.m_ButtonList = Parts( "Arrow", 6 );
			g.m_NoteLeftList = Parts( "NoteL", 3 );
			g.m_NoteCenterList = Parts( "NoteC", 3 );
			g.m_NoteRightList = Parts( "NoteR", 3 );
			// Only the first note of each column is visible, so every column starts at note 0.
			foreach( GameObject note in g.m_NoteLeftList.Skip( 1 ).Concat( g.m_NoteCenterList.Skip( 1 ) ).Concat( g.m_NoteRightList.Skip( 1 ) ) ) { note.SetActive( false ); }
			g.m_Ans = 210;
		} );
		// Arrow1 turns the left column from note 0 to note 2.
		Tap( "Arrow1" );
		Assert.True( Find( "NoteL2" ) && GameObject.Find( "NoteL0" ) == null && Printed( "play se_note" ) );
		Tap( "Arrow2" );
		AssertSolved();
		// After success the right column stays at note 0.
		Tap( "Arrow4" );
		Assert.True( Find( "NoteR0" ) && GameObject.Find( "NoteR1" ) == null );
	}

	// ------------------------------------------------------------ drawers

	void Drawers()
	{
		Puzzle<GimmickShelf>( g =>
		{
			g.m_ColList = Parts( "Drawer", 6 );
			g.m_OpenList = Parts( "Open", 6 );
			// Every drawer starts shut, with its open object hidden.
			g.m_OpenList.ForEach( o => o.SetActive( false ) );
			g.m_OpenSe = Se( "se_open" );
			g.m_CloseSe = Se( "se_close" );
			g.m_NoOpenSe = Se( "se_locked" );
		} );
	}

	[Fact]
	public void DrawersInOrderOpenTheLast()
	{
		Drawers();
		// Tapping an open drawer shuts it again, with the close sound.
		Taps( "Drawer0", "Drawer1", "Drawer1" );
		Assert.True( Printed( "play se_open" ) && Printed( "play se_close" ) && GameObject.Find( "Open1" ) == null );
		// Opened in order, only the last drawer is left showing open.
		Taps( "Drawer2", "Drawer3", "Drawer4", "Drawer5" );
		Assert.True( Find( "Open5" ) && GameObject.Find( "Open4" ) == null );
		AssertSolved();
	}

	[Fact]
	public void DrawersOutOfOrderStartAgainAndTheLastStaysShut()
	{
		Drawers();
		// Opening Drawer3 before Drawer2 starts the order again, so the taps that follow never
		// reach the last drawer, which answers with the locked sound.
		Taps( "Drawer0", "Drawer1", "Drawer3", "Drawer2", "Drawer3", "Drawer4", "Drawer5" );
		Assert.True( Printed( "play se_locked" ) && GameObject.Find( "Open5" ) == null );
		AssertNotSolved();
	}

	// ------------------------------------------------------------ slide bars

	[Fact]
	public void SlideBarsSolveAndWrapAround()
	{
		Puzzle<GimmickSlideBox>( g =>
		{
			g.m_ButtonList = Parts( "Bar", 2 );
			g.m_MiniButtonList = Parts( "MiniBar", 2 );
			g.m_MoveSe = Se( "se_slide" );
			g.m_AnsPosList = new List<int> { 2, 1 };
		} );
		// Three taps move Bar1 down to -1.395 and its mini bar to -2.0; two more wrap it back
		// round to -0.095.
		Taps( "Bar1", "Bar1", "Bar1" );
		Assert.Equal( -1.395f, Find( "Bar1" ).transform.localPosition.y, 3 );
		Assert.Equal( -2.0f, Find( "MiniBar1" ).transform.localPosition.y, 3 );
		Taps( "Bar1", "Bar1" );
		Assert.Equal( -0.095f, Find( "Bar1" ).transform.localPosition.y, 3 );
		Taps( "Bar0", "Bar0" );
		Assert.True( Printed( "play se_slide" ) );
		AssertSolved();
		// A further tap after success leaves Bar0 expected at -0.745.
		Tap( "Bar0" );
		Assert.Equal( -0.745f, Find( "Bar0" ).transform.localPosition.y, 3 );
	}

	// ------------------------------------------------------------ lamp grid

	[Fact]
	public void LampRowAndColumnSolve()
	{
		Puzzle<GimmickOnOffBox>( g =>
		{
			g.m_ButtonList = Parts( "Switch", 4 );
			g.m_RenderList = Renderers( "Lamp", 9 );
			g.m_SpriteList = new List<Sprite> { HomeScene.Sprite( "off" ), HomeScene.Sprite( "on" ) };
			g.m_RenderList.ForEach( r => r.sprite = g.m_SpriteList[0] );
			// Row 1 is lamps 0 to 2, and column 1 is lamps 0, 3 and 6.
			g.m_Row1List = g.m_RenderList.GetRange( 0, 3 );
			g.m_Col1List = g.m_RenderList.Where( ( r, i ) => i % 3 == 0 ).ToList();
			// In the answer, 1 means lit: lamps 1, 2, 3 and 6.
			g.m_AnswerList = "011100100".Select( c => c == '1' ).ToList();
			g.m_TouchSe = Se( "se_switch" );
		} );
		// Switch0 flips row 1, so lamps 0 to 2 light.
		Tap( "Switch0" );
		Assert.Equal( "on,on,on,off,off,off,off,off,off", Shown( "Lamp", 9 ) );
		// Switch3 flips column 1: lamp 0 goes off and lamps 3 and 6 go on, which matches the
		// answer.
		Tap( "Switch3" );
		Assert.Equal( "off,on,on,on,off,off,on,off,off", Shown( "Lamp", 9 ) );
		AssertSolved();
		// After success the switches change nothing.
		Tap( "Switch0" );
		Assert.Equal( "off,on,on,on,off,off,on,off,off", Shown( "Lamp", 9 ) );
	}

	// ------------------------------------------------------------ sliding puzzle

	void SlidingPuzzle()
	{
		Puzzle<GimmickPazzule>( g =>
		{
			g.m_PazzuleList = Parts( "Cell", 9, typeof( SpriteRenderer ) );
			g.m_InitList = Renderers( "Init", 9 );
			g.m_MiniInitList = Renderers( "Mini", 9 );
			g.m_SpriteList = Sprites( "tile", 8 );
			// Cells 0 to 7 get tiles 0, 1, 2, 3, 7, 4, 6 and 5, and cell 8 starts empty.
			g.m_InitSpriteList = new[] { 0, 1, 2, 3, 7, 4, 6, 5 }.Select( i => g.m_SpriteList[i] ).ToList();
			g.m_MoveTime = 0.1f;
			g.m_MoveSe = Se( "se_tile" );
			g.m_ResetButton = ResetButton();
		} );
	}

	/// <summary>
	/// The trailing comma is the empty ninth cell.
	/// </summary>
	const string Scrambled = "tile0,tile1,tile2,tile3,tile7,tile4,tile6,tile5,";

	[Fact]
	public void SlidingPuzzleSolves()
	{
		SlidingPuzzle();
		Assert.Equal( Scrambled, Shown( "Cell", 9 ) );
		// Traced on a 3×3 grid: Cell7 slides tile5 into cell 8, Cell4 slides tile7 down into cell
		// 7, Cell5 slides tile4 into cell 4, and Cell8 slides tile5 into cell 5. That leaves tiles
		// 0 to 7 in order with cell 8 empty.
		foreach( string cell in new[] { "Cell7", "Cell4", "Cell5", "Cell8" } )
		{
			Tap( cell );
			Run( 0.2f );
		}
		string solved = "tile0,tile1,tile2,tile3,tile4,tile5,tile6,tile7,";
		// The Init and Mini renderers mirror the board.
		Assert.True( Shown( "Cell", 9 ) == solved && Shown( "Init", 9 ) == solved && Shown( "Mini", 9 ) == solved );
		AssertSolved();
		// After success Reset leaves the board solved.
		Tap( "Reset" );
		Assert.Equal( solved, Shown( "Cell", 9 ) );
	}

	[Fact]
	public void SlidingPuzzleRefusesAFarTileAndResets()
	{
		SlidingPuzzle();
		// Cell0 is not next to the empty cell 8, so nothing moves and no sound plays.
		Tap( "Cell0" );
		Run( 0.2f );
		Assert.False( Printed( "play se_tile" ) );
		// Cell7 is next to it, so its tile5 moves into cell 8.
		Tap( "Cell7" );
		Run( 0.2f );
		Assert.Equal( "tile0,tile1,tile2,tile3,tile7,tile4,tile6,,tile5", Shown( "Cell", 9 ) );
		// Reset brings back the scrambled start.
		Tap( "Reset" );
		Assert.Equal( Scrambled, Shown( "Cell", 9 ) );
	}

	// ------------------------------------------------------------ flower pots

	[Fact]
	public void FlowerPotsSwapRoundToTheirPlaces()
	{
		Puzzle<GimmickFlowerPot>( g =>
		{
			g.m_PotList = Parts( "Pot", 3, typeof( SpriteRenderer ) );
			List<Sprite> pots = Sprites( "pot", 3 );
			// Pot i is given sprite pot i, and the minis are given mini2, mini1 and mini0.
			g.m_PotList.ForEach( o => o.GetComponent<SpriteRenderer>().sprite = pots[g.m_PotList.IndexOf( o )] );
			g.m_MiniPotSpriteList = Sprites( "mini", 3 );
			g.m_MiniPotList = Renderers( "MiniPot", 3 );
			g.m_MiniPotList.ForEach( r => r.sprite = g.m_MiniPotSpriteList[2 - g.m_MiniPotList.IndexOf( r )] );
			g.m_MoveTime = 0.1f;
			g.m_TouchSe = Se( "se_pot" );
		} );
		// When the puzzle starts, the pots show in reverse.
		Assert.Equal( "pot2,pot1,pot0", Shown( "Pot", 3 ) );
		// Tapping Pot2 swaps it with Pot0, putting the pots and their minis in order, which solves
		// the puzzle.
		Tap( "Pot2" );
		Run( 0.2f );
		Assert.True( Shown( "Pot", 3 ) == "pot0,pot1,pot2" && Shown( "MiniPot", 3 ) == "mini0,mini1,mini2" && Printed( "play se_pot" ) );
		AssertSolved();
	}

	// ------------------------------------------------------------ clock

	[Fact]
	public void ClockSetByItsButtonsSolves()
	{
		Puzzle<GimmickClockRot>( g =>
		{
			g.m_ButtonHour = Part( "HourButton" );
			g.m_ButtonMinute = Part( "MinuteButton" );
			g.m_HourAnimator = Part( "HourSwitch", typeof( Animator ) ).GetComponent<Animator>();
			g.m_MinuteAnimator = Part( "MinuteSwitch", typeof( Animator ) ).GetComponent<Animator>();
			g.m_HourHandList.Add( Part( "HourHand" ) );
			g.m_MinuteHandList.Add( Part( "MinuteHand" ) );
			// The clock starts at hour 3 and minute 10; the answer is hour 2, minute 1.
			g.m_InitHour = 3;
			g.m_InitMinute = 10;
			g.m_AnsHour = 2;
			g.m_AnsMinute = 1;
			g.m_TouchSe = Se( "se_clock" );
		} );
		// At the start the hour hand is at -90° and the minute hand at -60°.
		Assert.Equal( new[] { -90f, -60f }, new[] { Find( "HourHand" ).transform.eulerAngles.z, Find( "MinuteHand" ).transform.eulerAngles.z } );
		Taps( "HourButton", "HourButton", "MinuteButton" );
		// The hour button sets its switch's PushTrigger and plays the clock sound.
		Assert.True( Find( "HourSwitch" ).GetComponent<Animator>().GetBool( "PushTrigger" ) && Printed( "play se_clock" ) );
		AssertSolved();
		// After success an hour tap leaves the hands at -150° and -90°.
		Tap( "HourButton" );
		Assert.Equal( new[] { -150f, -90f }, new[] { Find( "HourHand" ).transform.eulerAngles.z, Find( "MinuteHand" ).transform.eulerAngles.z } );
	}

	// ------------------------------------------------------------ chess

	GimmickChess Chess()
	{
		return Puzzle<GimmickChess>( g =>
		{
			for( int i = 0; i < 2; i++ )
			{
				ChessData piece = Part( "Piece" + i, typeof( ChessData ) ).GetComponent<ChessData>();
				// The pieces start at x 10 and 11, away from the squares.
				piece.transform.position = new Vector3( 10 + i, 0, 0 );
				piece.m_Object = HomeScene.Touchable( piece.gameObject, "Pawn" + i );
				piece.m_SelObject = HomeScene.Touchable( piece.gameObject, "PawnSel" + i );
				piece.m_SelObject.SetActive( false );
				g.m_ChessDataList.Add( piece );
			}
			g.m_PosColList = Parts( "Square", 3 );
			// The squares sit at x 0, 1 and 2, so a placed piece's x is its square number.
			g.m_PosColList.ForEach( o => o.transform.position = new Vector3( g.m_PosColList.IndexOf( o ), 1, 0 ) );
			// Piece 0 belongs on square 2 and piece 1 on square 0.
			g.m_AnsPosList = new List<int> { 2, 0 };
			g.m_SelSe = Se( "se_pick" );
			g.m_MoveSe = Se( "se_place" );
			g.m_BackObj = Part( "ChessBack" );
			// After is inactive, so it is found through GetComponentsInChildren with inactive
			// objects included.
			g.m_CheckList.Add( Array.Find( s.Root.GetComponentsInChildren<Transform>( true ), t => t.name == "After" ).gameObject );
		} );
	}

	[Fact]
	public void ChessPiecesPlacedSolve()
	{
		GimmickChess p = Chess();
		// Picking a piece hides it, shows its selected form and plays the pick sound; placing it
		// moves it onto the square.
		Tap( "Pawn0" );
		Assert.True( Find( "PawnSel0" ) && GameObject.Find( "Pawn0" ) == null && Printed( "play se_pick" ) );
		Tap( "Square2" );
		Assert.True( Find( "Pawn0" ).transform.position.x == 2 && Printed( "play se_place" ) );
		Taps( "Pawn1", "Square0" );
		// The test calls CheckBoard itself. After the solving placement the first call still
		// leaves ChessBack showing while success runs, and a later call hides it.
		p.CheckBoard();
		Assert.True( Find( "ChessBack" ) );
		AssertSolved();
		p.CheckBoard();
		Assert.Null( GameObject.Find( "ChessBack" ) );
	}

	[Fact]
	public void ChessSelectsOnePieceAndLeavingResetsTheBoard()
	{
		GimmickChess p = Chess();
		// Picking a second piece puts the first one back, so only one is ever selected.
		Taps( "Pawn0", "Pawn1" );
		Assert.True( Find( "Pawn0" ) && GameObject.Find( "PawnSel0" ) == null && Find( "PawnSel1" ) );
		// Once piece 1 is on square 2 nothing is selected, so the tap on Square1 is ignored.
		Taps( "Square2", "Square1" );
		Assert.True( p.m_ChessDataList[1].m_Pos == 2 && Find( "Pawn1" ).transform.position.x == 2 );
		Away();
		// Leaving sends the piece back to no square (-1) and to its start at x 11.
		Assert.True( p.m_ChessDataList[1].m_Pos == -1 && Find( "Pawn1" ).transform.position.x == 11 );
	}

	// ------------------------------------------------------------ crane levers

	GimmickCrane Crane()
	{
		return Puzzle<GimmickCrane>( g =>
		{
			g.m_LeverList = Parts( "Lever", 5, typeof( SpriteRenderer ) );
			g.m_BoatAnimator = Part( "Boat", typeof( Animator ) ).GetComponent<Animator>();
			// ClipEvent is set to call MoveEndBoat 0.5 s into the boat's IsMove clip.
			ClipEvent.Add( g.m_BoatAnimator, 0.5f, g.MoveEndBoat, "IsMove" );
			g.m_PieceColider = Part( "CranePiece" ).GetComponent<BoxCollider2D>();
			// The piece collider is off until the boat has finished moving.
			g.m_PieceColider.enabled = false;
			// The answer is lever 1 and then lever 4; each lever stays down for 0.2 s.
			g.m_AnsList = new List<int> { 1, 4 };
			g.m_LeverWaitTime = 0.2f;
			g.m_LeverSe = Se( "se_lever" );
		} );
	}

	static bool LeverShown( int no ) { return Find( "Lever" + no ).GetComponent<SpriteRenderer>().enabled; }

	[Fact]
	public void CraneLeversMoveTheBoat()
	{
		GimmickCrane p = Crane();
		// A pulled lever shows in place of lever 0; after 0.3 s lever 0 is shown again and lever 3
		// hidden.
		Tap( "Lever3" );
		Assert.True( LeverShown( 3 ) && !LeverShown( 0 ) && Printed( "play se_lever" ) );
		Run( 0.3f );
		Assert.True( LeverShown( 0 ) && !LeverShown( 3 ) );
		Tap( "Lever1" );
		Run( 0.3f );
		Tap( "Lever4" );
		Run( 0.3f );
		AssertSolved();
		// The success steps start the boat and hide Back; 0.5 s later the piece can be touched and
		// Back is shown again.
		Assert.True( p.m_BoatAnimator.GetBool( "IsMove" ) && GameObject.Find( "Back" ) == null );
		Run( 0.5f );
		Assert.True( p.m_PieceColider.enabled && Find( "Back" ) );
	}

	[Fact]
	public void CraneRefusesALeverWhileOneMovesAndLeavingClears()
	{
		Crane();
		// Lever4 is refused while Lever1 is still down.
		Taps( "Lever1", "Lever4" );
		Assert.True( LeverShown( 1 ) && !LeverShown( 4 ) );
		Run( 0.3f );
		// Leaving clears the progress, so Lever4 alone does not solve.
		Away();
		Tap( "Lever4" );
		Run( 0.3f );
		AssertNotSolved();
	}

	// ------------------------------------------------------------ dolphin rings

	GimmickDolphin Dolphin()
	{
		return Puzzle<GimmickDolphin>( g =>
		{
			g.m_PointColList = Parts( "Ring", 5 );
			g.m_PointList = Parts( "Throw", 5 );
			foreach( GameObject point in g.m_PointList )
			{
				// Each throw point has a splash. 0.3 s into its throw, it plays the success sound
				// if IsSuc is set, shows the common back and hides itself.
				GameObject splash = HomeScene.Child( point, "Splash" + g.m_PointList.IndexOf( point ), typeof( SpriteRenderer ), typeof( Animator ) );
				Animator anim = splash.GetComponent<Animator>();
				ClipEvent.Add( anim, 0.3f, () =>
				{
					if( anim.GetBool( "IsSuc" ) ) { g.PlaySucSE(); }
					g.DispCommnBack();
					splash.SetActive( false );
				}, "ThrowTrigger" );
				splash.SetActive( false );
			}
			g.m_CommonBack = Part( "DolphinBack" );
			g.m_ThrowSe = Se( "se_throw" );
			g.m_ThrowSucSe = Se( "se_ring" );
		} );
	}

	[Fact]
	public void DolphinRingsInOrderFireTheEvent()
	{
		GimmickDolphin p = Dolphin();
		// Ring1 is refused while the first throw runs: only Splash0 shows, with the back hidden
		// and the throw sound played.
		Taps( "Ring0", "Ring1" );
		Assert.True( Find( "Splash0" ) && GameObject.Find( "Splash1" ) == null && GameObject.Find( "DolphinBack" ) == null && Printed( "play se_throw" ) );
		Run( 0.4f );
		// At the end of the splash the ring sound plays and the back returns.
		Assert.True( Printed( "play se_ring" ) && Find( "DolphinBack" ) );
		// Rings 1 to 4 in turn fire the event only after the last, whose point has IsLastSuc set.
		foreach( char c in "1234" )
		{
			Assert.Equal( 0, m_Solved );
			Tap( "Ring" + c );
			Run( 0.4f );
		}
		Assert.True( m_Solved == 1 && p.m_PointList[4].GetComponentInChildren<Animator>( true ).GetBool( "IsLastSuc" ) );
	}

	[Fact]
	public void DolphinWrongRingStartsAgain()
	{
		GimmickDolphin p = Dolphin();
		// Ring3 out of order starts again, so the next throw, at ring 2, is not a success and the
		// event never fires.
		foreach( char c in "013234" )
		{
			Tap( "Ring" + c );
			Run( 0.4f );
		}
		Assert.False( p.m_PointList[2].GetComponentInChildren<Animator>( true ).GetBool( "IsSuc" ) );
		Assert.Equal( 0, m_Solved );
	}

	// ------------------------------------------------------------ animals

	[Fact]
	public void AnimalsPressedTooOftenBlockUntilLeaving()
	{
		Puzzle<GimmickAnimal>( g =>
		{
			g.m_RabitAnimator = Part( "Rabbit", typeof( Animator ) ).GetComponent<Animator>();
			g.m_FrogAnimator = Part( "Frog", typeof( Animator ) ).GetComponent<Animator>();
			g.m_DuckAnimator = Part( "Duck", typeof( Animator ) ).GetComponent<Animator>();
			// The rabbit must be pressed twice and the frog once.
			g.m_AnsRabit = 2;
			g.m_AnsFrog = 1;
			g.m_PushSe = Se( "se_push" );
		} );
		// A third rabbit press goes past the answer; the frog still animates and sounds, but the
		// puzzle is blocked.
		Taps( "Rabbit", "Rabbit", "Rabbit", "Frog" );
		Assert.True( Find( "Frog" ).GetComponent<Animator>().GetBool( "IsPush" ) && Printed( "play se_push" ) );
		AssertNotSolved();
		// Leaving clears the count, and the right presses then solve it.
		Away();
		Taps( "Rabbit", "Rabbit", "Frog" );
		AssertSolved();
	}

	// ------------------------------------------------------------ bird box

	void BirdBox()
	{
		Puzzle<GimmickBirdBox>( g =>
		{
			// Each colour list holds the button, its Off object and its On object; the On object
			// starts hidden.
			List<GameObject>[] lists = { g.m_ButtonRedList, g.m_ButtonBlueList, g.m_ButtonPinkList, g.m_ButtonYerrowList };
			string[] colors = { "Red", "Blue", "Pink", "Yellow" };
			for( int i = 0; i < 4; i++ )
			{
				lists[i].AddRange( new[] { Part( colors[i] ), Part( colors[i] + "Off" ), Part( colors[i] + "On" ) } );
				lists[i][2].SetActive( false );
				// The expected order is red, blue, pink, yellow.
				g.m_AnsButtonList.Add( lists[i][0] );
			}
			g.m_PushSe = Se( "se_bird" );
		} );
	}

	[Fact]
	public void BirdBoxButtonsInOrderSolve()
	{
		BirdBox();
		// Pressing a button shows its On object, hides the other two and plays the sound.
		Tap( "Red" );
		Assert.True( Find( "RedOn" ) && GameObject.Find( "Red" ) == null && GameObject.Find( "RedOff" ) == null && Printed( "play se_bird" ) );
		Taps( "Blue", "Pink", "Yellow" );
		AssertSolved();
	}

	[Fact]
	public void BirdBoxWrongOrderComesBackUnsolved()
	{
		BirdBox();
		// In the wrong order nothing solves, and after a second every button is back to its button
		// and Off objects with On hidden.
		Taps( "Blue", "Red", "Pink", "Yellow" );
		AssertNotSolved();
		Run( 1.0f );
		Assert.True( Find( "Red" ) && Find( "RedOff" ) && GameObject.Find( "RedOn" ) == null );
		AssertNotSolved();
	}

	// ------------------------------------------------------------ feeding the mice

	/// <summary>
	/// The child, the mother and the father; a hungry mouse that eats its right food leaves at the
	/// end of its eat clip, while its full and shadow objects stay.
	/// </summary>
	void Mice()
	{
		Puzzle<GimmickMouseManager>( g =>
		{
			// FoodManager tracks the three food colliders, the dishes and the mice.
			FoodManager foods = HomeScene.Child( m_Board, "Foods", typeof( FoodManager ) ).GetComponent<FoodManager>();
			for( int i = 0; i < 3; i++ )
			{
				GimmickMouse mouse = HomeScene.Child( m_Board, "Mouse" + i, typeof( Animator ), typeof( GimmickMouse ) ).GetComponent<GimmickMouse>();
				HomeScene.Touchable( mouse.gameObject, "Body" + i );
				mouse.m_FoodPos = HomeScene.Child( mouse.gameObject, "Plate" + i );
				mouse.m_FullObj = HomeScene.Child( m_Board, "Full" + i );
				mouse.m_FullObj.SetActive( false );
				mouse.m_ShadowObj = HomeScene.Child( m_Board, "Shadow" + i );
				// Mouse i wants COOK1 + i; eating takes 0.2 s.
				mouse.m_AnsType = ItemData.eTYPE_LIST.COOK1 + i;
				mouse.m_WaitTime = 0.2f;
				mouse.m_EatSe = Se( "se_eat" );
				mouse.m_SucSe = Se( "se_yum" );
				// The delete event stays off until 0.3 s into the eat clip, when the object change
				// is sent and the delete event enabled, so the mouse leaves only after it has
				// eaten.
				ClipEvent close = ClipEvent.Add( mouse.GetComponent<Animator>(), 0.2f, "EventDelete" );
				close.enabled = false;
				ClipEvent.Add( mouse.GetComponent<Animator>(), 0.3f, () => { ClipEvent.Send( mouse.gameObject, "EventChangeObj" ); close.enabled = true; }, "EatTrigger" );
				g.m_MouseList.Add( mouse );
				// The cheese prefab that is put on a mouse's plate while it eats.
				g.m_FoodPrefabList.Add( HomeScene.Child( s.Prefabs, "Cheese" + i ) );
				TouchEvent food = HomeScene.Touchable( s.Root, "Food" + i, typeof( TouchEvent ) ).GetComponent<TouchEvent>();
				// Touching food i gives item COOK1 + i.
				food.m_GetItem = s.Item( ItemData.eTYPE_LIST.COOK1 + i );
				g.m_ColiderList.Add( food.GetComponent<BoxCollider2D>() );
				foods.m_ColiderList.Add( food.GetComponent<BoxCollider2D>() );
				foods.m_DishList.Add( HomeScene.Child( s.Root, "Dish" + i ) );
				foods.m_MouseList.Add( mouse.gameObject );
			}
			// The 0.2 s fade used by the success steps.
			g.m_SubFadeTime = 0.2f;
		} );
	}

	[Fact]
	public void MiceFedInListOrderSolve()
	{
		Mice();
		// Both dishes show before any food is taken.
		Assert.True( Find( "Dish0" ) && Find( "Dish2" ) );
		for( int i = 0; i < 3; i++ )
		{
			Tap( "Food" + i );
			CloseWindow();
		}
		// With all three foods taken, food 0 can no longer be touched and the dishes are hidden.
		Assert.False( Find( "Food0" ).GetComponent<BoxCollider2D>().enabled || GameObject.Find( "Dish0" ) || GameObject.Find( "Dish2" ) );
		Select( ItemData.eTYPE_LIST.COOK1 );
		Tap( "Body0" );
		Host.Frame();
		// Feeding COOK1 to mouse 0 plays the eat sound, puts one cheese on its plate and hides
		// Back.
		Assert.True( Printed( "play se_eat" ) && Find( "Plate0" ).transform.childCount == 1 && GameObject.Find( "Back" ) == null );
		// The item is used up, and food 0 and the dishes come back.
		Assert.True( s.Held( ItemData.eTYPE_LIST.COOK1 ) == null && Find( "Food0" ).GetComponent<BoxCollider2D>().enabled && Find( "Dish2" ) );
		Run( 0.8f );
		// After the eat clip mouse 0 leaves, its full object shows, the yum sound plays and Back
		// returns.
		Assert.True( Find( "Full0" ) && Printed( "play se_yum" ) && Find( "Back" ) && GameObject.Find( "Mouse0" ) == null );
		Select( ItemData.eTYPE_LIST.COOK2 );
		Tap( "Body1" );
		Run( 0.8f );
		Assert.True( Find( "Full1" ) && GameObject.Find( "Mouse1" ) == null );
		Select( ItemData.eTYPE_LIST.COOK3 );
		Tap( "Body2" );
		Run( 0.6f );
		// The third mouse fed completes the puzzle.
		AssertSolved();
		Run( 1.0f );
		// Once the success steps end, the full and shadow objects are gone.
		Assert.True( GameObject.Find( "Full0" ) == null && GameObject.Find( "Shadow1" ) == null && Find( "Back" ) );
	}

	[Fact]
	public void MiceRefuseOtherItemsAndEatTheWrongFoodInVain()
	{
		Mice();
		Tap( "Food1" );
		CloseWindow();
		Hold( ItemData.eTYPE_LIST.KEY1 );
		// The mouse ignores a non-food item.
		Tap( "Body0" );
		Assert.False( Printed( "play se_eat" ) );
		Select( ItemData.eTYPE_LIST.COOK2 );
		// The wrong food is eaten and used up, but without the yum sound or the full object, and
		// nothing solves.
		Tap( "Body0" );
		Run( 0.6f );
		Assert.True( Printed( "play se_eat" ) && s.Held( ItemData.eTYPE_LIST.COOK2 ) == null && GameObject.Find( "Full0" ) == null && !Printed( "play se_yum" ) );
		AssertNotSolved();
	}

	// ------------------------------------------------------------ vines and leaves

	CheckIvy Vines()
	{
		return Puzzle<CheckIvy>( c =>
		{
			c.m_IvyList = Parts( "Vine", 2, typeof( Animator ) );
			// Each vine calls AnimEndIvy 0.3 s into its cut clip.
			c.m_IvyList.ForEach( v => ClipEvent.Add( v.GetComponent<Animator>(), 0.3f, c.AnimEndIvy, "CutTrigger" ) );
			// Only the scissors can cut.
			c.m_UseItem = s.Item( ItemData.eTYPE_LIST.SCISSORS );
			c.m_BackButton = Part( "IvyBack" );
			c.m_CutSe = Se( "se_cut" );
		} );
	}

	[Fact]
	public void VinesCutWithTheScissors()
	{
		Vines();
		// The scissors are held with two uses, one for each vine.
		Hold( ItemData.eTYPE_LIST.SCISSORS, 2 );
		Tap( "Vine0" );
		// A cut starts the vine's clip, plays the sound and hides IvyBack until the vine is gone.
		Assert.True( Find( "Vine0" ).GetComponent<Animator>().GetBool( "CutTrigger" ) && Printed( "play se_cut" ) && GameObject.Find( "IvyBack" ) == null );
		Run( 0.4f );
		Assert.True( GameObject.Find( "Vine0" ) == null && Find( "IvyBack" ) );
		Tap( "Vine1" );
		Run( 0.4f );
		// The second cut uses up the scissors.
		Assert.True( GameObject.Find( "Vine1" ) == null && s.Held( ItemData.eTYPE_LIST.SCISSORS ) == null );
	}

	[Fact]
	public void VinesRefuseABareHandAndAMissKeepsTheScissors()
	{
		Vines();
		// A tap without the scissors does nothing.
		Tap( "Vine0" );
		Assert.False( Printed( "play se_cut" ) );
		Hold( ItemData.eTYPE_LIST.SCISSORS );
		// Tapping the board misses, so the scissors keep their use.
		Tap( "Board" );
		Run( 0.4f );
		Assert.True( Find( "Vine0" ) && s.Held( ItemData.eTYPE_LIST.SCISSORS ) != null && !Printed( "play se_cut" ) );
		Tap( "Vine0" );
		Run( 0.4f );
		Assert.True( GameObject.Find( "Vine0" ) == null && s.Held( ItemData.eTYPE_LIST.SCISSORS ) == null );
	}

	[Fact]
	public void LeavesSweptAwayClearThePile()
	{
		Puzzle<CheckLeaves>( c =>
		{
			c.m_LeaveList = Parts( "Leaf", 2, typeof( TouchEvent ) );
			// A tapped leaf deletes itself.
			c.m_LeaveList.ForEach( l => l.GetComponent<TouchEvent>().m_ThisState = TouchEvent.eTHIS_STATE_LIST.DELETE );
			// The pile is erased once every leaf is gone.
			c.m_EraseObj.Add( HomeScene.Child( s.Root, "Pile" ) );
		} );
		Tap( "Leaf0" );
		Host.Frame();
		// With one leaf left, the pile stays.
		Assert.True( GameObject.Find( "Leaf0" ) == null && Find( "Pile" ) );
		Tap( "Leaf1" );
		Host.Frame();
		Assert.Null( GameObject.Find( "Pile" ) );
	}
}
