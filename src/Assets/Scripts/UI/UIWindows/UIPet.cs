/*
 * A pet shop window that rebuilds a four-column list of Town pet items for the current character's
 * class each time it is shown, and opens item details when a pet is tapped. Hiding it refreshes
 * the room player preview and releases the list items.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPet : UIWindow
{
	public UIScroll scroll;
	List<Item.Data> itemList;
	Unit.Class lastVisitedClass;
	
	
	void Start()
	{

	}
	
	protected override void onShow()
	{
		scroll.Column = 4;
		scroll.Space = new Vector2(0,0.2f);
		scroll.releaseAllItems();

		itemList = Item.GetShopItemsForClass("Town", (Unit.Class)Character.Current.Class, Item.Slot.Pet);
		
		for(int i=0; i<itemList.Count; i++)
		{
			scroll.addItem().GetComponent<UIPetListItem>().set(itemList[i].Code);
		}
		
		lastVisitedClass = (Unit.Class)Character.Current.Class;
		
		base.onShow();
	}

	void onClickItem(tk2dUIItem obj)
	{
		var item = obj.GetComponentInParent<UIPetListItem>();

		// Details open at level 1.
		UIItemDetail itemDetail = UI.Show<UIItemDetail>(true).setItem(item.code, 1, true);
	}

	
	protected override bool onHide()
	{
		UI.Find<UIMain>().skinedRoomPlayer.setCharacterIndex(Character.Current);		
		scroll.releaseAllItems();
		return base.onHide();
	}
	

}
