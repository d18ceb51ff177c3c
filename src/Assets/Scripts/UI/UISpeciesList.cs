/*
 * Two-step character creation grid: the first step lists species, and a click on one lists the
 * classes for that species. A click on a class creates and selects the character, switches to the
 * room, and on the first creation ever opens the world map. The step field decides what clicks and
 * the back button do.
 */
using UnityEngine;

public class UISpeciesList : UIGrid
{
	public UISpeciesListItem speciesTemplete;
	public System.Action OnShowSpecies;
	public System.Action OnShowClasses;
	public GameObject backButton;
	[HideInInspector]
	public Step step;

	/// <summary>
	/// Holds the species chosen in the first step until a class is picked.
	/// </summary>
	EncInt currentSpecies;
	EncInt currentClass;

	void OnEnable()
	{
		if (Application.isPlaying)
		{
			speciesTemplete.gameObject.SetActive(false);
			show();
		}
	}

	void OnDisable()
	{
		if (Application.isPlaying)
		{
			// Clears the chosen species so that the next opening starts fresh.
			currentSpecies = 0;
		}
	}

	public void show()
	{
		showSpecies();
	}

	public void showSpecies()
	{
		// Pooled items from the previous step are released before the grid is rebuilt.
		ObjectPool.ReleaseChildren<UIGroup>(itemList);
		EnumUtil.Loop<Unit.Species>((value) => {
			// None and any enum value of 1024 or above are left out of the grid.
			if(value == Unit.Species.None || (int)value >= 1024)
				return;

			var item = ObjectPool.Clone(speciesTemplete, transform).set(value);
			this.add(item);
		});

		updateGridArea();
		updateGrid();
		step = Step.Species;

		if(OnShowSpecies != null)
		{
			OnShowSpecies();
		}

		backButton.Disable();
	}

	public void showClasses()
	{
		ObjectPool.ReleaseChildren<UIGroup>(itemList);
		EnumUtil.Loop<Unit.Class>((value) =>
			{
				if (value == Unit.Class.None || (int)value >= 1024)
					return;

				// Each class item also carries the chosen species.
				var item = ObjectPool.Clone(speciesTemplete, transform).set((Unit.Species)currentSpecies.Value);
				item.set(value);
				this.add(item);
			});

		updateGridArea();
		updateGrid();
		step = Step.Class;

		if (OnShowClasses != null)
		{
			OnShowClasses();
		}

		// Back is hidden on the species step, where the window closes instead.
		backButton.Enable();
	}

	void onClick(tk2dUIItem item)
	{
		if (step == Step.Species)
		{
			// The clicked enum value is read from the name of the clicked item's parent object.
			currentSpecies = (int)item.transform.parent.name.TryParse<Unit.Species>();
			showClasses();
		}
		else if (step == Step.Class)
		{
			currentClass = (int)item.transform.parent.name.TryParse<Unit.Class>();
			var newCharIndex = Character.CreateCharacter((Unit.Species)currentSpecies.Value, (Unit.Class)currentClass.Value);
			Character.Choose(newCharIndex);
			UI.Find<UIMain>().showRoom();
			UI.Hide<UICreateCharacter>();

			// The PlayerPrefs flag makes this run only once: the first character created goes
			// straight to level "1".
			if(PlayerPrefs.GetInt("TutorialCreate", 0) == 0)
			{
				PlayerPrefs.SetInt("TutorialCreate", 1);
				PlayerPrefs.Save();

				var worldMapUI = UI.Find<UIWorldMap>();
				worldMapUI.Enable();
				worldMapUI.loadLevel("1");
			}

			// Saves all user data only after a character has been created.
			UserData.SaveAll();
		}

		Audio.Play("Button");
	}

	void onClickBack(tk2dUIItem item)
	{
		if (step == Step.Species)
		{
			UI.Find<UICreateCharacter>().hide();
		}
		else if (step == Step.Class)
		{
			showSpecies();
			Audio.Play("Cancel");
		}
	}

	public enum Step
	{
		Species, Class
	}
}
