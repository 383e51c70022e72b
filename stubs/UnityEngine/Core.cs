// Stand-in for the Unity engine: math types, time, input, screen, camera, application facts, the
// log, attributes and the smaller components the scripts hold. Not the engine; see README.md.
using System;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3( float x, float y, float z ) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3( 0, 0, 0 ); } }
		public static Vector3 one { get { return new Vector3( 1, 1, 1 ); } }
		public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
		public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
		public static Vector3 operator *( Vector3 a, float d ) { return new Vector3( a.x * d, a.y * d, a.z * d ); }
		public static Vector3 operator *( float d, Vector3 a ) { return a * d; }
		public static bool operator ==( Vector3 a, Vector3 b ) { return ( a - b ).sqrMagnitude < 1e-10f; }
		public static bool operator !=( Vector3 a, Vector3 b ) { return !( a == b ); }
		public override bool Equals( object o ) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public static Vector3 Scale( Vector3 a, Vector3 b ) { return new Vector3( a.x * b.x, a.y * b.y, a.z * b.z ); }
		internal static Vector3 Unscale( Vector3 a, Vector3 b )
		{
			return new Vector3( b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z );
		}
		public static Vector3 Lerp( Vector3 a, Vector3 b, float t ) { t = Mathf.Clamp01( t ); return a + ( b - a ) * t; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color( float r, float g, float b, float a = 1.0f ) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color( 1, 1, 1, 1 ); } }
		public static Color black { get { return new Color( 0, 0, 0, 1 ); } }
	}

	public static class Mathf
	{
		public static float Abs( float f ) { return Math.Abs( f ); }
		public static float Clamp01( float v ) { return v < 0 ? 0 : v > 1 ? 1 : v; }
	}

	public static class Random
	{
		static System.Random s_Random = new System.Random();
		public static int Range( int min, int max ) { return max <= min ? min : s_Random.Next( min, max ); }
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe( float time, float value ) { this.time = time; this.value = value; }
	}

	/// <summary>A curve of keys, evaluated linearly between them.</summary>
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve() { keys = new Keyframe[0]; }
		public AnimationCurve( params Keyframe[] keys ) { this.keys = keys; }
		public static AnimationCurve Linear( float t0, float v0, float t1, float v1 ) { return new AnimationCurve( new Keyframe( t0, v0 ), new Keyframe( t1, v1 ) ); }
		/// <summary>
		/// This stub draws straight lines between neighbouring keys and holds the first or last
		/// value outside them; Unity interpolates with each key's tangents, so only curves with
		/// linear tangents, such as those from AnimationCurve.Linear, evaluate the same.
		/// </summary>
		public float Evaluate( float t )
		{
			if( keys.Length == 0 ) { return 0; }
			if( t <= keys[0].time ) { return keys[0].value; }
			for( int i = 1; i < keys.Length; i++ )
			{
				if( t <= keys[i].time )
				{
					Keyframe a = keys[i - 1], b = keys[i];
					return a.value + ( b.value - a.value ) * ( t - a.time ) / ( b.time - a.time );
				}
			}
			return keys[keys.Length - 1].value;
		}
	}

	public static class Time
	{
		public static float timeScale = 1.0f;
		public static float deltaTime { get; private set; }
		internal static void BeginFrame( float dt ) { deltaTime = dt * timeScale; }
		internal static void Reset() { timeScale = 1.0f; deltaTime = 0; }
	}

	/// <summary>The pointer that the host presses, moves and releases; down and up last one frame.</summary>
	public static class Input
	{
		static bool s_Held, s_DownQueued, s_UpQueued, s_Down, s_Up;
		public static Vector3 mousePosition { get; set; }
		/// <summary>
		/// Only button 0 is ever reported here, while Unity also reports the right and middle
		/// buttons as 1 and 2.
		/// </summary>
		public static bool GetMouseButtonDown( int button ) { return button == 0 && s_Down; }
		public static bool GetMouseButton( int button ) { return button == 0 && s_Held; }
		public static bool GetMouseButtonUp( int button ) { return button == 0 && s_Up; }
		internal static void Down( Vector3 pos ) { mousePosition = pos; s_Held = true; s_DownQueued = true; }
		internal static void Up() { s_Held = false; s_UpQueued = true; }
		internal static void BeginFrame() { s_Down = s_DownQueued; s_Up = s_UpQueued; s_DownQueued = s_UpQueued = false; }
		internal static void EndFrame() { s_Down = s_Up = false; }
		internal static void Reset() { s_Held = s_DownQueued = s_UpQueued = s_Down = s_Up = false; mousePosition = Vector3.zero; }
	}

	/// <summary>A fixed portrait screen.</summary>
	public static class Screen
	{
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	/// <summary>
	/// This enum holds only a few languages in its own order, so other cultures read as Unknown,
	/// and its values cast to int differ from Unity's, which lists many more languages.
	/// </summary>
	public enum SystemLanguage { Chinese, English, Japanese, Korean, ChineseSimplified, ChineseTraditional, Unknown }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>From the machine's culture.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				string n = CultureInfo.CurrentUICulture.Name;
				if( n.StartsWith( "ja" ) ) { return SystemLanguage.Japanese; }
				if( n.StartsWith( "zh-Hant" ) || n == "zh-TW" || n == "zh-HK" || n == "zh-MO" ) { return SystemLanguage.ChineseTraditional; }
				if( n.StartsWith( "zh-Hans" ) || n == "zh-CN" || n == "zh-SG" ) { return SystemLanguage.ChineseSimplified; }
				if( n.StartsWith( "zh" ) ) { return SystemLanguage.Chinese; }
				if( n.StartsWith( "ko" ) ) { return SystemLanguage.Korean; }
				if( n.StartsWith( "en" ) ) { return SystemLanguage.English; }
				return SystemLanguage.Unknown;
			}
		}

		/// <summary>From the machine's network interfaces, unless the host overrides it.</summary>
		public static NetworkReachability internetReachability
		{
			get
			{
				if( Host.Network.HasValue ) { return Host.Network.Value; }
				bool up = NetworkInterface.GetAllNetworkInterfaces().Any( i => i.OperationalStatus == OperationalStatus.Up && i.NetworkInterfaceType != NetworkInterfaceType.Loopback );
				return up ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
			}
		}

		/// <summary>
		/// This stub only prints the address, while Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL( string url ) { Host.Print( "[url] " + url ); }
	}

	public static class Debug
	{
		public static void Log( object message ) { Host.Print( "[log] " + message ); }
		public static void LogWarning( object message ) { Host.Print( "[warning] " + message ); }
	}

	[AttributeUsage( AttributeTargets.Field, AllowMultiple = true )]
	public class HeaderAttribute : Attribute { public HeaderAttribute( string header ) { } }
	[AttributeUsage( AttributeTargets.Field )]
	public class SerializeField : Attribute { }
	[AttributeUsage( AttributeTargets.Method, AllowMultiple = true )]
	public class ContextMenu : Attribute { public ContextMenu( string itemName ) { } }

	/// <summary>An orthographic camera; the main one is the active one tagged "MainCamera".</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5.0f;
		public static Camera main { get { return Host.Find( typeof( Camera ) ).Cast<Camera>().FirstOrDefault( c => c.enabled && c.CompareTag( "MainCamera" ) ); } }
		/// <summary>
		/// This stub always maps as an unrotated orthographic camera; Unity's cameras are
		/// perspective unless set orthographic, and its mapping also follows the camera's rotation.
		/// </summary>
		public Vector3 ScreenToWorldPoint( Vector3 p )
		{
			float unit = 2.0f * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3( c.x + ( p.x - Screen.width / 2.0f ) * unit, c.y + ( p.y - Screen.height / 2.0f ) * unit, c.z + p.z );
		}
	}

	public class Collider2D : Behaviour { }
	public class BoxCollider2D : Collider2D { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
	}

	public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public SpriteMaskInteraction maskInteraction;
	}

	public class Texture : Object { }
	public class Texture2D : Texture
	{
		static Texture2D s_White;
		public static Texture2D whiteTexture { get { return s_White ?? ( s_White = new Texture2D { m_Name = "UnityWhite" } ); } }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}
}
