// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and transforms.
// Not the engine: nothing is drawn. A destroyed object equals null and its engine members throw;
// Destroy takes effect at the end of the frame; finding skips inactive and doomed objects, oldest
// first. See README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal static long s_NextId;
		internal long m_Id = ++s_NextId;
		internal bool m_Destroyed;		// destroyed: equals null
		internal bool m_Doomed;			// Destroy was called: finding skips it
		internal string m_Name;

		public string name
		{
			get { Component c = this as Component; return c != null && !ReferenceEquals( c.m_GameObject, null ) ? c.m_GameObject.m_Name : m_Name; }
			set { Component c = this as Component; if( c != null && !ReferenceEquals( c.m_GameObject, null ) ) { c.m_GameObject.m_Name = value; } else { m_Name = value; } }
		}

		public int GetInstanceID() { return (int)m_Id; }

		internal void Check()
		{
			if( m_Destroyed ) { throw new MissingReferenceException( "The object of type " + GetType().Name + " has been destroyed but you are still trying to access it." ); }
		}

		static bool IsNull( Object o ) { return ReferenceEquals( o, null ) || o.m_Destroyed; }
		public static bool operator ==( Object a, Object b )
		{
			if( IsNull( a ) || IsNull( b ) ) { return IsNull( a ) && IsNull( b ); }
			return ReferenceEquals( a, b );
		}
		public static bool operator !=( Object a, Object b ) { return !( a == b ); }
		public static implicit operator bool( Object o ) { return !IsNull( o ); }
		public override bool Equals( object other ) { return ( other == null || other is Object ) && this == (Object)other; }
		public override int GetHashCode() { return m_Id.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy( Object obj ) { Destroy( obj, 0.0f ); }
		public static void Destroy( Object obj, float t ) { if( obj ) { Host.ScheduleDestroy( obj, t ); } }

		public static void DontDestroyOnLoad( Object target )
		{
			GameObject go = target as GameObject ?? ( target as Component )?.gameObject;
			// Here the root of the target's hierarchy is moved to the kept scene, even when the
			// target is a child. Unity acts only on a root object or a component on one, and warns
			// otherwise.
			if( go ) { go.transform.root.gameObject.m_Scene = Host.DontDestroyScene; }
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType( typeof( T ) ); }
		public static Object FindObjectOfType( Type type ) { return Host.Find( type ).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Host.Find( typeof( T ) ).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType( Type type ) { return Host.Find( type ).ToArray(); }

		public static T Instantiate<T>( T original ) where T : Object { return (T)Host.Clone( original ); }
		public static Object Instantiate( Object original ) { return Host.Clone( original ); }
	}

	public class MissingReferenceException : SystemException
	{
		public MissingReferenceException( string message ) : base( message ) { }
	}

	public class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal string m_Scene;
		internal Transform m_Transform;

		/// <summary>
		/// Any string is accepted here. Unity throws when a tag is set that is not defined in the
		/// project.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this( "New Game Object" ) { }
		public GameObject( string name, params Type[] components )
		{
			m_Name = name;
			m_Scene = Host.SceneForNewObjects;
			Host.Register( this );
			m_Transform = (Transform)AddComponent( typeof( Transform ) );
			foreach( Type t in components ) { AddComponent( t ); }
		}

		public Transform transform { get { Check(); return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { Check(); return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get { Check(); return m_ActiveSelf && ( m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy ); }
		}

		public void SetActive( bool value )
		{
			Check();
			if( m_ActiveSelf == value ) { return; }
			List<Behaviour> before = Host.ActiveBehaviours( this );
			m_ActiveSelf = value;
			Host.ActivationChanged( this, before );
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent( typeof( T ) ); }
		public Component AddComponent( Type type )
		{
			Component c = (Component)Activator.CreateInstance( type, true );
			c.m_GameObject = this;
			Host.InitSerialized( c );
			m_Components.Add( c );
			Host.Register( c );
			Host.Added( c );
			return c;
		}

		public T GetComponent<T>() { Check(); return m_Components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent( Type type ) { Check(); return m_Components.FirstOrDefault( c => type.IsInstanceOfType( c ) ); }
		public T[] GetComponents<T>() { Check(); return m_Components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>( bool includeInactive = false ) { return GetComponentsInChildren<T>( includeInactive ).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>( bool includeInactive = false )
		{
			Check();
			List<T> list = new List<T>();
			Collect( this, includeInactive, list );
			return list.ToArray();
		}
		static void Collect<T>( GameObject go, bool includeInactive, List<T> list )
		{
			if( !includeInactive && !go.activeInHierarchy ) { return; }
			list.AddRange( go.m_Components.OfType<T>() );
			foreach( Transform child in go.m_Transform.m_Children.ToArray() ) { Collect( child.m_GameObject, includeInactive, list ); }
		}

		/// <summary>
		/// Only whole names match here. Unity also reads a name that contains a slash as a path
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find( string name ) { return Host.ActiveGameObjects().FirstOrDefault( g => g.m_Name == name ); }
		public static GameObject FindGameObjectWithTag( string tag ) { return Host.ActiveGameObjects().FirstOrDefault( g => g.tag == tag ); }
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject { get { Check(); return m_GameObject; } }
		public Transform transform { get { Check(); return m_GameObject.transform; } }
		/// <summary>
		/// tag and CompareTag skip Check, so they still answer on a destroyed component, where
		/// Unity throws MissingReferenceException.
		/// </summary>
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		public bool CompareTag( string t ) { return m_GameObject.tag == t; }
		public T GetComponent<T>() { Check(); return m_GameObject.GetComponent<T>(); }
		public Component GetComponent( Type type ) { Check(); return m_GameObject.GetComponent( type ); }
		public T[] GetComponents<T>() { Check(); return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>( bool includeInactive = false ) { Check(); return m_GameObject.GetComponentInChildren<T>( includeInactive ); }
		public T[] GetComponentsInChildren<T>( bool includeInactive = false ) { Check(); return m_GameObject.GetComponentsInChildren<T>( includeInactive ); }
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool m_Awoken;
		[NonSerialized] internal bool m_Started;
		[NonSerialized] internal bool m_OnEnableCalled;
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if( m_Enabled == value ) { return; }
				m_Enabled = value;
				Host.EnabledChanged( this );
			}
		}
		public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour { }

	public class ScriptableObject : Object { }

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Vector3 m_LocalEuler;

		public Transform parent { get { return m_Parent; } set { SetParent( value ); } }
		public Transform root { get { Transform t = this; while( t.m_Parent != null ) { t = t.m_Parent; } return t; } }
		public int childCount { get { return m_Children.Count; } }
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale( m_Parent.lossyScale, m_LocalScale ); } }
		public Vector3 position
		{
			// The parent's rotation is ignored here, and the local offset is only scaled. Unity
			// also turns the offset by the parent's rotation.
			get { return m_Parent == null ? m_LocalPosition : m_Parent.position + Vector3.Scale( m_Parent.lossyScale, m_LocalPosition ); }
			set { m_LocalPosition = m_Parent == null ? value : Vector3.Unscale( value - m_Parent.position, m_Parent.lossyScale ); }
		}
		public Vector3 eulerAngles
		{
			// Angles are added axis by axis. Unity composes rotations, so the two agree only when
			// the parent is unturned or every turn is about the same axis.
			get { return m_Parent == null ? m_LocalEuler : m_Parent.eulerAngles + m_LocalEuler; }
			set { m_LocalEuler = m_Parent == null ? value : value - m_Parent.eulerAngles; }
		}

		public void SetParent( Transform p ) { SetParent( p, true ); }
		public void SetParent( Transform p, bool worldPositionStays )
		{
			Vector3 pos = position, scale = lossyScale, euler = eulerAngles;
			List<Behaviour> before = Host.ActiveBehaviours( m_GameObject );
			if( m_Parent != null ) { m_Parent.m_Children.Remove( this ); }
			m_Parent = p;
			if( p != null ) { p.m_Children.Add( this ); }
			if( worldPositionStays )
			{
				position = pos;
				eulerAngles = euler;
				m_LocalScale = p == null ? scale : Vector3.Unscale( scale, p.lossyScale );
			}
			Host.ActivationChanged( m_GameObject, before );
		}
	}
}
