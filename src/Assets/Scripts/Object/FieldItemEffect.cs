/*
 * Particle effect whose start color follows an item grade: setting Grade maps Common, Unique,
 * Legendary and Epic to their grade colors and leaves the color unchanged for any other value.
 */
using UnityEngine;

public class FieldItemEffect : Effect
{
	public Item.Grade Grade
	{
		get { return _grade; }
		set
		{
			_grade = value;

			switch (value)
			{
				case Item.Grade.Common:
					Color = Item.GradeColor.Common;
					break;

				case Item.Grade.Unique:
					Color = Item.GradeColor.Unique;
					break;

				case Item.Grade.Legendary:
					Color = Item.GradeColor.Legendary;
					break;

				case Item.Grade.Epic:
					Color = Item.GradeColor.Epic;
					break;
			}
		}
	}

	public Color Color
	{
		get { return particle.startColor; }
		set { particle.startColor = value; }
	}

	Item.Grade _grade;
}
