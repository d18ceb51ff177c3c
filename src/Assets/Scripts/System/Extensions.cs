using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using DG.Tweening;
using TMPro;
using UnityEngine;

// The game's extension methods, also called as Extensions.X(...).
public static class Extensions
{
	// string

	// the enum value of that name; default (None) when there is none
	public static T TryParse<T>(this string value) where T : struct
	{
		T result;
		return Enum.TryParse(value, out result) ? result : default(T);
	}

	public static bool TryParse<T>(this string value, ref T result) where T : struct
	{
		return Enum.TryParse(value, out result);
	}

	public static int ToInt(this string value)
	{
		return (int)toNumber(value);
	}

	public static float ToFloat(this string value)
	{
		return (float)toNumber(value);
	}

	// 0 when it is no number; reads ToGold and ToDollar texts back
	static double toNumber(string value)
	{
		double number;
		return double.TryParse(value?.Replace(",", string.Empty).TrimStart('$'), NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0;
	}

	// category: none (species, class, tabs), "Item", "SkillName", "SkillContent" or "Option"
	public static string ToLocalize(this string key, string category = null)
	{
		return T.Get(category ?? "Name", key);
	}

	public static string ToLocalize(this Enum value, string category = null)
	{
		return value.ToString().ToLocalize(category);
	}

	// "BlueSlime" gives "Blue Slime", "HPRecovery" "HP Recovery"
	public static string UpperToSpace(this string value)
	{
		return Regex.Replace(value, "(?<=[a-z])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
	}

	// int

	public static string ToGold(this int value)
	{
		return value.ToString("N0", CultureInfo.InvariantCulture);
	}

	public static string ToDollar(this int value)
	{
		return "$" + value.ToGold();
	}

	// Transform

	public static void SetLocalX(this Transform transform, float x)
	{
		var position = transform.localPosition;
		position.x = x;
		transform.localPosition = position;
	}

	public static void SetLocalY(this Transform transform, float y)
	{
		var position = transform.localPosition;
		position.y = y;
		transform.localPosition = position;
	}

	public static void SetWorldX(this Transform transform, float x)
	{
		var position = transform.position;
		position.x = x;
		transform.position = position;
	}

	public static void SetWorldY(this Transform transform, float y)
	{
		var position = transform.position;
		position.y = y;
		transform.position = position;
	}

	public static void SetRotationY(this Transform transform, float y)
	{
		var angles = transform.localEulerAngles;
		angles.y = y;
		transform.localEulerAngles = angles;
	}

	public static void SetRotationZ(this Transform transform, float z)
	{
		var angles = transform.localEulerAngles;
		angles.z = z;
		transform.localEulerAngles = angles;
	}

	public static void SetScaleY(this Transform transform, float y)
	{
		var scale = transform.localScale;
		scale.y = y;
		transform.localScale = scale;
	}

	// turns z toward the direction, plus offset degrees
	public static void LookAtDirection2D(this Transform transform, Vector3 direction, float offset = 0f)
	{
		var angles = transform.eulerAngles;
		angles.z = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg + offset;
		transform.eulerAngles = angles;
	}

	// the first descendant of that name, or null
	public static Transform FindInChildren(this Transform transform, string name)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			var child = transform.GetChild(i);
			if (child.name == name)
				return child;
			child = child.FindInChildren(name);
			if (child != null)
				return child;
		}
		return null;
	}

	public static T FindInChildren<T>(this Transform transform)
	{
		return transform.GetComponentInChildren<T>(true);
	}

	// null when none is found
	public static T[] FindAllInChildren<T>(this Transform transform, bool includeInactive = false)
	{
		var found = transform.GetComponentsInChildren<T>(includeInactive);
		return found.Length == 0 ? null : found;
	}

	public static bool IsEnabled(this Transform transform)
	{
		return transform.gameObject.activeSelf;
	}

	// GameObject and Component

	public static void Enable(this GameObject gameObject)
	{
		gameObject.SetActive(true);
	}

	public static void Disable(this GameObject gameObject)
	{
		gameObject.SetActive(false);
	}

	public static void Enable(this Component component)
	{
		component.gameObject.SetActive(true);
	}

	public static void Disable(this Component component)
	{
		component.gameObject.SetActive(false);
	}

	public static void SetActive(this Component component, bool active)
	{
		component.gameObject.SetActive(active);
	}

	// the component, added when missing
	public static T AttachComponent<T>(this GameObject gameObject) where T : Component
	{
		var component = gameObject.GetComponent<T>();
		return component != null ? component : gameObject.AddComponent<T>();
	}

	public static T AttachComponent<T>(this Component component) where T : Component
	{
		return component.gameObject.AttachComponent<T>();
	}

	public static void DetachComponent<T>(this GameObject gameObject) where T : Component
	{
		var component = gameObject.GetComponent<T>();
		if (component != null)
			UnityEngine.Object.Destroy(component);
	}

	// TextMeshPro

	public static void SetAlpha(this TMP_Text text, float alpha)
	{
		var color = text.color;
		color.a = alpha;
		text.color = color;
	}

	public static void SetText(this TMP_Text text, int value)
	{
		text.SetText(value.ToString());
	}

	public static void SetText(this TMP_Text text, float value)
	{
		text.SetText(value.ToString());
	}

	public static void SetText(this TMP_Text text, char value)
	{
		text.SetText(value.ToString());
	}

