/*
 * A pet shop row showing a pet's name, price and Spine preview, and keeping its code for click
 * handling.
 */
using UnityEngine;

public class UIPetListItem : UIScrollItem {

	public UISpineAnimation pet;
	public TMPro.TextMeshPro itemName;
	public TMPro.TextMeshPro price;
	public Item.Code code;
	public bool autoScale;


	public virtual void set(Item.Code code)
	{
		this.code = code;
		var data = code.GetData();
		itemName.text = data.Name;
		// The price is formatted as currency with no decimals, and a space is added after "$"
		// where the culture uses that symbol, e.g. "$1,200" becomes "$ 1,200".
		price.text = data.Price.ToString("C0").Replace("$", "$ ");
		pet.set(ObjectPool.GetResource<SkeletonDataAsset>(code.ToString()));
	}
}
