using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in engine is one global engine: the tests run one at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Each test starts as a fresh install and launch: no saved progress, a new engine, the network up.
/// It fails if a script threw, as the engine would have logged it.
/// </summary>
public abstract class GameTest : IDisposable
{
	static readonly string s_Prefs = Path.Combine( Path.GetTempPath(), "game-tests-" + Environment.ProcessId );

	protected GameTest()
	{
		Environment.SetEnvironmentVariable( "UNITY_PLAYERPREFS_DIR", s_Prefs );
		Directory.CreateDirectory( s_Prefs );
		File.Delete( Path.Combine( s_Prefs, "PlayerPrefs.json" ) );
		Relaunch();
	}

	/// <summary>A new launch of the game: what was saved stays.</summary>
	protected static void Relaunch()
	{
		Host.Reset();
		Host.Echo = false;
		Host.Network = NetworkReachability.ReachableViaLocalAreaNetwork;
		HomeScene.Register();
	}

	public virtual void Dispose()
	{
		Assert.Empty( Host.Exceptions );
	}

	protected static GameObject Find( string name )
	{
		GameObject go = GameObject.Find( name );
		Assert.True( go != null, name + " is not on screen" );
		return go;
	}

	/// <summary>Taps an object by name as a player would, then lets a frame run.</summary>
	protected static void Tap( string name )
	{
		Assert.True( Host.Tap( Find( name ) ), name + " cannot be tapped" );
		Host.Frame();
	}

	protected static void Run( float seconds ) { Host.Run( seconds ); }

	protected static bool Printed( string text ) { return Host.Lines.Any( l => l.Contains( text ) ); }

	protected static CommonData Common { get { return CommonData.Instance; } }

	/// <summary>Loads Home and goes from the title to the home screen, its clips played out.</summary>
	protected static MainHome StartHome()
	{
		Host.LoadScene( "Home" );
		Run( 1.5f );
		if( GameObject.Find( "Start" ) != null && GameObject.Find( "Title" ).activeSelf )
		{
			Tap( "Start" );
			Run( 3.5f );
		}
		return UnityEngine.Object.FindObjectOfType<MainHome>();
	}

	/// <summary>Saves progress as a player who cleared the given stages (and bonus stages) would have it.</summary>
	protected static void SaveProgress( int clearedStages, int clearedBonus = 0, bool ending = false )
	{
		for( int i = 1; i <= 6; i++ )
		{
			PlayerPrefs.SetInt( "Stage0" + i, i <= clearedStages ? 2 : i == clearedStages + 1 ? 1 : 0 );
			PlayerPrefs.SetInt( "Omake0" + i, i <= clearedBonus ? 1 : 0 );
		}
		PlayerPrefs.SetInt( "Ending", ending ? 1 : 0 );
		PlayerPrefs.SetInt( "UpdateInfo", 1 );
		PlayerPrefs.SetInt( "Tutorial", 1 );
		PlayerPrefs.Save();
		Relaunch();
	}
}
