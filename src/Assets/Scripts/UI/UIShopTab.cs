/*
 * Shop tab that shows a toast naming its item type, and does not switch tabs, while its disable
 * overlay is active; Enable is the inverse of that overlay.
 */
using UnityEngine;

public class UIShopTab : UITabItem
{
	public GameObject disableSprite;

	protected override void onClick(tk2dUIItem uiItem)
	{
		if (disableSprite.activeSelf)
		{
			UI.Toast(string.Format(T.UI.NotSellItemType, base.name.ToLocalize()));
		}
		else
		{
			base.onClick(uiItem);
		}
	}

	public bool Enable
	{
		get { return !disableSprite.activeSelf; }
		set { disableSprite.SetActive(!value); }
	}
}
