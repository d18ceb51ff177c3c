/*
 * Double-click sell button: the first click swaps the sell label for the sell price of the item
 * currently open in UIItemDetail, and a reset swaps them back.
 */
using DG.Tweening;
using UnityEngine;

public class UISellButton : UIDoubleClickButton
{
	public TMPro.TextMeshPro priceText;
	public TMPro.TextMeshPro sellText;

	protected override void onReset()
	{
		priceText.Disable();
		sellText.Enable();
	}

	protected override void onFirstClick()
	{
		base.onFirstClick();

		priceText.Enable();
		sellText.Disable();
		priceText.text = UI.Find<UIItemDetail>().playersItem.GetSellPrice().ToGold();
	}
}
