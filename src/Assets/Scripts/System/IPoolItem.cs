// An object that ObjectPool wakes on Obtain and tells on Release.
public interface IPoolItem
{
	void AwakePoolItem();
	void OnReleasePoolItem();
}
