/*
 * Places paint splat objects where shots hit and keeps only the most recent ones. GetInstance
 * finds or creates the single manager. Awake builds one empty quad per splat material to act as a
 * parent. AddImpact spawns a splat under one of those parents, then trims the oldest so the list
 * stays within maxImpacts.
 */
using UnityEngine;
using System.Collections.Generic;

public class ImpactManager : MonoBehaviour
{
	static ImpactManager Instance;
	List<GameObject> impacts = new List<GameObject>();
	public int maxImpacts = 15;
	public int nbrImpactRefreshMesh = 10;
	int refreshMeshCount = 0;
	public GameObject impactObject;
	
	public Material[] splatMaterials;
	MeshFilter[] splatsVarieties;
	
	#region initialisation
	/// <summary>
	/// Finds a scene object named "ImpactManager" or instantiates the Resources prefab of that
	/// name, then caches its component so later calls skip the search.
	/// </summary>
	public static ImpactManager GetInstance()
	{
		if( Instance == null )
		{
			GameObject _go = GameObject.Find( "ImpactManager" );
			if( _go == null )
			{
				_go = Instantiate( Resources.Load( "ImpactManager" ) ) as GameObject;
				_go.name = "ImpactManager";
			}
			
			Instance = _go.GetComponent<ImpactManager>();
		}
		
		return Instance;
	}
	#endregion
	
	// Use this for initialization
	void Awake ()
	{
		InitSplatGameObjects();
		
		// Keeps the refresh batch no larger than the cap, so with maxImpacts 15 a value of 20
		// becomes 15.
		if(nbrImpactRefreshMesh > maxImpacts)
		{
			nbrImpactRefreshMesh = maxImpacts;
		}
	}
	
	void InitSplatGameObjects()
	{
		// One parent quad per material, index-aligned with splatMaterials, so splatsVarieties[i]
		// holds splats drawn with splatMaterials[i].
		splatsVarieties = new MeshFilter[splatMaterials.Length];
		
		for(int i=0; i<splatMaterials.Length; i++)
		{
			GameObject _newSplat = GameObject.CreatePrimitive(PrimitiveType.Quad);
			_newSplat.transform.parent = transform;
			// The quad only acts as a container and drawable, so its collider is removed and
			// physics and raycasts ignore it.
			Destroy(_newSplat.collider);
			_newSplat.name = splatMaterials[i].name;
			
			MeshFilter _mf = _newSplat.GetComponent<MeshFilter>();
			_mf.mesh = new Mesh();
			
			MeshRenderer _mr = _newSplat.GetComponent<MeshRenderer>();
			_mr.castShadows = false;
			_mr.receiveShadows = false;
			_mr.material = splatMaterials[i];
			
			splatsVarieties[i] = _mf;
		}
	}
	
	public void AddImpact(Vector3 _position, Vector3 _normal)
	{
		refreshMeshCount ++;
		// The tiny offset along the normal lifts the splat just off the surface, so it does not
		// flicker against a surface in the same plane.
		GameObject _newObject = Instantiate(impactObject, _position + _normal * 0.0001f, Quaternion.identity) as GameObject;
		_newObject.transform.up = _normal;		
		
		// After transform.up is set to the normal, a local Y rotation spins the splat around that
		// normal, which varies how repeated splats look.
		_newObject.transform.Rotate(0, Random.Range(0, 360), 0);
		
		int _randMat = Random.Range(0, splatMaterials.Length);
		_newObject.renderer.material = splatMaterials[_randMat];
		_newObject.transform.parent = splatsVarieties[_randMat].transform;
		
		impacts.Add(_newObject);
		
		RefreshMaxImpacts();

		RefreshMesh();
	}
	
	void RefreshMaxImpacts()
	{
		// Each call adds one splat, so removing index 0 once keeps the count at maxImpacts. For
		// example, the 16th splat with a cap of 15 destroys the first.
		if(impacts.Count > maxImpacts)
		{
			Destroy(impacts[0]);
			impacts.RemoveAt(0);
		}
	}
	
	void RefreshMesh()
	{
	}
	
	void CombineMeshes(int indexMaterial)
	{
		CombineInstance[] _combine = new CombineInstance[impacts.Count];
		
		for(int i=0; i<impacts.Count; i++)
		{
		  	MeshFilter _mf = impacts[i].GetComponent<MeshFilter>();
			
			_combine[i].mesh = _mf.sharedMesh;
			_combine[i].transform = _mf.transform.localToWorldMatrix;
			
			impacts[i].SetActive(false);
		}
		
		splatsVarieties[indexMaterial].mesh = new Mesh();
		splatsVarieties[indexMaterial].mesh.CombineMeshes(_combine);
	}
}
