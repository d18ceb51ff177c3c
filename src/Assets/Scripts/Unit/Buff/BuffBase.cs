/// <summary>
/// Base for pooled, timed effects on a Unit. AwakePoolItem resets the fields and restarts coUpdate,
/// and the caller then supplies target, code, value and duration through set. coUpdate waits one
/// frame and calls onStart. It then lowers leftTime every 0.05 s, skipping paused time, and fires
/// onUpdateTick once per tickTime. On expiry it calls onComplete, which removes the buff from the
/// target. FixedUpdate calls onUpdate only after onStart has run. Unset options read as 0.
/// </summary>
public class BuffBase : UnityEngine.MonoBehaviour, IPoolItem {
    protected Buff code;
    protected EncFloat value;
    protected EncFloat leftTime;
    protected Unit target;
    protected float tickTime;
    private bool _started;
    protected System.Collections.Generic.Dictionary<Option, float> options = new System.Collections.Generic.Dictionary<Option, float>();

    public BuffBase() {
    }

    public void AwakePoolItem() {
        leftTime = 0f;
        value = 0f;
        code = Buff.None;
        tickTime = 1f;
        base.StopCoroutine("coUpdate");
        base.StartCoroutine("coUpdate");
        _started = false;
        options.Clear();
    }

    public void OnReleasePoolItem() {
    }

    public float this[Option option] {
        get {
            if (options.ContainsKey(option)) {
                return options[option];
            }
            return 0f;
        }
    }

    private void FixedUpdate() {
        if (_started) {
            onUpdate();
        }
    }

    private System.Collections.IEnumerator coUpdate() {
        // This one-frame wait lets set and setOption run after AwakePoolItem, before onStart reads
        // target and options.
        yield return null;
        onStart();
        _started = true;
        float time = 0f;
        while (true) {
            yield return new UnityEngine.WaitForSeconds(0.05f);
            while (GameMap.Pause) {
                yield return null;
            }
            leftTime = UnityEngine.Mathf.Max(0f, leftTime - 0.05f);
            if (leftTime <= 0f) {
                onComplete();
                break;
            }
            time += 0.05f;
            if (time >= tickTime) {
                // The remainder is kept, so with tickTime 0.1 and 0.05 steps a tick lands on every
                // second step.
                time -= tickTime;
                onUpdateTick();
            }
        }
    }
    protected virtual void onUpdateTick() {
    }

    protected virtual void onUpdate() {
    }

    protected virtual void onStart() {
    }

    protected virtual void onComplete() {
        target.buff.@remove(code);
    }

    public void @set(Unit target, Buff code, float value, float time) {
        this.target = target;
        this.code = code;
        this.value = value;
        leftTime = time;
    }

    public float Value {
        get {
            return value;
        }
        set {
            this.value = value;
        }
    }
    
    public Buff Code {
        get {
            return code;
        }
    }

    public BuffBase setOption(Option option, float value) {
        if (!options.ContainsKey(option)) {
            options.Add(option, value);
        }
        options[option] = value;
        return this;
    }
}
