/*
 * The base component for pooled items. It holds the item code, a linked inventory slot with its
 * level options, and the owning unit. Awake fills the code from the object name when none is set,
 * then runs the pool wake-up hook. linkData must run before options are read.
 */
using UnityEngine;

public class ItemBase : MonoBehaviour, IPoolItem, IOwner
{
  [SerializeField] protected Item.Code code;
  protected Item.Options options;
  protected ItemSlot data;
  protected PlayerBase Player;

  
  private Unit _unit;
  /// <summary>
  /// When no owner was set, the getter finds the nearest Unit in the parents and caches it.
  /// </summary>
  public Unit Owner {
    get {
      if (_unit == null)
        _unit = base.transform.GetComponentInParent<Unit>();
      return _unit;
    }
    // Player is assigned only through this setter, via onSetOwner; the lazy lookup in the getter
    // does not set it.
    set {
      _unit = value;
      onSetOwner();
    }
  }

  protected virtual void onSetOwner() {
    Player = (PlayerBase) Owner;
  }

  public virtual void AwakePoolItem() { }
  public virtual void OnReleasePoolItem() { }

  protected virtual void Awake() {
    if (code == 0)
      code = base.name.TryParse<Item.Code>();
    AwakePoolItem();
  }

  protected virtual void Update() { }

  public void linkData(ItemSlot data)
  {
    this.data = data;
    this.code = (Item.Code) data.Code;
    // Options come from the item's table for the slot's level, and Clone is called on them.
    this.options = Item.GetOptions(this.code, data.Level).Clone();
  }

  public ItemSlot getData() {
    return data;
  }

  public bool HasOption(Option option) {
    return options.ContainsKey(option);
  }
  /// <summary>
  /// A missing option reads as 0.
  /// </summary>
  public float GetOptionValue(Option option) {
    if (HasOption(option))
      return options[option];
    return 0;
  }

  public Item.Code Code {
    get {
      return code;
    }
  }
}
