// Stand-in for the Unity engine: silent audio, animators without controllers, PlayerPrefs kept in a
// file, and Resources read from the project's Resources folder. Not the engine; see README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>A clip with a name and a length; it holds no sound.</summary>
	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create( string name, int lengthSamples, int channels, int frequency, bool stream )
		{
			return new AudioClip { m_Name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1.0f;
	}

	/// <summary>Plays without sound: a non-looping clip stops once its length has passed.</summary>
	public class AudioSource : Behaviour
	{
		static List<AudioSource> s_Playing = new List<AudioSource>();
		bool m_Paused;

		public AudioClip clip;
		public bool loop;
		public float volume = 1.0f;
		public float time { get; private set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			if( clip == null ) { return; }
			Host.Print( "[audio] play " + clip.name + ( loop ? " (loop)" : "" ) );
			time = 0.0f;
			isPlaying = true;
			m_Paused = false;
			if( !s_Playing.Contains( this ) ) { s_Playing.Add( this ); }
		}

		public void Stop()
		{
			if( isPlaying || m_Paused ) { Host.Print( "[audio] stop " + clip.name ); }
			isPlaying = m_Paused = false;
			s_Playing.Remove( this );
		}

		public void Pause() { if( isPlaying ) { isPlaying = false; m_Paused = true; } }
		public void UnPause() { if( m_Paused ) { isPlaying = true; m_Paused = false; } }

		internal static void Advance( float dt )
		{
			foreach( AudioSource s in s_Playing.ToList() )
			{
				if( !s || !s.isPlaying ) { if( !s ) { s_Playing.Remove( s ); } continue; }
				s.time += dt;
				if( !s.loop && s.time >= s.clip.length ) { s.isPlaying = false; s_Playing.Remove( s ); }
			}
		}
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime { get { return 0.0f; } }
		public int fullPathHash { get { return 0; } }
		public bool IsName( string name ) { return false; }
	}

	/// <summary>Keeps its parameters and its enabled state; with no controller its state is a fixed empty one.</summary>
	public class Animator : Behaviour
	{
		Dictionary<int, object> m_Params = new Dictionary<int, object>();

		public static int StringToHash( string name )
		{
			int h = 17;
			foreach( char c in name ) { h = unchecked( h * 31 + c ); }
			return h;
		}

		public void SetTrigger( string name ) { m_Params[StringToHash( name )] = true; }
		public void ResetTrigger( string name ) { m_Params[StringToHash( name )] = false; }
		public void SetInteger( string name, int value ) { SetInteger( StringToHash( name ), value ); }
		public void SetInteger( int id, int value ) { m_Params[id] = value; }
		public int GetInteger( string name ) { object v; return m_Params.TryGetValue( StringToHash( name ), out v ) ? (int)v : 0; }
		public void SetBool( string name, bool value ) { m_Params[StringToHash( name )] = value; }
		/// <summary>Reads a bool or a trigger that is set.</summary>
		public bool GetBool( string name ) { object v; return m_Params.TryGetValue( StringToHash( name ), out v ) && (bool)v; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo( int layerIndex ) { return new AnimatorStateInfo(); }
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateMachineEnter( Animator animator, int stateMachinePathHash ) { }
	}

	/// <summary>
	/// Kept in a file, PlayerPrefs.json, in the folder that UNITY_PLAYERPREFS_DIR names (by default
	/// ~/.local/share/unity-standin); Save writes it and a fresh launch reads it.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_Values;

		static string FilePath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable( "UNITY_PLAYERPREFS_DIR" );
				if( string.IsNullOrEmpty( dir ) ) { dir = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), "unity-standin" ); }
				return Path.Combine( dir, "PlayerPrefs.json" );
			}
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if( s_Values == null )
				{
					string path = FilePath;
					s_Values = File.Exists( path ) ? JsonSerializer.Deserialize<Dictionary<string, string>>( File.ReadAllText( path ) ) : new Dictionary<string, string>();
				}
				return s_Values;
			}
		}

		internal static void Reload() { s_Values = null; }

		public static void SetInt( string key, int value ) { Values[key] = value.ToString(); }
		public static int GetInt( string key, int defaultValue = 0 ) { string v; return Values.TryGetValue( key, out v ) ? int.Parse( v ) : defaultValue; }
		public static void SetFloat( string key, float value ) { Values[key] = value.ToString( "R", System.Globalization.CultureInfo.InvariantCulture ); }
		public static float GetFloat( string key, float defaultValue = 0.0f )
		{
			string v;
			return Values.TryGetValue( key, out v ) ? float.Parse( v, System.Globalization.CultureInfo.InvariantCulture ) : defaultValue;
		}
		public static void DeleteAll() { Values.Clear(); }
		public static void Save()
		{
			string path = FilePath;
			Directory.CreateDirectory( Path.GetDirectoryName( path ) );
			File.WriteAllText( path, JsonSerializer.Serialize( Values ) );
		}
	}

	/// <summary>
	/// Reads the Resources folder beside the program: a text file as a TextAsset, an image as a
	/// Sprite named after the file. Prefabs are not there.
	/// </summary>
	public static class Resources
	{
		static readonly string[] s_Text = { ".txt", ".xml", ".json", ".bytes" };
		static readonly string[] s_Image = { ".png", ".jpg" };
		static Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		internal static void Reset() { s_Cache.Clear(); }

		public static T Load<T>( string path ) where T : Object { return Load( path ) as T; }

		public static Object Load( string path )
		{
			if( path.Contains( '\\' ) ) { return null; }		// the engine's paths take forward slashes only
			Object asset;
			if( s_Cache.TryGetValue( path, out asset ) ) { return asset; }
			string full = Path.Combine( AppContext.BaseDirectory, "Resources", path );
			string dir = Path.GetDirectoryName( full ), name = Path.GetFileName( full );
			string file = Directory.Exists( dir ) ? Directory.GetFiles( dir, name + ".*" ).FirstOrDefault() : null;
			if( file == null ) { return null; }
			string ext = Path.GetExtension( file ).ToLowerInvariant();
			if( s_Text.Contains( ext ) ) { asset = new TextAsset { m_Name = name, text = File.ReadAllText( file ) }; }
			else if( s_Image.Contains( ext ) ) { asset = new Sprite { m_Name = name, texture = new Texture2D { m_Name = name } }; }
			s_Cache[path] = asset;
			return asset;
		}
	}
}
