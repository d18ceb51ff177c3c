// The UI framework as the game's windows and widgets use it, in-process on the start program's scenes, past the splash.
using UnityEngine;
using Xunit;

public class UITests : GameTest
{
	public UITests()
	{
		Game.Start();
		Engine.Run(3);
	}

	[Fact]
	public void AShownWindowIsInFrontAndEscapeHidesItAndRunsOnClose()
	{
		var cloud = UI.Show<UICloudSaveLoad>();
		Assert.Same(cloud, UI.Front);
		Assert.True(cloud.nextButton.activeSelf);
		bool closed = false;
		cloud.OnClose = () => closed = true;
		Game.Run("key Escape");
		Assert.False(cloud.gameObject.activeSelf);
		Assert.True(closed);
		Assert.IsType<UIMain>(UI.Front);
	}

	[Fact]
	public void AHudTextRisesAndGoesBackToThePool()
	{
		var text = UIHudText.Show(25, new Vector2(1, 0), 2);
		Assert.Equal("25", text.GetComponent<TMPro.TextMeshPro>().text);
		Engine.Run(0.25f);
		Assert.InRange(text.transform.position.y, 0.5f, 1.99f);
		Engine.Run(0.4f);
		Assert.False(text.gameObject.activeSelf);
		Assert.Same(text.gameObject, ObjectPool.Obtain("UIHudText"));
	}

	[Fact]
	public void ADoubleClickButtonSendsItsMessageOnTheSecondTapOnly()
	{
		Character.Choose(Character.CreateCharacter(Unit.Species.Human, Unit.Class.Gunner));
		var usp = Character.Current.getSlot((int)Item.Slot.Weapon);
		int price = usp.GetSellPrice();
		UI.Show<UIItemDetail>().setItem(usp);
		var sell = UI.Find<UISellButton>();
		Game.Run("tap UIItemDetail/Sell");
		Game.Run("wait 4");
		Assert.False(sell.priceText.gameObject.activeSelf);
		Game.Run("tap UIItemDetail/Sell");
		Assert.Equal(0, Inventory.Gold);
		Assert.True(sell.priceText.gameObject.activeSelf);
		Game.Run("tap UIItemDetail/Sell");
		Assert.Equal(price, Inventory.Gold);
		Assert.True(Inventory.IsEmpty(Character.Current.getSlot((int)Item.Slot.Weapon)));
	}
}
