using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The host's part: stands in for an animation clip that calls an animation event at its end.
/// While its Animator is enabled and active it counts the clip's length, then calls the event once;
/// with a trigger it waits for that trigger instead, and fires each time the trigger is set. The
/// event is an action, or a function that, as the engine does, every script on the clip's object
/// with that name receives, whatever its visibility.
/// </summary>
public class ClipEvent : MonoBehaviour
{
	public Animator m_Animator;
	public float m_Length = 1.0f;
	public string m_Trigger;
	public UnityAction m_Event;
	public string m_Function;

	private float m_Time;
	private bool m_IsFired;

	void Update()
	{
		if( m_IsFired || !m_Animator.isActiveAndEnabled || ( m_Trigger != null && !m_Animator.GetBool( m_Trigger ) ) )
		{
			return;
		}
		m_Time += Time.deltaTime;
		if( m_Time >= m_Length )
		{
			m_Time = 0.0f;
			if( m_Trigger != null )
			{
				m_Animator.ResetTrigger( m_Trigger );
			}
			else
			{
				m_IsFired = true;
			}
			if( m_Event != null )
			{
				m_Event();
			}
			else
			{
				Send( gameObject, m_Function );
			}
		}
	}

	/// <summary>Calls an animation event's function on every script of the object that has it.</summary>
	public static void Send( GameObject target, string function )
	{
		foreach( MonoBehaviour script in target.GetComponents<MonoBehaviour>() )
		{
			for( System.Type t = script.GetType(); t != typeof( MonoBehaviour ); t = t.BaseType )
			{
				MethodInfo m = t.GetMethod( function, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null );
				if( m != null )
				{
					m.Invoke( script, null );
					break;
				}
			}
		}
	}

	/// <summary>Puts a clip on an animator's object.</summary>
	public static ClipEvent Add( Animator animator, float length, string function )
	{
		ClipEvent clip = Add( animator, length, (UnityAction)null );
		clip.m_Function = function;
		return clip;
	}

	public static ClipEvent Add( Animator animator, float length, UnityAction ev, string trigger = null )
	{
		ClipEvent clip = animator.gameObject.AddComponent<ClipEvent>();
		clip.m_Animator = animator;
		clip.m_Length = length;
		clip.m_Event = ev;
		clip.m_Trigger = trigger;
		return clip;
	}
}
