/*
 * Defines the numeric enumerations that classify a unit by code, class, grade, species and body
 * type. Unit.Stat stores one value of each, Name builds display text from the Code, and HasBlood
 * branches on the Type.
 */
using UnityEngine;
using System;

public partial class Unit
{
	/// <summary> Code of unit, same as prefab name. </summary>
	public enum Code
	{
		/// <summary>
		/// None is 0, so a newly constructed Stat, whose enum fields all default to 0, starts with
		/// this code.
		/// </summary>
		None = 0,	
		Player = 1,
		
		BlueSlime = 10,
		RedSlime = 11,
		SlimeKing = 12,
		Zombie = 13,
		CrawlZombie = 14,
		ZombieKing = 15,
		GreenSlime = 16,
		Worm = 17,
		WormKing = 18,
		FlySlime = 19,
		AxeZombie = 20,
		HammerZombie = 21,
		StoneFairy = 22,
		ZombieWorm = 23,
		WildPigBee = 24,
		ZombieSnail = 25,
		ClayGolem = 26,
		StoneGolem = 27,
		StoneSlime = 28,
		ClubGolem = 29,
		FireFairy = 30,
		Scorpion = 31,
		CactusZombie = 32,
		Lizard = 33,
		StoneSpider = 34,
		PrettyThief = 35,
		FetishArmy = 36,
		FetishArmySaw = 37,
		Skull = 38,
		ThiefKing = 39,
		CactusSpider = 40,
		UnderWorm = 41,
		Centipede = 42,
		SpinalWorm = 43,
		CentipedeKing = 44,
		CactusGolemKing = 45,
		PigBeeQueen = 46,
		StoneSlimeKing = 47,
		GolemKing = 48,
		WalkingFish = 49,
		WalkingFishKing = 50,
		GreenSlimeKing = 51,
		PigBee = 52,
		ScorpionKing = 53,
		HandStandZombie = 54,
		GiantZombie = 55,
		GraySlime = 56,
		CaveWorm = 57,
		Bat = 58,
		EyeWorm = 59,
		BigBat = 60,
		DeathMouth = 61,
		HurtGiantZombie = 62,
		DeathMouthKing = 63,
		ZombieEye = 64,
		RockSnail = 65,
		FlyingEyes = 66,
		Skeleton = 67,
		SkeletonKing = 68,
		CaveSnail = 69,
		MudSlime = 70,
		Millipede = 71,
		Crocodile = 72,
		ZombieEyeKing = 73,
		CreepingZombie = 74,
		Candiru = 75,
		TwiceZombie = 76,
		EarthWorm = 77,
		Lotus = 78,
		CrocodileZombie = 79,
		DinoZombie = 80,
		MudGolem = 81,
	}
	public enum Class
	{
		None = 0 ,
		Gunner = 1 ,
		Wizard = 2 ,
		Archer = 3 ,
		Thief = 4 ,
		/// <summary>
		/// Warrior is 1 &lt;&lt; 10, which is 1024, well above the other classes 1 to 4.
		/// </summary>
		Warrior = 1 << 10 ,
	}
	public enum Grade
	{
		None = 0 ,
		Boss = 5
	}
	public enum Species
	{
		None = 0 ,
		Human = 1 ,
		Elf = 2 ,
		Orc = 3 ,
		/// <summary>
		/// Monster is 1 &lt;&lt; 10, or 1024, the same value Warrior has in Class.
		/// </summary>
		Monster = 1 << 10, 
	}
	public enum Type
	{
		None = 0 ,
		Human = 1 ,
		Zombie = 2 ,
		Worm = 4 ,
		Slime = 8,
		/// <summary>
		/// Type values are single bits 1, 2, 4, 8 and 16 (0x00010). HasBlood matches only the exact
		/// cases Human, Worm and Zombie, so a combined value such as Human | Zombie, which is 3,
		/// returns false.
		/// </summary>
		Skeleton = 0x00010 ,
	}
}
