/*
 * Shows an upgrade outcome on an item sprite. LevelUp spins the sunshine object endlessly, and
 * every other result hides it. Stash also hides the spine and level display and shows a fixed
 * sprite instead. OnDisable kills the spin by its id.
 */
using UnityEngine;
using DG.Tweening;

public class UIUpgradeResultSprite : UIItemSprite
{
    public GameObject sunshine;

    void OnDisable()
    {
        DOTween.Kill(sunshine, false);
        sunshine.Disable();
    }

    public void play(Item.UpgradeResult result)
    {
        switch (result)
        {
            case Item.UpgradeResult.LevelUp:
                sunshine.Enable();
                // Rotates -36000 degrees over 200 s, which is 180 degrees per second, looping
                // forever. FastBeyond360 keeps the full multi-turn rotation, and the id matches
                // the Kill in OnDisable.
                sunshine.transform.DORotate(new Vector3(0, 0, -360 * 100), 200, RotateMode.FastBeyond360)
                    .SetLoops(-1)
                    .SetId(sunshine);
                break;
            case Item.UpgradeResult.LevelKeep:
                sunshine.Disable();
                break;
            case Item.UpgradeResult.LevelDown:
                sunshine.Disable();
                break;
            case Item.UpgradeResult.Stash:
                sunshine.Disable();
                
                // The spine and level fields are null-checked before use because they may be
                // unset.
                if (itemSpine != null)
                {
                    itemSpine.Disable();
                }
                if (itemLevel != null)
                {
                    itemLevel.Disable();
                }
                
                itemSprite.Enable();
                itemSprite.SetSprite(19);
                break;
        }
    }
}
