// Stand-in for the Unity engine: the host's part, which the engine does and has no public API for.
// It runs frames (Start and Update through reflection, end-of-frame destruction and scene loads),
// builds scenes through builders registered by name and build index, delivers taps and the
// pointer, and resets everything for a fresh launch. Not the engine; see README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static class Host
	{
		internal const string DontDestroyScene = "DontDestroyOnLoad";

		static List<Object> s_Objects = new List<Object>();
		static List<Object> s_Doomed = new List<Object>();
		static List<KeyValuePair<Object, float>> s_Timed = new List<KeyValuePair<Object, float>>();
		static List<KeyValuePair<string, bool>> s_Loads = new List<KeyValuePair<string, bool>>();
		static Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
		static Dictionary<int, string> s_SceneNames = new Dictionary<int, string>();
		static Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		static string s_Building;
		static string s_ActiveScene = "";

		/// <summary>Every line the stand-in printed since the last Reset.</summary>
		public static List<string> Lines = new List<string>();
		/// <summary>Exceptions thrown by scripts, logged as the engine logs them.</summary>
		public static List<Exception> Exceptions = new List<Exception>();
		/// <summary>Overrides the network reachability read from the machine's interfaces.</summary>
		public static NetworkReachability? Network;
		/// <summary>Prints each line as it comes (a test may switch it off).</summary>
		public static bool Echo = true;

		internal static string SceneForNewObjects { get { return s_Building ?? s_ActiveScene; } }

		public static void Print( string line )
		{
			Lines.Add( line );
			if( Echo ) { Console.WriteLine( line ); }
		}

		/// <summary>A fresh launch: every object, scene, builder, time, input, ad and store state goes.</summary>
		public static void Reset()
		{
			foreach( Object o in s_Objects ) { o.m_Destroyed = true; }
			s_Objects.Clear(); s_Doomed.Clear(); s_Timed.Clear(); s_Loads.Clear();
			s_Builders.Clear(); s_SceneNames.Clear();
			s_Building = null; s_ActiveScene = "";
			Lines.Clear(); Exceptions.Clear(); Network = null;
			Time.Reset(); Input.Reset(); AudioListener.volume = 1.0f;
			PlayerPrefs.Reload(); Resources.Reset();
			GoogleMobileAds.Api.AdNetwork.Reset();
			UnityEngine.Purchasing.StandInStore.Reset();
		}

		/// <summary>Registers the code that builds a scene, by name and, if not negative, build index.</summary>
		public static void RegisterScene( string name, int buildIndex, Action build )
		{
			s_Builders[name] = build;
			if( buildIndex >= 0 ) { s_SceneNames[buildIndex] = name; }
		}

		/// <summary>Loads a scene at once, as the engine loads the first scene at launch.</summary>
		public static void LoadScene( string name ) { Load( name, false ); }

		internal static string SceneName( int buildIndex )
		{
			string name;
			return s_SceneNames.TryGetValue( buildIndex, out name ) ? name : "build index " + buildIndex;
		}

		internal static void RequestLoad( string name, bool additive ) { s_Loads.Add( new KeyValuePair<string, bool>( name, additive ) ); }

		internal static void Unload( string name )
		{
			Print( "[scene] unload " + name );
			foreach( GameObject go in Roots().Where( g => g.m_Scene == name ) ) { ScheduleDestroy( go, 0.0f ); }
		}

		static IEnumerable<GameObject> Roots()
		{
			return s_Objects.OfType<GameObject>().Where( g => g.transform.m_Parent == null ).ToList();
		}

		static void Load( string name, bool additive )
		{
			Print( "[scene] load " + name + ( additive ? " (additive)" : "" ) );
			if( !additive )
			{
				foreach( GameObject go in Roots().Where( g => g.m_Scene != DontDestroyScene ) ) { DestroyNow( go ); }
				s_ActiveScene = name;
			}
			Action build;
			if( !s_Builders.TryGetValue( name, out build ) )
			{
				Print( "[scene] " + name + " has no builder here: it loads empty" );
				return;
			}
			s_Building = name;
			try { build(); }
			finally { s_Building = null; }
			// The scene's objects wake together once it is built.
			foreach( GameObject go in s_Objects.OfType<GameObject>().Where( g => g.transform.root.gameObject.m_Scene == name && g.activeInHierarchy ).ToList() )
			{
				foreach( Behaviour b in go.m_Components.OfType<Behaviour>().ToList() ) { Wake( b ); }
			}
		}

		// ---------------------------------------------------------------- frames

		/// <summary>Runs one frame of dt seconds (before Time.timeScale).</summary>
		public static void Frame( float dt = 1.0f / 60.0f )
		{
			Time.BeginFrame( dt );
			Input.BeginFrame();
			List<Behaviour> all = s_Objects.OfType<Behaviour>().ToList();
			foreach( Behaviour b in all )
			{
				if( b.m_Awoken && !b.m_Started && !b.m_Doomed && b.isActiveAndEnabled )
				{
					b.m_Started = true;
					Call( b, "Start" );
				}
			}
			// Only Start and Update are sent during a frame; this stub never calls LateUpdate or
			// FixedUpdate and runs no coroutines, all of which Unity does every frame.
			foreach( Behaviour b in all )
			{
				if( b.m_Started && b.isActiveAndEnabled ) { Call( b, "Update" ); }
			}
			AudioSource.Advance( dt );
			for( int i = s_Timed.Count - 1; i >= 0; i-- )
			{
				KeyValuePair<Object, float> t = s_Timed[i];
				s_Timed[i] = new KeyValuePair<Object, float>( t.Key, t.Value - Time.deltaTime );
				if( s_Timed[i].Value <= 0.0f ) { s_Timed.RemoveAt( i ); ScheduleDestroy( t.Key, 0.0f ); }
			}
			foreach( Object o in s_Doomed.ToList() ) { DestroyNow( o ); }
			s_Doomed.Clear();
			List<KeyValuePair<string, bool>> loads = s_Loads.ToList();
			s_Loads.Clear();
			foreach( KeyValuePair<string, bool> l in loads ) { Load( l.Key, l.Value ); }
			Input.EndFrame();
		}

		/// <summary>Runs frames for the given seconds.</summary>
		public static void Run( float seconds, float dt = 1.0f / 60.0f )
		{
			for( float t = 0.0f; t < seconds; t += dt ) { Frame( dt ); }
		}

		// ---------------------------------------------------------------- lifecycle

		internal static void Register( Object o ) { s_Objects.Add( o ); }

		internal static void Added( Component c )
		{
			Behaviour b = c as Behaviour;
			if( b != null && s_Building == null && c.m_GameObject.activeInHierarchy ) { Wake( b ); }
		}

		static void Wake( Behaviour b )
		{
			if( !b.m_Awoken && !b.m_Destroyed )
			{
				b.m_Awoken = true;
				Call( b, "Awake" );
			}
			if( b.isActiveAndEnabled && !b.m_OnEnableCalled )
			{
				b.m_OnEnableCalled = true;
				Call( b, "OnEnable" );
			}
		}

		static void Sleep( Behaviour b )
		{
			if( b.m_OnEnableCalled )
			{
				b.m_OnEnableCalled = false;
				Call( b, "OnDisable" );
			}
		}

		internal static List<Behaviour> ActiveBehaviours( GameObject go )
		{
			return go.GetComponentsInChildren<Behaviour>( true ).Where( b => b.m_GameObject.activeInHierarchy ).ToList();
		}

		internal static void ActivationChanged( GameObject go, List<Behaviour> before )
		{
			if( s_Building != null && go.transform.root.gameObject.m_Scene == s_Building ) { return; }
			foreach( Behaviour b in go.GetComponentsInChildren<Behaviour>( true ) )
			{
				bool was = before.Contains( b ), now = b.m_GameObject.activeInHierarchy;
				if( !was && now ) { Wake( b ); }
				else if( was && !now ) { Sleep( b ); }
			}
		}

		internal static void EnabledChanged( Behaviour b )
		{
			if( !b.m_Awoken ) { return; }
			if( b.m_Enabled ) { Wake( b ); } else { Sleep( b ); }
		}

		static void Call( Behaviour b, string method )
		{
			MethodInfo m = FindMethod( b.GetType(), method );
			if( m == null ) { return; }
			// A message declared as an IEnumerator, such as a coroutine Start, is only invoked
			// here, which creates its iterator without running its body, while Unity runs such a
			// Start as a coroutine.
			try { m.Invoke( b, null ); }
			catch( TargetInvocationException e ) { LogException( e.InnerException ); }
		}

		internal static void LogException( Exception e )
		{
			Exceptions.Add( e );
			Print( "[exception] " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace );
		}

		// The most derived declaration wins, whatever its visibility; only the parameterless one.
		static MethodInfo FindMethod( Type type, string name )
		{
			string key = type.FullName + "." + name;
			MethodInfo m;
			if( s_Methods.TryGetValue( key, out m ) ) { return m; }
			for( Type t = type; m == null && t != null && t != typeof( MonoBehaviour ); t = t.BaseType )
			{
				m = t.GetMethod( name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null );
			}
			s_Methods[key] = m;
			return m;
		}

		// ---------------------------------------------------------------- destruction and finding

		internal static void ScheduleDestroy( Object o, float delay )
		{
			if( o.m_Destroyed ) { return; }
			if( delay > 0.0f ) { s_Timed.Add( new KeyValuePair<Object, float>( o, delay ) ); return; }
			GameObject go = o as GameObject;
			if( go != null )
			{
				foreach( Transform t in go.GetComponentsInChildren<Transform>( true ) )
				{
					t.m_GameObject.m_Doomed = true;
					t.m_GameObject.m_Components.ForEach( c => c.m_Doomed = true );
				}
			}
			o.m_Doomed = true;
			if( !s_Doomed.Contains( o ) ) { s_Doomed.Add( o ); }
		}

		static void DestroyNow( Object o )
		{
			if( o.m_Destroyed ) { return; }
			GameObject go = o as GameObject;
			Component c = o as Component;
			if( go != null )
			{
				foreach( Behaviour b in go.GetComponentsInChildren<Behaviour>( true ) ) { Sleep( b ); }
				Transform[] tree = go.GetComponentsInChildren<Transform>( true );
				List<Component> parts = tree.SelectMany( t => t.m_GameObject.m_Components ).ToList();
				// Every OnDestroy runs before anything in the tree is destroyed.
				foreach( Behaviour b in parts.OfType<Behaviour>() ) { Bury( b ); }
				foreach( Component k in parts ) { Kill( k ); }
				foreach( Transform t in tree )
				{
					t.m_GameObject.m_Destroyed = true;
					s_Objects.Remove( t.m_GameObject );
				}
				if( go.m_Transform.m_Parent != null ) { go.m_Transform.m_Parent.m_Children.Remove( go.m_Transform ); }
			}
			else if( c != null && !( c is Transform ) )
			{
				if( c is Behaviour ) { Bury( (Behaviour)c ); }
				Kill( c );
				c.m_GameObject.m_Components.Remove( c );
			}
			else if( c == null )
			{
				o.m_Destroyed = true;
			}
		}

		static void Bury( Behaviour b )
		{
			Sleep( b );
			if( b.m_Awoken ) { Call( b, "OnDestroy" ); }
		}

		static void Kill( Component c )
		{
			c.m_Destroyed = true;
			s_Objects.Remove( c );
		}

		internal static IEnumerable<Object> Find( Type type )
		{
			return s_Objects.Where( o => type.IsInstanceOfType( o ) && !o.m_Doomed && !o.m_Destroyed
				&& ( o is Component ? ( (Component)o ).m_GameObject.activeInHierarchy : o is GameObject ? ( (GameObject)o ).activeInHierarchy : true ) ).ToList();
		}

		internal static IEnumerable<GameObject> ActiveGameObjects()
		{
			return s_Objects.OfType<GameObject>().Where( g => !g.m_Doomed && g.activeInHierarchy ).ToList();
		}

		// ---------------------------------------------------------------- Instantiate

		internal static Object Clone( Object original )
		{
			GameObject src = original as GameObject ?? ( original as Component )?.gameObject;
			// Any other Object, such as a Sprite or TextAsset, comes back as the same instance
			// rather than a copy, whereas Unity's Instantiate copies such objects too.
			if( src == null ) { return original; }
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CloneTree( src, null, map );
			copy.m_Name = src.m_Name + "(Clone)";
			foreach( KeyValuePair<object, object> pair in map.ToList() )
			{
				if( pair.Key is Component && !( pair.Key is Transform ) ) { Copy( pair.Key, pair.Value, pair.Key.GetType(), map ); }
			}
			if( copy.activeInHierarchy && s_Building == null )
			{
				foreach( Behaviour b in copy.GetComponentsInChildren<Behaviour>() ) { Wake( b ); }
			}
			return (Object)map[original];
		}

		static GameObject CloneTree( GameObject src, Transform parent, Dictionary<object, object> map )
		{
			GameObject go = new GameObject( src.m_Name );
			map[src] = go;
			map[src.transform] = go.transform;
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.tag = src.tag;
			if( parent != null ) { go.transform.m_Parent = parent; parent.m_Children.Add( go.transform ); }
			go.transform.m_LocalPosition = src.transform.m_LocalPosition;
			go.transform.m_LocalScale = src.transform.m_LocalScale;
			go.transform.m_LocalEuler = src.transform.m_LocalEuler;
			foreach( Component c in src.m_Components.Where( k => !( k is Transform ) ) )
			{
				Component k = (Component)Activator.CreateInstance( c.GetType(), true );
				k.m_GameObject = go;
				go.m_Components.Add( k );
				Register( k );
				map[c] = k;
			}
			foreach( Transform child in src.transform.m_Children ) { CloneTree( child.m_GameObject, go.transform, map ); }
			return go;
		}

		// The serialized fields: public ones not [NonSerialized] and [SerializeField] ones in scripts;
		// every field but the object's identity in the engine's own components.
		static IEnumerable<FieldInfo> SerializedFields( Type type )
		{
			for( Type t = type; t != null && t != typeof( Component ) && t != typeof( object ); t = t.BaseType )
			{
				bool engine = t.Assembly == typeof( Object ).Assembly;
				foreach( FieldInfo f in t.GetFields( BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic ) )
				{
					if( f.IsNotSerialized || f.IsInitOnly || typeof( Delegate ).IsAssignableFrom( f.FieldType ) ) { continue; }
					if( engine || f.IsPublic || f.GetCustomAttribute<SerializeField>() != null ) { yield return f; }
				}
			}
		}

		static void Copy( object from, object to, Type type, Dictionary<object, object> map )
		{
			foreach( FieldInfo f in SerializedFields( type ) )
			{
				object value;
				if( Map( f.GetValue( from ), map, out value ) ) { f.SetValue( to, value ); }
			}
		}

		// As the engine's serializer does, a new component has empty lists, arrays, strings and
		// events where its fields hold none.
		internal static void InitSerialized( Component c )
		{
			foreach( FieldInfo f in SerializedFields( c.GetType() ) )
			{
				Type t = f.FieldType;
				if( f.GetValue( c ) != null ) { continue; }
				if( t == typeof( string ) ) { f.SetValue( c, "" ); }
				else if( t.IsArray ) { f.SetValue( c, Array.CreateInstance( t.GetElementType(), 0 ) ); }
				else if( ( t.IsGenericType && t.GetGenericTypeDefinition() == typeof( List<> ) ) || typeof( UnityEngine.Events.UnityEventBase ).IsAssignableFrom( t ) || t == typeof( AnimationCurve ) )
				{
					f.SetValue( c, Activator.CreateInstance( t ) );
				}
			}
		}

		static bool Map( object v, Dictionary<object, object> map, out object result )
		{
			result = v;
			if( v == null || v is string || v is Delegate || v.GetType().IsValueType ) { return true; }
			object mapped;
			if( v is Object ) { if( map.TryGetValue( v, out mapped ) ) { result = mapped; } return true; }
			Type type = v.GetType();
			if( v is Array )
			{
				Array a = (Array)v, b = Array.CreateInstance( type.GetElementType(), a.Length );
				for( int i = 0; i < a.Length; i++ ) { Map( a.GetValue( i ), map, out mapped ); b.SetValue( mapped, i ); }
				result = b;
				return true;
			}
			if( type.IsGenericType && type.GetGenericTypeDefinition() == typeof( List<> ) )
			{
				System.Collections.IList a = (System.Collections.IList)v, b = (System.Collections.IList)Activator.CreateInstance( type );
				foreach( object e in a ) { Map( e, map, out mapped ); b.Add( mapped ); }
				result = b;
				return true;
			}
			if( ( type.IsSerializable && type.Assembly != typeof( object ).Assembly ) || v is UnityEngine.Events.UnityEventBase || v is AnimationCurve )
			{
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject( type );
				for( Type t = type; t != null && t != typeof( object ); t = t.BaseType )
				{
					foreach( FieldInfo f in t.GetFields( BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic ) )
					{
						Map( f.GetValue( v ), map, out mapped );
						f.SetValue( copy, mapped );
					}
				}
				result = copy;
				return true;
			}
			return false;
		}

		// ---------------------------------------------------------------- taps and the pointer

		/// <summary>Presses and releases the pointer on an object: down, up and click.</summary>
		public static bool Tap( GameObject target ) { return Press( target ) && Release( target ); }

		public static bool Press( GameObject target ) { return Send<IPointerDownHandler>( target, "down", ( h, e ) => h.OnPointerDown( e ) ); }

		public static bool Release( GameObject target )
		{
			// The click follows every release on a hittable object, even with no earlier Press on
			// it, whereas Unity sends a click only when the pointer was pressed and released on
			// the same object.
			return Send<IPointerUpHandler>( target, "up", ( h, e ) => h.OnPointerUp( e ) )
				&& Send<IPointerClickHandler>( target, "click", ( h, e ) => h.OnPointerClick( e ) );
		}

		public static bool Leave( GameObject target ) { return Send<IPointerExitHandler>( target, "exit", ( h, e ) => h.OnPointerExit( e ) ); }

		/// <summary>Whether the engine's raycasters would hit the object.</summary>
		public static bool Hittable( GameObject go )
		{
			// Only the object's own active state and an enabled Collider2D or Graphic on it count
			// here; unlike the engine's raycasters, nothing in front of it and no camera, canvas
			// or pointer position is considered.
			return go && go.activeInHierarchy
				&& ( go.m_Components.OfType<Collider2D>().Any( c => c.enabled ) || go.m_Components.OfType<UnityEngine.UI.Graphic>().Any( g => g.enabled ) );
		}

		static bool Send<T>( GameObject target, string what, Action<T, PointerEventData> call ) where T : class
		{
			if( !Hittable( target ) )
			{
				Print( "[input] " + what + " on " + ( target ? target.name : "nothing" ) + ": nothing to hit there" );
				return false;
			}
			// The event carries only pointerEnter, and the position, button and press fields that
			// Unity's input module fills stay at their defaults.
			PointerEventData data = new PointerEventData( null ) { pointerEnter = target };
			for( Transform t = target.transform; t != null; t = t.m_Parent )
			{
				List<T> handlers = t.m_GameObject.m_Components.Where( c => c is T && ( !( c is Behaviour ) || ( (Behaviour)c ).isActiveAndEnabled ) ).Cast<T>().ToList();
				if( handlers.Count == 0 ) { continue; }
				foreach( T h in handlers )
				{
					try { call( h, data ); }
					catch( Exception e ) { LogException( e ); }
				}
				return true;
			}
			return true;
		}

		/// <summary>Presses the pointer at a screen position; Input sees it on the next frame.</summary>
		public static void PointerDown( Vector3 screen ) { Input.Down( screen ); }
		public static void PointerMove( Vector3 screen ) { Input.mousePosition = screen; }
		public static void PointerUp() { Input.Up(); }
	}
}
