/*
 * Fills one shop scroll row from an item code: its name, its price, an icon found by sprite name,
 * and a title border coloured by grade.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class UIShopListItem : UIScrollItem
{
	public TMPro.TextMeshPro name;
	public TMPro.TextMeshPro price;
	public tk2dSprite icon;
	public tk2dBaseSprite titleBorder;
	public Item.Code code;
	public bool autoScale = false;

	public virtual void set(Item.Code code)
	{
		this.code = code;
		var data = code.GetData();
		name.text = data.Name;
		// Uses the current culture's currency format with no decimals and puts a space after a
		// dollar sign, if there is one.
		price.text = data.Price.ToString("C0").Replace("$", "$ ");
		string spriteName = code.ToString();
		int id = icon.GetSpriteIdByName(spriteName);

		// When no sprite matches the full code name, the text before the first underscore is
		// tried, so a code named A_B falls back to sprite A.
		if(id <= 0 && spriteName.Contains("_"))
		{
			id = icon.GetSpriteIdByName(spriteName.Split('_')[0]);
		}

		icon.spriteId = id;

		// With autoScale on, icons are drawn at double scale unless the sprite is 100 or more
		// units tall, in which case unit scale is kept.
		if (autoScale)
		{
			icon.scale = Vector3.one * 2;

			if (icon.GetSize().y >= 100)
			{
				icon.scale = Vector3.one;
			}
		}

		// Common and None grades get a fixed blue border, and every other grade uses its own data
		// colour.
		if (code.GetData().Grade == Item.Grade.Common || code.GetData().Grade == Item.Grade.None)
		{
			titleBorder.SetColor(80, 166, 255, 255);
		}
		else
		{
			titleBorder.color = code.GetData().Color;
		}
	}
}
