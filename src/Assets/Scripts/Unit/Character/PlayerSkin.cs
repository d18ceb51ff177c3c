/*
 * Controls how a player's Spine skeleton looks: its skin by species name, class-specific
 * attachments, tint, and a pooled weapon object parented under weaponSlot. Setting a weapon
 * returns the previous pooled object, obtains the new one, and moves its renderers to the UI
 * sorting layer at a fixed order, remembering their original orders. releaseWeaponSkin restores
 * those orders on the "Player" layer before returning the object, and it also runs on disable.
 * Because the component executes in edit mode, pool work is limited to play mode.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(SkeletonAnimation))]
public class PlayerSkin : MonoBehaviour {
	/// <summary>
	/// Serialized but hidden; during play it is refreshed from the same GameObject on enable.
	/// </summary>
	[HideInInspector][SerializeField] SkeletonAnimation spineAnimation;

	[SerializeField] Transform weaponSlot;
	
	GameObject weaponObject;
	MeshRenderer[] weaponsRenderers;
	/// <summary>
	/// Matched by index to weaponsRenderers so each renderer's order can be restored on release.
	/// </summary>
	List<int> originSortingOrders = new List<int>();

	void OnEnable() {
		if(Application.isPlaying) {
			spineAnimation = GetComponent<SkeletonAnimation>();
		}
	}
	
	void OnDisable() {
		if(Application.isPlaying) {
			releaseWeaponSkin();
		}
	}

	/// <summary>
	/// Clears all four class attachment slots; the Class setter calls it before applying a class.
	/// </summary>
	public void hideAllClass () {
		spineAnimation.skeleton.SetAttachment("Archer", null);
		spineAnimation.skeleton.SetAttachment("MagicianFront", null);
		spineAnimation.skeleton.SetAttachment("MagicianBack", null);
		spineAnimation.skeleton.SetAttachment("Thief", null);
	}

	public Unit.Species Species {
		get {
			// Reads the current skin's name and parses it into a species.
			return spineAnimation.skeleton.Skin.Name.TryParse<Unit.Species>();
		}
		set {
			spineAnimation.skeleton.SetSkin(value.ToString());
		}
	}

	public Unit.Class Class {
		get {
			// The getter always returns None; the class is not read back from the skeleton.
			return Unit.Class.None;
		}
		set {
			hideAllClass ();
			switch(value) {
			case Unit.Class.Gunner:
				// Gunner has no attachment, so selecting it only clears the others.
				break;
			case Unit.Class.Archer:
				spineAnimation.skeleton.SetAttachment("Archer", "Player/ArcherLeaf");
				break;
			case Unit.Class.Wizard:
				spineAnimation.skeleton.SetAttachment("MagicianFront", "Player/MagicianHatFront");
				spineAnimation.skeleton.SetAttachment("MagicianBack", "Player/MagicianHatBack");
				break;
			case Unit.Class.Thief:
				spineAnimation.skeleton.SetAttachment("Thief", "ThiefHood");
				break;
			}
		}
	}

	public Item.Code Weapon {
		get {
			// Parses the first child's name under weaponSlot, so the slot must have at least one
			// child.
			return weaponSlot.GetChild(0).name.TryParse<Item.Code>();
		}
		set { // 교체시 기존 오브젝트 풀 회수
			releaseWeaponSkin();
			// A shuriken-type item without its own pool entry uses the generic "Shuriken" prefab,
			// configured with the item code.
			if(value.GetData().Type == Item.Type.Shuriken && !ObjectPool.Contains(value.ToString())) {
				weaponObject = ObjectPool.Obtain("Shuriken", weaponSlot);
				weaponObject.GetComponent<Shuriken>().setShuriken(value);
			} else {
				weaponObject = ObjectPool.Obtain(value.ToString(), weaponSlot);
			}
			
			weaponObject.transform.localScale = Vector3.one;

			weaponsRenderers = weaponObject.transform.GetComponentsInChildren<MeshRenderer>();
			originSortingOrders.Clear();
			// Records each original order before overwriting it, so the list lines up with the
			// renderer array.
			for(int i=0; i<weaponsRenderers.Length; i++) {
				weaponsRenderers[i].sortingLayerName = "UI";
				originSortingOrders.Add(weaponsRenderers[i].sortingOrder);
				weaponsRenderers[i].sortingOrder = 111;
			}
		}
	}

	void releaseWeaponSkin() {
		if(weaponObject != null) {
			// Sorting is restored before release, so the pooled object goes back with its original
			// layer and orders.
			if(weaponsRenderers != null) {
				for(int i=0; i<weaponsRenderers.Length; i++) {
					weaponsRenderers[i].sortingLayerName = "Player";
					weaponsRenderers[i].sortingOrder = originSortingOrders[i];
				}
				weaponsRenderers = null;
			}
			ObjectPool.Release(weaponObject);
			weaponObject = null;
			
			originSortingOrders.Clear();
		}
	}

	public Color Color {
		get {
			return new Color (spineAnimation.skeleton.R, spineAnimation.skeleton.G, spineAnimation.skeleton.B, spineAnimation.skeleton.A);
		}
		set {
			spineAnimation.skeleton.SetColor (value);
		}
	}
}
