using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: does the engine's part for a launch. It loads the Home scene, runs frames, and reads
/// typed commands: "tap NAME", "wait SECONDS", "quit".
/// </summary>
public static class Program
{
	public static void Main()
	{
		HomeScene.Register();
		Host.LoadScene( "Home" );
		Host.Run( 1.5f );
		Show();
		Console.WriteLine( "commands: tap NAME | wait SECONDS | quit" );
		string line;
		while( ( line = Console.ReadLine() ) != null )
		{
			string[] words = line.Trim().Split( ' ', 2, StringSplitOptions.RemoveEmptyEntries );
			if( words.Length == 0 ) { continue; }
			switch( words[0] )
			{
			case "quit":
				return;
			case "tap":
				GameObject target = words.Length > 1 ? GameObject.Find( words[1] ) : null;
				if( target == null ) { Console.WriteLine( "no such object on screen: " + ( words.Length > 1 ? words[1] : "" ) ); }
				else { Host.Tap( target ); }
				Host.Run( 0.1f );
				break;
			case "wait":
				float seconds;
				if( words.Length > 1 && float.TryParse( words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds ) ) { Host.Run( seconds ); }
				else { Console.WriteLine( "wait takes seconds, e.g. wait 2" ); }
				break;
			default:
				Console.WriteLine( "commands: tap NAME | wait SECONDS | quit" );
				break;
			}
			Show();
		}
	}

	/// <summary>Prints what a player could tap now, as the screen would show it.</summary>
	static void Show()
	{
		var names = UnityEngine.Object.FindObjectsOfType<Transform>().Select( t => t.gameObject ).Where( Host.Hittable ).Select( g => g.name );
		Console.WriteLine( "[screen] can tap: " + string.Join( ", ", names ) );
	}
}
