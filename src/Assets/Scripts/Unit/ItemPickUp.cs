/*
 * Picks up field items near the unit on each physics step unless the map is paused. Coin and item
 * pickup are switched on separately. The OnPickUp callback is told what was picked.
 */
using System;
using UnityEngine;

public class ItemPickUp : MonoBehaviour
{
  public Action<FieldItemBase> OnPickUp;
  public bool canPickupCoin;
  public bool canPickupItem;
  
  private void FixedUpdate() {
    if(GameMap.Pause)
      return;
    if (!this.canPickupCoin && !this.canPickupItem)
      return;

    Vector3 position = transform.position;
    position.y += 0.2f;
    // Probes a 0.3-radius circle centred 0.2 above the unit, and handles at most one item per
    // step.
    Collider2D collider2D = Physics2D.OverlapCircle(position, 0.3f, Layer.FieldItemMask);
    if(collider2D != null) {
      FieldItemBase component = collider2D.GetComponent<FieldItemBase>();
      // Gold is gated by canPickupCoin, and every other field item by canPickupItem.
      if (component is Gold ? !this.canPickupCoin : !this.canPickupItem)
        return;
      component.pickUp(collider2D);
      if(OnPickUp != null)
        OnPickUp(component);
    }
  }

}
