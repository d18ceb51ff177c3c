/*
 * Shop window that lists the items sold by the current shop for the current class in a four-column
 * scroll, one slot type per tab. It remembers the last tab and class, enables only the tabs that
 * have stock, and opens an item detail when a row is clicked. setShopName is called before the
 * window is shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIShop : UIWindow, UITabClickListener
{
	public UIScroll scroll;
	private string shopName = "Town";
	List<Item.Data> itemList;

	void Start()
	{
	}

	Unit.Class lastVisitedClass;
	Item.Slot lastVisitedTab;

	protected override void onShow()
	{
		scroll.Column = 4;
		scroll.Space = new Vector2(0, 0.2f);

		// Opens the weapon tab if the class changed since the last visit or no tab is remembered;
		// otherwise it reopens the last tab.
		if ((int)lastVisitedClass != Character.Current.Class || lastVisitedTab == Item.Slot.None)
		{
			showItem(Item.Slot.Weapon);
		}
		else
		{
			showItem(lastVisitedTab);
		}

		base.onShow();
	}
	
	public void refresh()
	{
		onShow();
	}

	void onClickItem(tk2dUIItem obj)
	{
		UIShopListItem content = obj.GetComponentInParent<UIShopListItem>();
		UIItemDetail detail = UI.Show<UIItemDetail>(true).setItem(content.code, 1, true);
	}
	
	protected override bool onHide()
	{
		// Reapplies the current character's saved equipment to the room preview when the shop
		// closes.
		UI.Find<UIMain>().skinedRoomPlayer.setCharacterIndex(Character.Current);
		scroll.releaseAllItems();
		return base.onHide();
	}

	public UIShop showItem(Item.Slot slotType)
	{
		scroll.releaseAllItems();

		// Old rows are released first, then one row is added per item returned for this shop,
		// class and slot.
		itemList = Item.GetShopItemsForClass(shopName, (Unit.Class)Character.Current.Class, slotType);

		for (int index = 0; index < itemList.Count; ++index)
		{
			scroll.addItem().GetComponent<UIShopListItem>().set(itemList[index].Code);
		}

		// Records the class and slot so that the next onShow can decide whether to reopen this
		// tab.
		lastVisitedClass = (Unit.Class)Character.Current.Class;
		lastVisitedTab = slotType;
		return this;
	}

	public void onClickTab(UITabItem item)
	{
		// The slot type is parsed from the tab object's name.
		var type = item.name.TryParse<Item.Slot>();
		showItem(type);
	}

	public UIShop setShopName(string name)
	{
		// The item cache is cleared only when the shop actually changes, so the lists below are
		// rebuilt for the new shop.
		if (!shopName.Equals(name))
		{
			Item.ClearCached();
		}

		shopName = name;
		// A newly named shop always opens on weapons the next time it is shown, unless the class
		// has changed.
		lastVisitedTab = Item.Slot.Weapon;

		// A tab is enabled only when this shop has at least one item for the class in that slot;
		// an empty tab shows a toast instead.
		weaponTab.Enable = Item.GetShopItemsForClass(shopName, (Unit.Class)Character.Current.Class, Item.Slot.Weapon).Count > 0;
		bootsTab.Enable = Item.GetShopItemsForClass(shopName, (Unit.Class)Character.Current.Class, Item.Slot.Boots).Count > 0;
		ringTab.Enable = Item.GetShopItemsForClass(shopName, (Unit.Class)Character.Current.Class, Item.Slot.Ring).Count > 0;
		helmetTab.Enable = Item.GetShopItemsForClass(shopName, (Unit.Class)Character.Current.Class, Item.Slot.Helmet).Count > 0;

		return this;
	}

	public UIShopTab weaponTab;
	public UIShopTab bootsTab;
	public UIShopTab ringTab;
	public UIShopTab helmetTab;
}
