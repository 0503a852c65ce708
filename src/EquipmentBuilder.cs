/*
 * Builds a character's visible equipment from data ids: a weapon with swappable parts, goggles,
 * jersey, pants and harness pods. Each setter looks the item and colour up in GameData and loads
 * prefabs and materials from AssetBundleDownloader by name. Material names are built as the item
 * prefab name plus "_MAT_" plus the colour name. SetPlayerEquipment sends a list of item ids to
 * the matching setter, while SetWeapon is called on its own. Spawned pieces are kept in
 * actualWeapon, actualMask and actualPods, so later calls can destroy them before rebuilding and
 * ShowVisual/HideVisual can toggle them. The _remote flag marks another player's copy; for the
 * local one the first-person renderers are also updated.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentBuilder : MonoBehaviour
{
	/// <summary>
	/// Filled by SetWeapon at run time, not in the Inspector.
	/// </summary>
	[HideInInspector]
	public EquipmentData equipedWeapon;
	public Transform weaponTransform;
	public Transform maskTransform;

	/// <summary>
	/// Holds the pod anchor children named "Pods_&lt;count&gt;-&lt;index&gt;" that SetPlayerPods
	/// looks up, and becomes the parent of each spawned pod.
	/// </summary>
	public Transform podsParent;
	public Renderer jerseyRendererBot;
	/// <summary>
	/// First-person jersey renderer; slot 0 of its materials is kept and slot 1 takes the jersey
	/// material.
	/// </summary>
	public Renderer jerseyRendererFPS;

	public Renderer pantRendererBot;
	public Renderer pantRendererFPS;

	public Renderer pantRendererBotHead;

	public GameObject pastilleOmbre;

	/// <summary>
	/// Current weapon and mask instances, replaced on each rebuild and null until first built.
	/// </summary>
	private GameObject actualWeapon;
	private GameObject actualMask;
	/// <summary>
	/// Pods spawned by the last SetPlayerPods call, destroyed and cleared by the next one.
	/// </summary>
	public List<GameObject> actualPods = new List<GameObject>();

	/// <summary>
	/// Fallbacks used when a weapon prefab name or a jersey material name loads nothing.
	/// </summary>
	public GameObject defaultWeapons;
	public Material defaultJersey;

	/// <summary>
	/// Appelle pour une première construction de l'arme. 
	/// </summary>
	/// <param name="_weaponID">_weapon ID.</param>
	/// <param name="_upgradeID">_upgrade ID.</param>
	public GameObject SetWeapon (int _weaponID, int[] _upgradeID, int _colorId)
	{
		// Removes the previous weapon first; Destroy takes effect at end of frame, so the old
		// object may still exist during this frame.
		DestroyWeapon ();

		EquipmentData weapon = GameData.GetInstance ().datas.GetEquipmentById(_weaponID);
		equipedWeapon = weapon;
		DB_Debug.AddLog ("Build weapon : " + weapon.name + " / " + weapon.prefab);

		GameObject gunPrefab = InstantiateWeapon (weapon.prefab);
		// weaponElements and elements are the same component on the new weapon, so a part swapped
		// through one is seen through the other, which the canon material lookup below relies on.
		WeaponElements weaponElements = gunPrefab.GetComponent<WeaponElements> ();
		Transform gunTransform = gunPrefab.transform;
		WeaponElements elements = gunPrefab.GetComponent<WeaponElements> ();

		// Each upgrade replaces one part; types other than Canon, Tank or Loader leave toChange
		// null and are skipped.
		for (int i = 0; i < _upgradeID.Length; i++) 
		{
			EquipmentUpgradeData upgrade = GameData.GetInstance ().datas.GetEquipmentUpgradeById (_upgradeID [i]);

			Transform toChange = null;
			if (upgrade.type == EquipmentUpgradeData.EquipmentUpgradeType.Canon) 
			{
				toChange = elements.canon.transform;
			} 
			else if (upgrade.type == EquipmentUpgradeData.EquipmentUpgradeType.Tank) 
			{
				toChange = elements.tank.transform;
			} 
			else if (upgrade.type == EquipmentUpgradeData.EquipmentUpgradeType.Loader) 
			{
				toChange = elements.loader.transform;
			}

			if (toChange != null) 
			{
				GameObject ugradedItemPrefab = AssetBundleDownloader.LoadResource (upgrade.prefab, typeof(GameObject)) as GameObject;

				// The new part takes the old part's world pose and parent, and the component's
				// reference is pointed at it before the old part is removed.
				GameObject upgradedItem = Instantiate (ugradedItemPrefab, toChange.transform.position, toChange.transform.rotation) as GameObject;
				upgradedItem.transform.parent = toChange.parent;

				if (upgrade.type == EquipmentUpgradeData.EquipmentUpgradeType.Canon) 
				{
					weaponElements.canon = upgradedItem;
				} 
				else if (upgrade.type == EquipmentUpgradeData.EquipmentUpgradeType.Loader) 
				{
					weaponElements.loader = upgradedItem;
				} 
				else if (upgrade.type == EquipmentUpgradeData.EquipmentUpgradeType.Tank) 
				{
					weaponElements.tank = upgradedItem;
				}

				// DestroyImmediate removes the replaced part now rather than at end of frame.
				DestroyImmediate (toChange.gameObject);
			}
		}

		ColorData colorData = GameData.GetInstance ().datas.GetColorById (_colorId);
		// Example: prefab "Gun" with colour "Red" gives the marker material "Gun_MAT_Red".
		string gunMaterialName = weapon.prefab + "_MAT_" + colorData.name;
		// Instantiate appends "(Clone)" to instance names, so it is stripped to get the canon's
		// prefab name; this is the upgraded canon if one replaced the original above.
		string canonMatName = weaponElements.canon.name.Replace ("(Clone)", "") + "_MAT_" + colorData.name;
		Material gunMaterial = (Material)AssetBundleDownloader.LoadResource (gunMaterialName, typeof(Material));
		elements.marker.renderer.material = gunMaterial;
		
		Material material = (Material)AssetBundleDownloader.LoadResource (canonMatName, typeof(Material));
		weaponElements.canon.renderer.material = material;

		actualWeapon = gunPrefab;

		// gunTransform.gameObject is the same object as gunPrefab and actualWeapon.
		return gunTransform.gameObject;
	}

	/// <summary>
	/// Loads the prefab by name, uses defaultWeapons when nothing loads, and spawns it at
	/// weaponTransform's pose as its child.
	/// </summary>
	public GameObject InstantiateWeapon(string _name)
	{
		GameObject prefab = AssetBundleDownloader.LoadResource (_name, typeof(GameObject)) as GameObject;
		if (prefab == null) {
			prefab = defaultWeapons;
		}
		GameObject gunPrefab = (GameObject)Instantiate (prefab, weaponTransform.position, weaponTransform.rotation);
		gunPrefab.transform.parent = weaponTransform;
		
		return gunPrefab;
	}

	/// <summary>
	/// Clearing the reference lets ShowVisual and HideVisual skip the weapon until a new one is
	/// built.
	/// </summary>
	private void DestroyWeapon ()
	{
		if (actualWeapon != null) {
			Destroy(actualWeapon);
		}
		actualWeapon = null;
	}

	/// <summary>
	/// _equipementColor is read at the same index as _equipedItems, so it must be at least as long.
	/// Item types other than the four handled fall to default and are ignored.
	/// </summary>
	public void SetPlayerEquipment(int[] _equipedItems, int[] _equipementColor, PlayerParams.Team _team, bool _remote = false)
	{
		for (int i = 0; i < _equipedItems.Length; ++i) 
		{
			EquipmentData equipement = GameData.GetInstance ().datas.GetEquipmentById (_equipedItems[i]);

			switch(equipement.type)
			{
			case EquipmentData.EquipmentType.Goggle:

				SetPlayerMask (_equipedItems[i], _equipementColor[i], _remote, _team);
				break;
				
			case EquipmentData.EquipmentType.Jersey:
				
				SetPlayerJersey (_equipedItems[i], _equipementColor[i], _remote, _team);
				break;
				
			case EquipmentData.EquipmentType.Pant:
				
				SetPlayerPant (_equipedItems[i], _equipementColor[i], _remote, _team);
				break;

			case EquipmentData.EquipmentType.Harness:

				// The pod count is the harness basic capacity per 150. The float is cast to int
				// before the integer division, so 450 gives 3, 299 gives 1, and under 150 gives 0.
				SetPlayerPods (equipement.id, _equipementColor[i], (int)equipement.totalCapacityBasic / 150, _remote, _team);
				break;
				
			default:
				
				break;
			}

		}
	}

	#region Equipements

	/// <summary>
	/// Replaces the mask with a new instance under maskTransform and colours it. The mask and its
	/// children go on the "Corpse" layer for a remote player and on "MyCorpse" for the local one.
	/// </summary>
	public void SetPlayerMask(int _equipID, int _colorID, bool _remote, PlayerParams.Team _team = PlayerParams.Team.None)
	{
		DestroyMask ();

		EquipmentData equipement = GameData.GetInstance ().datas.GetEquipmentById (_equipID);

		GameObject prefab = AssetBundleDownloader.LoadResource (equipement.prefab, typeof(GameObject)) as GameObject;

		actualMask = (GameObject)Instantiate (prefab, maskTransform.position, maskTransform.rotation);
		actualMask.transform.parent = maskTransform;

		ColorData colorMask = GameData.GetInstance ().datas.GetColorById (_colorID);

		string glassPrefab = equipement.prefab + "_MAT_" + colorMask.name;
		// The glass material name depends only on the colour, not on the goggle model.
		string matGlassName = "Goggle_Glass_MAT_" + colorMask.name;

		Material material = (Material)AssetBundleDownloader.LoadResource (glassPrefab, typeof(Material));
		actualMask.renderer.material = material;
		
		// Only the first child gets the glass material, and only when the mask has children.
		if(actualMask.transform.childCount > 0)
		{
			Material matGoggleGlass = (Material)AssetBundleDownloader.LoadResource (matGlassName, typeof(Material));
			actualMask.transform.GetChild(0).renderer.material = matGoggleGlass;
		}

		if(_remote)
		{
			UnityTools.SetLayerToParentAndChildren (actualMask.transform, LayerMask.NameToLayer("Corpse"));
		}
		else
		{
			UnityTools.SetLayerToParentAndChildren (actualMask.transform, LayerMask.NameToLayer("MyCorpse"));
		}
	}

	/// <summary>
	/// Removal by Destroy takes effect at end of frame.
	/// </summary>
	public void DestroyMask()
	{
		if (actualMask != null) {
			Destroy(actualMask);
		}
	}

	/// <summary>
	/// The third-person renderer is always recoloured; the first-person one only for the local
	/// player.
	/// </summary>
	public void SetPlayerJersey(int _equipmentId, int _colorID, bool _remote, PlayerParams.Team _team = PlayerParams.Team.None)
	{
		EquipmentData equipement = GameData.GetInstance ().datas.GetEquipmentById (_equipmentId);

		ColorData colorData = GameData.GetInstance ().datas.GetColorById (_colorID);
		string matJerseyName = equipement.prefab + "_MAT_" + colorData.name;
		Material jerseyMaterial = AssetBundleDownloader.LoadResource (matJerseyName, typeof(Material)) as Material;

		jerseyRendererBot.material = jerseyMaterial;

		if(!_remote)
		{
			// Renderer.materials returns a copy, so a new two-slot array is built and assigned
			// back whole: slot 0 keeps its material and slot 1 becomes the jersey.
			Material[] tempMat = new Material[] {jerseyRendererFPS.materials[0], jerseyMaterial};
			jerseyRendererFPS.materials = tempMat;
		}
	}

	/// <summary>
	/// Sets the jersey from a material name instead of equipment and colour ids, falls back to
	/// defaultJersey, and always updates the first-person renderer.
	/// </summary>
	public void SetFPSPlayerJerseyByName(string _name)
	{
		Material jerseyMaterial =  AssetBundleDownloader.LoadResource (_name, typeof(Material)) as Material;
		if (jerseyMaterial == null) {
			jerseyMaterial = defaultJersey;
		}
		jerseyRendererBot.material = jerseyMaterial;
		
		Material[] tempMat = new Material[] {jerseyRendererFPS.materials[0], jerseyMaterial};
		jerseyRendererFPS.materials = tempMat;
	}

	/// <summary>
	/// Works like the jersey setter with a single material: the third-person renderer is always
	/// set, the first-person one only when local.
	/// </summary>
	public void SetPlayerPant(int _equipmentId, int _colorID, bool _remote, PlayerParams.Team _team = PlayerParams.Team.None)
	{
		EquipmentData equipement = GameData.GetInstance ().datas.GetEquipmentById (_equipmentId);
		
		ColorData colorData = GameData.GetInstance ().datas.GetColorById (_colorID);
		string matPantName = equipement.prefab + "_MAT_" + colorData.name;
		Material pantMaterial = AssetBundleDownloader.LoadResource (matPantName, typeof(Material)) as Material;
		
		pantRendererBot.material = pantMaterial;
		
		if(!_remote)
		{
			pantRendererFPS.material = pantMaterial;
		}
	}

	/// <summary>
	/// Spawns _number pods, each on the anchor "Pods_&lt;_number&gt;-&lt;i&gt;" for i from 1 to
	/// _number; a count of 3 uses Pods_3-1 to Pods_3-3. With _number 0 no pod is spawned, but the
	/// prefab is still handed on below.
	/// </summary>
	public void SetPlayerPods(int _equipmentId, int _colorID, int _number, bool _remote, PlayerParams.Team _team = PlayerParams.Team.None)
	{
		// Clearing first keeps repeated calls from stacking pods.
		DestroyPods ();

		EquipmentData equipement = GameData.GetInstance ().datas.GetEquipmentById (_equipmentId);

		GameObject prefab = AssetBundleDownloader.LoadResource (equipement.prefab, typeof(GameObject)) as GameObject;
		
		ColorData colorPods = GameData.GetInstance ().datas.GetColorById (_colorID);
		
		string matGlassName = equipement.prefab + "_MAT_" + colorPods.name;

		Material material = AssetBundleDownloader.LoadResource (matGlassName, typeof(Material)) as Material;
		
		for (int i = 1; i <= _number; ++i) 
		{
			Transform position = podsParent.FindChild("Pods_" + _number + "-" + i);
			
			GameObject tempPod = (GameObject)Instantiate (prefab, position.position, position.rotation);
			tempPod.transform.parent = podsParent;

			// Every pod shares the one material loaded above.
			tempPod.renderer.material = material;
			actualPods.Add(tempPod);
		}
		
		
		// For the local player the pod prefab is also given to a BallsManager on this same
		// GameObject; if there is none, an error is logged.
		if(!_remote)
		{
			BallsManager ballsManager = GetComponent<BallsManager>();
			if(ballsManager != null)
			{
				ballsManager.podPrefab = prefab;
			}
			else
			{
				DB_Debug.AddLogError("Impossible d'accéder au balls manager pour initialiser le pod");
			}
		}
	}

	private void DestroyPods()
	{
		foreach (GameObject pod in actualPods) 
		{
			Destroy(pod);
		}
		actualPods.Clear();
	}

	#endregion


	/// <summary>
	/// Activates each visual piece; unassigned renderers, the mask, weapon and shadow are skipped
	/// by their null checks.
	/// </summary>
	public void ShowVisual()
	{
		if (jerseyRendererBot != null)
			jerseyRendererBot.gameObject.SetActive (true);

		if (jerseyRendererFPS != null)
			jerseyRendererFPS.gameObject.SetActive (true);

		if (pantRendererBot != null)
			pantRendererBot.gameObject.SetActive (true);

		if (pantRendererFPS != null)
			pantRendererFPS.gameObject.SetActive (true);

		if (pantRendererBotHead != null)
			pantRendererBotHead.gameObject.SetActive (true);

		if (actualMask != null)
			actualMask.SetActive (true);

		if(actualWeapon != null)
			actualWeapon.SetActive(true);

		for(int i = 0; i < actualPods.Count; ++i)
		{
			actualPods[i].SetActive(true);
		}

		if(pastilleOmbre != null)
			pastilleOmbre.SetActive(true);
	}

	/// <summary>
	/// Deactivates the same pieces ShowVisual activates, with the same null checks.
	/// </summary>
	public void HideVisual()
	{
		if (jerseyRendererBot != null)
			jerseyRendererBot.gameObject.SetActive (false);
		
		if (jerseyRendererFPS != null)
			jerseyRendererFPS.gameObject.SetActive (false);
		
		if (pantRendererBot != null)
			pantRendererBot.gameObject.SetActive (false);
		
		if (pantRendererFPS != null)
			pantRendererFPS.gameObject.SetActive (false);
		
		if (pantRendererBotHead != null)
			pantRendererBotHead.gameObject.SetActive (false);
		
		if (actualMask != null)
			actualMask.SetActive (false);
		
		if(actualWeapon != null)
			actualWeapon.SetActive(false);
		
		for(int i = 0; i < actualPods.Count; ++i)
		{
			actualPods[i].SetActive(false);
		}
		
		if(pastilleOmbre != null)
			pastilleOmbre.SetActive(false);
	}
}