	public static void SetColor(this TMP_Text text, int r, int g, int b, int a = 255)
	{
		text.color = new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	// tk2d

	public static void SetAlpha(this tk2dBaseSprite sprite, float alpha)
	{
		var color = sprite.color;
		color.a = alpha;
		sprite.color = color;
	}

	public static void SetColor(this tk2dBaseSprite sprite, int r, int g, int b, int a = 255)
	{
		sprite.color = new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	// sets the sprite, then scales it so that its larger side is fitPixels
	public static void SetSprite(this tk2dBaseSprite sprite, int spriteId, int fitPixels)
	{
		sprite.SetSprite(spriteId);
		var size = sprite.GetSize();
		var side = Mathf.Max(size.x, size.y);
		if (side > 0f)
			sprite.scale = Vector3.one * (fitPixels / side);
	}

	// the sprite's own size in pixels
	public static Vector2 GetSize(this tk2dBaseSprite sprite)
	{
		var definition = sprite.CurrentSprite;
		var size = definition.GetUntrimmedBounds().size;
		return new Vector2(size.x / definition.texelSize.x, size.y / definition.texelSize.y);
	}

	// scales the sprite to that world size
	public static void SetSize(this tk2dBaseSprite sprite, Vector2 size)
	{
		var own = sprite.CurrentSprite.GetUntrimmedBounds().size;
		sprite.scale = new Vector3(size.x / own.x, size.y / own.y, 1f);
	}

	// blinks count times, interval seconds a fade, then calls done
	public static void PingPongAlpha(this tk2dBaseSprite sprite, int count, Action done, float interval, float minAlpha)
	{
		pingPongAlpha(sprite.gameObject, alpha => sprite.SetAlpha(alpha), count, done, interval, minAlpha);
	}

	public static void PingPongAlpha(this UIGroup group, int count, Action done, float interval, float minAlpha)
	{
		pingPongAlpha(group.gameObject, alpha => group.Alpha = alpha, count, done, interval, minAlpha);
	}

	public static void PingPongAlpha(this Spine.Unity.SkeletonAnimation animation, int count, Action done, float interval, float minAlpha)
	{
		pingPongAlpha(animation.gameObject, alpha => animation.Skeleton.A = alpha, count, done, interval, minAlpha);
	}

	static void pingPongAlpha(GameObject id, DOSetter<float> setter, int count, Action done, float interval, float minAlpha)
	{
		DOTween.To(setter, 1f, minAlpha, interval).SetLoops(count * 2, LoopType.Yoyo).SetId(id).OnComplete(() => done());
	}

	// Spine: track 0 plays, track 1 queues

	// force restarts the animation when it is already playing; one that has played to its end starts again
	public static void Play(this Spine.Unity.SkeletonAnimation animation, string name, bool loop = false, bool force = false)
	{
		var current = animation.state.GetCurrent(0);
		if (force || current == null || current.Animation.Name != name || !current.Loop && current.Animation.Duration <= current.Time)
			animation.state.SetAnimation(0, name, loop);
	}

	// now starts it at once instead of after the current one; nothing when it is already playing
	public static void AddAnimation(this Spine.Unity.SkeletonAnimation animation, string name, bool loop, float delay = 0f, bool now = false)
	{
		var current = animation.state.GetCurrent(1);
		if (current != null && current.Animation.Name == name)
			return;
		if (now)
			animation.state.SetAnimation(1, name, loop);
		else
			animation.state.AddAnimation(1, name, loop, delay);
	}

	public static bool HasAnimation(this Spine.Unity.SkeletonAnimation animation, string name)
	{
		return animation.Skeleton.Data.FindAnimation(name) != null;
	}

	public static bool IsPlaying(this Spine.Unity.SkeletonAnimation animation, string name)
	{
		for (int track = 0; track < 2; track++)
		{
			var current = animation.state.GetCurrent(track);
			if (current != null && current.Animation.Name == name)
				return true;
		}
		return false;
	}

	public static void ResetBone(this Spine.Unity.SkeletonAnimation animation)
	{
		animation.Skeleton.SetToSetupPose();
	}

	// Physics 2D: the collider's own shape cast in place

	public static RaycastHit2D Cast(this Collider2D collider, int mask)
	{
		var hits = collider.CastAll(mask);
		return hits.Length > 0 ? hits[0] : new RaycastHit2D();
	}

	public static RaycastHit2D[] CastAll(this Collider2D collider, int mask)
	{
		var box = collider as BoxCollider2D;
		var half = box != null ? box.size / 2 : Vector2.one * ((CircleCollider2D)collider).radius;
		var transform = collider.transform;
		Vector2 center = transform.TransformPoint(collider.offset);
		Vector2 x = (Vector2)transform.TransformPoint(collider.offset + new Vector2(half.x, 0)) - center;
		Vector2 y = (Vector2)transform.TransformPoint(collider.offset + new Vector2(0, half.y)) - center;
		if (x.magnitude < y.magnitude)
		{
			var swap = x;
			x = y;
			y = swap;
		}
		// the circle of the half width swept along the length, from one end to the other
		float length = x.magnitude - y.magnitude;
		return Physics2D.CircleCastAll(center - x.normalized * length, y.magnitude, x, 2 * length, mask);
	}

	// vectors

	public static float DistanceX(this Vector3 from, Vector3 to)
	{
		return Mathf.Abs(from.x - to.x);
	}

	public static float Distance2D(this Vector3 from, Vector3 to)
	{
		return Vector2.Distance(from, to);
	}

	public static Vector2 ToVector2(this Vector3 value)
	{
		return value;
	}

	public static Vector3 ToVector3(this Vector2 value)
	{
		return value;
	}

	// List

	public static void Shuffle<T>(this List<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = MathUtil.random(0, i);
			var swap = list[i];
			list[i] = list[j];
			list[j] = swap;
		}
	}
}
