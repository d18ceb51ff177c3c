// Stand-in for spine-unity (not here): SkeletonDataAsset, a ScriptableObject read from placeholder skeleton data.
// Resources.Load<SkeletonDataAsset>("SlimePet") (ObjectPool.GetResource) gives the asset named SlimePet; a prefab links one by name,
// "skeletonDataAsset": "SlimePet" (format at the top of stubs/UnityEngine/Resources.cs).
// Placeholder skeleton data: one JSON file a skeleton, src/Assets/Resources/Spine/<asset name>.json:
//   { "skins": ["Human", "Elf", "Orc"],
//     "animations": {
//       "Idle": { "duration": 1 },
//       "Attack": { "duration": 0.6, "events": [ { "name": "OnHitAnimation", "time": 0.3 },
//                                                { "name": "OnEventAnimation", "time": 0.5, "string": "DashStart", "int": 150 } ] } } }
// Every skeleton has the skin "default". An event's name is the game's SendMessage method (OnHitAnimation, OnEventAnimation, ...);
// "string" (default "") and "int" (default 0) are what the handlers read. Durations are in seconds.
// An animation may show bounding boxes for a while: "boxes": { "MonsterWeapon": [0.35, 0.5] } attaches the box of the slot
// MonsterWeapon from 0.35 s to 0.5 s (a BoundingBoxFollower of that slot has its collider on only then).
// Bones are not listed: a bone is the child transform of that name under the skeleton's object, made there if missing.
// An asset named after no file has no animations and only the default skin. Reset() parses it again.
using System.Text.Json;
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonDataAsset : ScriptableObject
	{
		SkeletonData data;

		public void Reset()
		{
			data = null;
		}

		public SkeletonData GetSkeletonData()
		{
			if (data != null)
				return data;
			data = new SkeletonData();
			var text = Resources.Load<TextAsset>("Spine/" + name);
			if (text == null)
				return data;
			using (var json = JsonDocument.Parse(text.text))
			{
				JsonElement skins, animations, events, boxes;
				if (json.RootElement.TryGetProperty("skins", out skins))
					foreach (var skin in skins.EnumerateArray())
						if (data.FindSkin(skin.GetString()) == null)
							data.Skins.Add(new Skin { Name = skin.GetString() });
				if (json.RootElement.TryGetProperty("animations", out animations))
					foreach (var a in animations.EnumerateObject())
					{
						var animation = new Animation { Name = a.Name, Duration = Number(a.Value, "duration") };
						if (a.Value.TryGetProperty("events", out events))
							foreach (var e in events.EnumerateArray())
								animation.events.Add(ReadEvent(e));
						if (a.Value.TryGetProperty("boxes", out boxes))
							foreach (var b in boxes.EnumerateObject())
								animation.boxes[b.Name] = new[] { b.Value[0].GetSingle(), b.Value[1].GetSingle() };
						data.Animations.Add(animation);
					}
			}
			return data;
		}

		Event ReadEvent(JsonElement e)
		{
			string eventName = e.GetProperty("name").GetString();
			var eventData = data.FindEvent(eventName);
			if (eventData == null)
				data.Events.Add(eventData = new EventData { Name = eventName });
			JsonElement s;
			return new Event
			{
				Data = eventData,
				time = Number(e, "time"),
				String = e.TryGetProperty("string", out s) ? s.GetString() : "",
				Int = (int)Number(e, "int")
			};
		}

		static float Number(JsonElement e, string key)
		{
			JsonElement value;
			return e.TryGetProperty(key, out value) ? value.GetSingle() : 0f;
		}
	}
}
