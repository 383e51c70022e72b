/*
 * Every helper copies the Vector3 property out, edits one field and assigns the whole vector back,
 * because Vector3 is a struct and the property returns a copy, so assigning transform.position.x
 * directly would not compile. Set replaces the field and Add offsets it, so AddLocalPositionY(2)
 * on a local y of 1.5 leaves 3.5. SetLocalPosition and SetLocalScale write all three fields at
 * once.
 */
using UnityEngine;

/// <summary>
/// Transform helpers that set, or add to, one component of a position, scale or rotation and keep
/// the others.
/// </summary>
public static class TransformExtension
{
	public static void SetPositionX( this Transform transform, float x )
	{
		Vector3 pos = transform.position;
		pos.x = x;
		transform.position = pos;
	}

	public static void SetPositionY( this Transform transform, float y )
	{
		Vector3 pos = transform.position;
		pos.y = y;
		transform.position = pos;
	}

	public static void AddPositionY( this Transform transform, float y )
	{
		Vector3 pos = transform.position;
		pos.y += y;
		transform.position = pos;
	}

	public static void SetLocalPositionX( this Transform transform, float x )
	{
		Vector3 pos = transform.localPosition;
		pos.x = x;
		transform.localPosition = pos;
	}

	public static void SetLocalPositionY( this Transform transform, float y )
	{
		Vector3 pos = transform.localPosition;
		pos.y = y;
		transform.localPosition = pos;
	}

	public static void SetLocalPositionZ( this Transform transform, float z )
	{
		Vector3 pos = transform.localPosition;
		pos.z = z;
		transform.localPosition = pos;
	}

	public static void SetLocalPosition( this Transform transform, float x, float y, float z )
	{
		transform.localPosition = new Vector3( x, y, z );
	}

	public static void AddLocalPositionY( this Transform transform, float y )
	{
		Vector3 pos = transform.localPosition;
		pos.y += y;
		transform.localPosition = pos;
	}

	public static void SetLocalScaleX( this Transform transform, float x )
	{
		Vector3 scale = transform.localScale;
		scale.x = x;
		transform.localScale = scale;
	}

	public static void SetLocalScaleY( this Transform transform, float y )
	{
		Vector3 scale = transform.localScale;
		scale.y = y;
		transform.localScale = scale;
	}

	public static void SetLocalScale( this Transform transform, float x, float y, float z )
	{
		transform.localScale = new Vector3( x, y, z );
	}

	public static void SetEulerAnglesZ( this Transform transform, float z )
	{
		// eulerAngles is derived from the stored rotation, so the x and y written back can be an
		// equivalent form of angles set earlier rather than the same numbers, such as values from
		// 0 to 360 in place of negatives.
		Vector3 angles = transform.eulerAngles;
		angles.z = z;
		transform.eulerAngles = angles;
	}
}
