/*
 * A title window that cross-fades between the main panel, used for character selection, and the
 * room panel for the chosen character. Entering the room builds a hidden pooled player linked to
 * the current character and sets it as GameMap.Player for stat screens. Escape returns from the
 * room to the main panel, or offers to exit from the main panel.
 */
using UnityEngine;

using DG.Tweening;

public class UIMain : UIWindow, UIScrollItemClickListener
{
	public GameObject plain;
	public UIGroup main;
	public UIGroup room;
	public UISkinedPlayer skinedRoomPlayer;
	public UICharacterSlots characterSlots;
	
	/// <summary>
	/// Each half of a cross-fade lasts this many seconds.
	/// </summary>
	public static float TweenTime = 0.075f;
	
	

	
	
	Ease ease = Ease.OutQuad;
	float MainX;
	float RoomX = -17;
	
	
	protected override void Awake()
	{
		base.Awake();

		main.findRenderers(true);
		room.Enable();
		room.Disable();
	}
	
	
	PlayerBase dummyPlayerForStat = null;
	
	bool exitGame = false;
	static System.Action exitCallback = null;
	void Update()
	{
		if(exitGame)
		{
			// The flag is cleared before Application.Quit is called.
			exitGame = false;
			Application.Quit();
		}		
	}
	
	
	protected override void onShow()
	{
		base.onShow();		
		UI.Find<UITop>().reset();
		UI.Find<UIJoystick>().hide();
		
		Audio.StopBGM("BGM1");
	}
	
	
	
	public void showRoom()
	{
		// Running fades are killed by id first, so quick toggling cannot leave two fades fighting
		// over the alpha.
		DOTween.Kill(main.gameObject, false);
		DOTween.Kill(room.gameObject, false);
		
		main.findRenderers(true);
		DOTween.To(
			value=>{main.Alpha = value;}, 	
			1,0,TweenTime).SetEase(ease)
			.OnComplete(()=>{
				main.gameObject.SetActive(false);
				room.gameObject.SetActive(true);
				DOTween.To(
					value=>{room.Alpha = value;}, 	
					0,1,TweenTime).SetEase(ease)
					.SetId(room.gameObject);
			})
			.SetId(main.gameObject);
		
		skinedRoomPlayer.setCharacterIndex(Character.Current);
		
		// A new player of the current class is taken from the pool on each visit, stripped of
		// items, linked to the character, set as GameMap.Player and hidden.
		dummyPlayerForStat = ObjectPool.Obtain (((Unit.Class)Character.Current.Class).ToString(), null).GetComponent<PlayerBase>();
		dummyPlayerForStat.item.clear();
		dummyPlayerForStat.skill.ClearCache();
		dummyPlayerForStat.linkData(Character.Current, true);
		GameMap.Player = dummyPlayerForStat;
		dummyPlayerForStat.gameObject.SetActive(false);
	}
	
	public void showMain()
	{
		DOTween.Kill(main.gameObject, false);
		DOTween.Kill(room.gameObject, false);
		
		main.findRenderers(true);
		DOTween.To(
			value=>{room.Alpha = value;}, 	
			1,0,TweenTime).SetEase(ease)
			.OnComplete(()=>{
				room.gameObject.SetActive(false);
				main.gameObject.SetActive(true);
				DOTween.To(
					value=>{main.Alpha = value;}, 	
					0,1,TweenTime).SetEase(ease)
					.SetId(main.gameObject);
			})
			.SetId(room.gameObject);
	}
	
	
	public void UpdateUI()
	{
		characterSlots.updateUI();
	}
	
	
	public void onClickScrollItem(UIScrollItem item)
	{
		// An index at or past Character.Count is an empty slot, so it opens character creation
		// instead of choosing a character.
		if(Character.Count <= item.Index && 0 <= item.Index)
		{
			UI.Show("CreateCharacter", true);
		}
		else
		{
			Character.Choose(item.Index);
			showRoom();
		}
		
		Audio.Play("Button");
	}
	
	void onClickRemoveCharacter(tk2dUIItem item)
	{
		int index = item.transform.parent.GetComponent<UIScrollItem>().Index;
		UI.Show<UICharacterRemove>(true).set(Character.Get(index));
	}
	
	void onClickDungeon(tk2dUIItem item)
	{
		UI.Show<UIWorldMap>(true);
	}
	
	void onClickShop(tk2dUIItem item)
	{
		UI.Show<UIShop>(true).setShopName("Town").refresh();
	}

	void onClickPet(tk2dUIItem item)
	{
		UI.Show<UIPet>(true);
	}
	
	
	void onClickRank(tk2dUIItem item)
	{
	}
	
	void onClickSave(tk2dUIItem item)
	{
		UI.Show<UICloudSaveLoad>(true);
	}
	
	
	
	public override void onKeyDown (KeyCode keyCode)
	{
		if(keyCode == KeyCode.Escape)
		{
			if(IsRoom)
			{
				showMain();
			}
			else if(IsMain) // in the Mainpage
			{
				// The exit prompt is suppressed while the splash is still loading.
				if(Splash.Loading == false)
				{
					UI.Show<ExitAD>(true).OnExit(()=>{
						UI.QuitGame();
					});
				}
			}
		}
	}

	
	bool IsMain { get { return main.gameObject.activeInHierarchy; } }
	bool IsRoom { get { return room.gameObject.activeInHierarchy; } }
}
