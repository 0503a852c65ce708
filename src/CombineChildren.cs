/*
 * Merges the enabled meshes under this object, itself included, into one mesh per material at
 * Start. Each source is moved into this object's local space, grouped by shared material, and has
 * its renderer switched off. With one material the result goes on this object; otherwise each
 * material gets a new child.
 */
using UnyEngineAlias = UnityEngine;
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour {
  public bool generateTriangleStrips = true;
  
  void Start () {
    Component[]	filters	= GetComponentsInChildren( typeof(MeshFilter) );
    Matrix4x4		myTransform	= transform.worldToLocalMatrix;
    Hashtable		materialToMesh	= new Hashtable();
	
    for (int i=0;i<filters.Length;i++) {
      MeshFilter		filter		= (MeshFilter)filters[i];
      Renderer	curRenderer	= filters[i].renderer;
      MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance ();
      instance.mesh = filter.sharedMesh;
      if (curRenderer != null && curRenderer.enabled && instance.mesh != null) {
        // Maps child space to world, then world to this object's space, so the merged mesh lines
        // up when placed here.
        instance.transform = myTransform * filter.transform.localToWorldMatrix;

        Material[] materials = curRenderer.sharedMaterials;
        for (int m=0;m<materials.Length;m++) {
          // Materials past the submesh count reuse the last submesh: three materials on a
          // two-submesh mesh give 0, 1, 1.
          instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);

          ArrayList objects = (ArrayList)materialToMesh[materials[m]];
          if (objects != null) {
            objects.Add(instance);
          }
          else {
            objects = new ArrayList ();
            objects.Add(instance);
            materialToMesh.Add(materials[m], objects);
          }
        }
	
        // Hiding merged sources keeps each mesh from drawing twice; this object's own renderer may
        // be hidden here too.
        curRenderer.enabled = false;
      }
    }
    
    foreach (DictionaryEntry de in materialToMesh) {
      ArrayList elements = (ArrayList)de.Value;
      MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));
    
      if (materialToMesh.Count == 1) {
        if (GetComponent(typeof(MeshFilter)) == null)
          gameObject.AddComponent(typeof(MeshFilter));
        if (!GetComponent("MeshRenderer"))
          gameObject.AddComponent("MeshRenderer");
			
        MeshFilter filter	= (MeshFilter)GetComponent(typeof(MeshFilter));
        filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
        renderer.material = (Material)de.Key;
        // Needed because the loop above may have hidden this object's own renderer.
        renderer.enabled = true;
        
      }
      else {
        GameObject go = new GameObject("Combined mesh");
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.identity;
        // An identity local transform keeps the merged vertices, already in this object's space,
        // where the sources were.
        go.transform.localPosition = Vector3.zero;
	
        go.AddComponent(typeof(MeshFilter));
        go.AddComponent("MeshRenderer");
        go.renderer.material = (Material)de.Key;
        MeshFilter filter	= (MeshFilter)go.GetComponent(typeof(MeshFilter));
        filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
      }
    }
  }
}
