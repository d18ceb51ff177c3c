using UnityEngine;

// A pooled visual effect: shown at a point or following a transform; its particle plays when it is taken from the pool (play on awake),
// and it is released when the particle stops, shown or not.
public class Effect : MonoBehaviour, IPoolItem
{
    protected ParticleSystem particle;
    bool loop; // as the prefab has it: each use starts so (a hit may have turned the loop off)
    protected Transform _follow;
    bool followRotation;

    public bool IsAutoRelease = true;

    protected virtual void Awake()
    {
        particle = GetComponentInChildren<ParticleSystem>(true);
        if (particle != null)
            loop = particle.loop;
    }

    protected virtual void Update()
    {
        if (_follow != null)
        {
            transform.position = _follow.position;
            if (followRotation)
                transform.rotation = _follow.rotation;
        }

        if (IsAutoRelease && particle != null && !particle.isPlaying)
            release();
    }

    public virtual void AwakePoolItem()
    {
        if (particle != null)
            particle.loop = loop;
    }

    public virtual void OnReleasePoolItem()
    {
        _follow = null;
    }

    public Effect setFollow(Transform follow, bool followRotation = false)
    {
        _follow = follow;
        this.followRotation = followRotation;
        return this;
    }

    public Effect show(Vector3 position)
    {
        transform.position = position;
        return show();
    }

    public Effect show()
    {
        if (particle != null)
            particle.Play();
        onShow();
        return this;
    }

    protected virtual void onShow()
    {
    }

    public virtual void reset()
    {
        if (particle != null)
            particle.Stop();
    }

    public void release()
    {
        ObjectPool.Release(gameObject);
    }

    public Effect setParams(params object[] objects)
    {
        onParams(objects);
        return this;
    }

    protected virtual void onParams(params object[] objects)
    {
    }
}
