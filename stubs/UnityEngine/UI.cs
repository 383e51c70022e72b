// Stand-in for the Unity engine's UI, events, event system and scene manager
// (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems, UnityEngine.SceneManagement).
// Not the engine; see README.md.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>( T0 arg0 );
	public delegate void UnityAction<T0, T1>( T0 arg0, T1 arg1 );

	/// <summary>Listeners, called in the order they were added.</summary>
	public abstract class UnityEventBase
	{
		internal List<Delegate> m_Listeners = new List<Delegate>();
		public void RemoveAllListeners() { m_Listeners.Clear(); }
		protected void Call( params object[] args )
		{
			foreach( Delegate d in m_Listeners.ToArray() ) { d.DynamicInvoke( args ); }
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener( UnityAction call ) { m_Listeners.Add( call ); }
		public void RemoveListener( UnityAction call ) { m_Listeners.Remove( call ); }
		public void Invoke() { foreach( UnityAction a in m_Listeners.ToArray() ) { a(); } }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener( UnityAction<T0> call ) { m_Listeners.Add( call ); }
		public void RemoveListener( UnityAction<T0> call ) { m_Listeners.Remove( call ); }
		public void Invoke( T0 arg0 ) { foreach( UnityAction<T0> a in m_Listeners.ToArray() ) { a( arg0 ); } }
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener( UnityAction<T0, T1> call ) { m_Listeners.Add( call ); }
		public void RemoveListener( UnityAction<T0, T1> call ) { m_Listeners.Remove( call ); }
		public void Invoke( T0 arg0, T1 arg1 ) { foreach( UnityAction<T0, T1> a in m_Listeners.ToArray() ) { a( arg0, arg1 ); } }
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour { }

	public class BaseEventData
	{
		/// <summary>
		/// The event system argument is dropped here. Unity keeps it for the event's selected
		/// object and input module.
		/// </summary>
		public BaseEventData( EventSystem eventSystem ) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData( EventSystem eventSystem ) : base( eventSystem ) { }
		/// <summary>The object under the pointer: the one tapped.</summary>
		public GameObject pointerEnter;
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick( PointerEventData eventData ); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown( PointerEventData eventData ); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp( PointerEventData eventData ); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit( PointerEventData eventData ); }

	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	/// <summary>A UI graphic: taps hit it.</summary>
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		/// <summary>The sprite's texture, or a white texture without a sprite.</summary>
		public Texture mainTexture { get { return sprite != null ? (Texture)sprite.texture : Texture2D.whiteTexture; } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
		public float planeDistance = 100.0f;
		public int sortingOrder;
	}

	public struct SpriteState
	{
		public Sprite pressedSprite { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public SpriteState spriteState;
	}

	/// <summary>Invokes onClick when tapped, while interactable and enabled.</summary>
	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public void OnPointerClick( PointerEventData eventData )
		{
			if( IsActive() && interactable )
			{
				Host.Print( "[button] " + name );
				onClick.Invoke();
			}
		}
	}

	/// <summary>A value from 0 to 1; a change raises onValueChanged.</summary>
	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		float m_Value;

		public float value
		{
			get { return m_Value; }
			set
			{
				// The range is fixed at 0 to 1 here. Unity clamps to the slider's minValue and
				// maxValue, which only default to that range, and rounds when wholeNumbers is set.
				float v = Mathf.Clamp01( value );
				if( v == m_Value ) { return; }
				m_Value = v;
				onValueChanged.Invoke( v );
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	/// <summary>Loads take effect at the end of the frame, through the builders the host registered.</summary>
	public static class SceneManager
	{
		public static void LoadScene( string sceneName, LoadSceneMode mode = LoadSceneMode.Single ) { Host.RequestLoad( sceneName, mode == LoadSceneMode.Additive ); }
		public static void LoadScene( int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single ) { LoadScene( Host.SceneName( sceneBuildIndex ), mode ); }
		/// <summary>
		/// The returned operation holds no state here. Unity's reports isDone and progress while
		/// the unload runs.
		/// </summary>
		public static AsyncOperation UnloadSceneAsync( string sceneName ) { Host.Unload( sceneName ); return new AsyncOperation(); }
	}
}

namespace UnityEngine
{
	public class AsyncOperation { }
}
