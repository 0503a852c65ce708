/*
 * Shows one GameObject from LayersNodes at a time, stepped by prev and next, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DebugList : MonoBehaviour
{
	//=====
	public GameObject LayersParent;
	public GameObject[] LayersNodes;
	
	private int index = 0;
	private bool inited = false;
	
	//=====
	public void prev()
	{
		if (!inited) {	Init();	inited = true; }
		
		if (index > 0) {	index--;	draw(); }
	}
	
	public void next()
	{
		if (!inited) {	Init();	inited = true; }
		
		if (index < LayersNodes.Length-1) { index++;	draw(); }
	}
	
	/// <summary>
	/// Hides every node and its direct children, then shows only the one at index.
	/// </summary>
	public void draw()
	{
		for (int i = 0; i < LayersNodes.Length; i++)
		{
			LayersNodes[i].SetActive(false);
			foreach (Transform child in LayersNodes[i].transform) {	child.gameObject.SetActive(false); }
		}
		
		LayersNodes[index].SetActive(true);
		foreach (Transform child in LayersNodes[index].transform) {	child.gameObject.SetActive(true); }
	}
    
    private void Init()
    {
        int i = 0;
        // Fills the existing array in child order, so it needs at least as many slots as
        // LayersParent has children.
        foreach (Transform child in LayersParent.transform) {   LayersNodes[i] = child.gameObject; i++; }
    }
}
