/*
 * Runs the startup loading screen. Start launches one coroutine that initializes game data, loads
 * the Game scene additively, warms the object pool from resource folders and pooled copies, and
 * pre-activates UI children, then destroys this object. Each stage is a nested coroutine with its
 * own share of the bar, and the shares add up to 1.0. The shared currentPercent field holds the
 * total of finished stages, and each stage draws its progress on top of it. The static Loading
 * flag is true for the whole sequence and false only once it ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Splash : MonoBehaviour {

    public UIGauge loadingBar;
    public PlayerSkin skin;

    static public bool Loading = true;
    /// <summary>
    /// Bar fraction covered by all finished stages; each stage adds its share here when it ends.
    /// </summary>
    float currentPercent = 0;

	/// <summary>
	/// StartCoroutine runs the loader up to its first yield before returning, so Loading is already
	/// true and the bar is at zero when the skin class is set.
	/// </summary>
	void Start () {
        StartCoroutine(coLoadGameScene());

        skin.Class = Unit.Class.Wizard;
	}

    IEnumerator coLoadGameScene() {
        Loading = true;

        loadingBar.set(0);
        yield return null;
        loadingBar.set(0.025f);
        yield return null;
        Init.init();
        currentPercent = 0.025f;
        yield return null;
        yield return StartCoroutine(coLoadScene(0.075f, "Game"));

        // Audio stays muted from here to the end of the sequence, which covers the LevelUP effect
        // shown below.
        AudioListener.volume = 0;

        yield return StartCoroutine(coLoadAssets(0.20f, "Effects"));
        yield return StartCoroutine(coLoadAssets(0.15f, "Monsters"));
        yield return StartCoroutine(coPoolAsset(0.05f, "Gold", 20));
        yield return StartCoroutine(coLoadAssets(0.1f, "SkillTree"));
        yield return StartCoroutine(coLoadAssets(0.15f, "Weapons"));
        yield return StartCoroutine(coLoadAssets(0.01f, "UI"));
        yield return StartCoroutine(coPoolAsset(0.04f, "UIHudText", 20));
        yield return StartCoroutine(coLoadUI(0.17f, "UI"));
        
        ObjectPool.Obtain("LevelUP").GetComponent<LevelUPEffect>().show();

        // Each map is obtained once and released straight back, so an instance exists in the pool
        // for later.
        List<GameObject> dummyMaps = new List<GameObject>();
        WorldInfo.Waves dummy = WorldInfo.Get("1").Clone();
        yield return StartCoroutine(coLoadString(0.03f, (mapName) =>
        {
            dummyMaps.Add(ObjectPool.Obtain(mapName));
        }, "Plain01", "Desert01", "Mountain01"));

        for (int i = 0; i < dummyMaps.Count; ++i) {
            ObjectPool.Release(dummyMaps[i]);
        }
        dummyMaps.Clear();
        GC.Collect();

        // Destroy takes effect at the end of the frame, so the two lines after it still run in
        // this step.
        UnityEngine.Object.Destroy(gameObject);

        AudioListener.volume = 1;
        Loading = false;
    }

    /// <summary>
    /// Touches every asset under a Resources folder through the pool. yieldCount is the object
    /// count divided by percent*100, truncated. With 100 objects and percent 0.20, the bar gains
    /// 0.01 about every 5 objects. With fewer objects than percent*100, yieldCount is 0 and the
    /// loop yields after every object.
    /// </summary>
    IEnumerator coLoadAssets(float percent, string path) {
        var objs = Resources.LoadAll(path);
        int yieldCount = (int)(objs.Length / (percent * 100));
        float percentValue = 0;
        int count = 0;

        for (int i = 0; i < objs.Length; ++i) {
            ObjectPool.Touch(objs[i].name);

            ++count;
            if (yieldCount <= count) {
                count = 0;
                percentValue += 0.01f;
                // The in-stage gain is capped one step below the stage's share and the total is
                // capped at 0.99, so the bar reaches the end of the stage only at the final set
                // below.
                loadingBar.set(Mathf.Min(currentPercent + Mathf.Min(percentValue, percent - 0.01f), 0.99f));
                yield return null;
            }
        }

        currentPercent += percent;
        loadingBar.set(currentPercent);
    }

    IEnumerator coPoolAsset(float percent, string objectName, int count) {
        List<GameObject> tempList = new List<GameObject>();

        int yieldCount = (int)(count / (percent * 100));
        float percentValue = 0;
        int _count= 0;
        for (int i = 0; i < count; ++i) {
            tempList.Add(ObjectPool.Obtain(objectName));

            ++_count;
            if (yieldCount <= _count) {
                _count= 0;
                percentValue += 0.01f;
                loadingBar.set(Mathf.Min(currentPercent + Mathf.Min(percentValue, percent - 0.01f), 0.99f));
                yield return null;
            }
        }
        for (int i = 0; i < tempList.Count; ++i) {
            ObjectPool.Release(tempList[i]);
        }

        currentPercent += percent;
        loadingBar.set(currentPercent);
    }

    IEnumerator coLoadScene(float percent, string name) {
        var async = Application.LoadLevelAdditiveAsync("Game");
        while (!async.isDone) {
            loadingBar.set(currentPercent + async.progress * percent);
            yield return null;
        }
        currentPercent += percent;
        loadingBar.set(currentPercent, false);
        yield return null;
    }

    IEnumerator coLoadString(float percent, Action<string> onUpdate, params string[] strs) {
        int yieldCount = (int)(strs.Length / (percent * 100));
        float percentValue = 0;
        int count = 0;

        for (int i = 0; i < strs.Length; ++i) {
            onUpdate(strs[i]);

            ++count;
            if (yieldCount <= count) {
                count = 0;
                percentValue += 0.01f;
                loadingBar.set(Mathf.Min(currentPercent + Mathf.Min(percentValue, percent - 0.01f), 0.99f));
                yield return null;
            }
        }
        yield return null;
        currentPercent += percent;
        loadingBar.set(currentPercent);
    }

    /// <summary>
    /// Walks the direct children of the object found by name. Children that start inactive get
    /// Enable then Disable, and active ones are left as they are. If no object has that name, no
    /// child is touched and currentPercent does not advance.
    /// </summary>
    IEnumerator coLoadUI(float percent, string UIRootName) {
        var go = GameObject.Find(UIRootName);
        if (go != null) {
            Transform uiTransform = go.transform;
            int childCount = go.transform.childCount;
            int yieldCount = (int)(childCount / (percent * 100));
            float percentValue = 0;
            int count = 0;

            for (int i = 0; i < childCount; ++i) {
                bool originEnable = uiTransform.GetChild(i).gameObject.activeSelf;
                if (!originEnable) {
                    uiTransform.GetChild(i).Enable();
                    uiTransform.GetChild(i).Disable();
                }

                ++count;
                if (yieldCount <= count) {
                    count = 0;
                    percentValue += 0.01f;
                    loadingBar.set(Mathf.Min(currentPercent + Mathf.Min(percentValue, percent - 0.01f), 0.99f));
                    yield return null;
                }
            }

            currentPercent += percent;
            loadingBar.set(currentPercent);
        }
    }
}
