using UnityEngine;
using Xunit;

public class SmokeTests : GameTest
{
	[Fact]
	public void HomeStarts()
	{
		MainHome home = StartHome();
		Assert.True( Find( "Window1" ).activeInHierarchy );
		Tap( "Window1" );
		Tap( "Window1" );
		Run( 2.0f );
		Assert.True( Printed( "[scene] load build index 1" ) );
	}

	[Fact]
	public void StageStarts()
	{
		StageScene s = StageScene.Enter( 1 );
		Run( 3.0f );
		Assert.True( Printed( "play bgm_stage01" ) );
		ItemData key = s.Item( ItemData.eTYPE_LIST.KEY1 );
		s.Items.AddItem( key );
		Run( 1.0f );
		Assert.NotNull( s.Held( ItemData.eTYPE_LIST.KEY1 ) );
		s.Items.AddItem( s.Item( ItemData.eTYPE_LIST.CAT_PIECE1 ) );
		Run( 2.0f );
		Assert.Equal( 1, s.Pieces.m_NowNum );
	}
}
