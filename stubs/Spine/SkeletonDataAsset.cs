// Stand-in for spine-unity (not here): SkeletonDataAsset, here a component of a prefab holding placeholder skeleton data.
// Placeholder skeleton data is prefab data (format at the top of stubs/UnityEngine/Resources.cs): one prefab a skeleton, carrying a
// SkeletonDataAsset, e.g. in src/Assets/Resources/Spine/Skeletons.prefab.json:
//   [ { "name": "SlimePet", "components": { "SkeletonDataAsset": {
//         "skins": ["Human", "Elf", "Orc"],
//         "animations": [
//           { "name": "Idle", "duration": 1 },
//           { "name": "Attack", "duration": 0.6, "events": [ { "name": "OnHitAnimation", "time": 0.3 },
//                                                            { "name": "OnEventAnimation", "time": 0.5, "string": "DashStart", "int": 150 } ] } ] } } } ]
// Durations and times are in seconds. Every skeleton has the skin "default". An event's name is the game's SendMessage method
// (OnHitAnimation, OnEventAnimation, ...); "string" (default "") and "int" (default 0) are what the handlers read.
// Bones are not listed: a bone is the child transform of that name under the skeleton's object, made there if missing.
// A SkeletonAnimation links its data as "skeletonDataAsset": "@Spine/SlimePet"; Resources.Load<SkeletonDataAsset>("SlimePet")
// (ObjectPool.GetResource) finds it by the bare name, so give skeletons names no other prefab has.
using System;
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonDataAsset : Component
	{
		[Serializable]
		public class AnimationData
		{
			public string name;
			public float duration;
			public EventKey[] events;
		}

		[Serializable]
		public class EventKey
		{
			public string name, @string;
			public float time;
			public int @int;
		}

		public string[] skins;
		public AnimationData[] animations;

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
			foreach (var skin in skins ?? new string[0])
				if (data.FindSkin(skin) == null)
					data.Skins.Add(new Skin { Name = skin });
			foreach (var a in animations ?? new AnimationData[0])
			{
				var animation = new Animation { Name = a.name, Duration = a.duration };
				foreach (var key in a.events ?? new EventKey[0])
				{
					var eventData = data.FindEvent(key.name);
					if (eventData == null)
						data.Events.Add(eventData = new EventData { Name = key.name });
					animation.events.Add(new Event { Data = eventData, String = key.@string ?? "", Int = key.@int, time = key.time });
				}
				data.Animations.Add(animation);
			}
			return data;
		}
	}
}
