/*
 * Downloads content bundles and serves assets from them. Bundles live in a static dictionary keyed
 * by identifier, so the static lookup methods can reach them whichever instance loaded them.
 * LoadBundle starts a download coroutine that stores the bundle and raises successEvent on
 * success, or raises failEvent with the error. LoadResource is the read side, fetching assets by
 * name for UI code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AssetBundleDownloader : MonoBehaviour
{
	static AssetBundleDownloader Instance;
	public delegate void StringCallback(string error);
	public delegate void StringIntCallback(string error, int version);
	
	bool downloading = false;
	string downloadingBundleName;
	WWW download = null;
	
	public StringIntCallback successEvent;
	public StringCallback failEvent;
	
	static Dictionary <string, AssetBundle> bundles = new Dictionary <string, AssetBundle>();
	
	#region Methodes static
	public static AssetBundleDownloader GetInstance()
	{
		if(Instance == null)
		{
			GameObject _go = GameObject.Find("AssetBundleDownloader");
			if(_go == null)
			{
				_go = Instantiate(Resources.Load("AssetBundleDownloader")) as GameObject;
				_go.name = "AssetBundleDownloader";
			}
			
			Instance = _go.GetComponent<AssetBundleDownloader>();
		}
		
		return Instance;
	}
	
	/// <summary>
	/// Replaces an existing entry, so reloading an identifier makes later lookups use the new
	/// bundle.
	/// </summary>
	static void AddBundleToHashtable (string _identifiant, AssetBundle _bundle)
	{
		if( bundles.ContainsKey(_identifiant) )
			bundles[_identifiant] = _bundle;
		else
			bundles.Add(_identifiant, _bundle);
	}
	
	/// <summary>
	/// An unknown identifier logs an error and returns null.
	/// </summary>
	public static AssetBundle GetBundle (string _identifiant)
	{	
		if(bundles.ContainsKey(_identifiant))
			return bundles[_identifiant];
		else
		{
			DB_Debug.AddLogError("Aucun bundle '"+_identifiant+"' présent dans l'application");
			return null;
		}
	}
	
	public static void LogContent()
	{
		foreach(string _key in bundles.Keys)
		{
			DB_Debug.AddLog("Bundle : " + _key);
			
			Object[] _list = bundles[_key].LoadAll();
			for(int i=0; i<_list.Length; i++)
			{
				DB_Debug.AddLog("Content : " + _list[i].name);
			}
		}
	}
	
	/// <summary>
	/// Built-in Resources take priority. Only a miss searches the bundles, and the first bundle in
	/// dictionary order that contains the name is used. When nothing matches, it logs and returns
	/// null.
	/// </summary>
	public static UnityEngine.Object LoadResource(string _name, System.Type _typeObjet)
	{
		UnityEngine.Object _assetObjet = Resources.Load(_name, _typeObjet);
		
		if(_assetObjet == null)
		{
			foreach(string _keyBundle in bundles.Keys)
			{
				if(bundles[_keyBundle].Contains(_name))
				{
					_assetObjet = bundles[_keyBundle].Load(_name, _typeObjet);
					
					return _assetObjet;
				}
			}
			
			DB_Debug.AddLogError("No resource with the name : " + _name + " found.");
			return null;
		}
		else
			return _assetObjet;
	}
	
	/// <summary>
	/// Reassigns each material the shader of the same name found in the running player, and logs
	/// any name that is not found.
	/// </summary>
	public static void RefreshShaders(GameObject _newObject)
	{
		foreach (Material _mat in _newObject.renderer.materials)
		{
			string _nameShader = _mat.shader.name;
			Shader _shader = Shader.Find(_nameShader);
			
			if(_shader != null)
				_mat.shader = _shader;
			else
				DB_Debug.AddLog("unable to refresh shader: " + _nameShader + " in material " + _mat.name);
		}
	}
	
	public static void UnloadResources()
	{
		foreach (string _keyBundle in bundles.Keys)
		{
			// Unload(true) also destroys assets already loaded from each bundle, so objects using
			// them lose that content.
			bundles[_keyBundle].Unload(true);
		}
		bundles.Clear();
	}
	#endregion
	
	void Awake()
	{
		DontDestroyOnLoad(gameObject); // Permet de ne pas détruire l'objet quand une nouvelle sence est chargée
	}

	public void LoadBundle(string _identifiant, string _URL, int _version)
	{
		StartCoroutine( DownloadBundle(_identifiant, _URL, _version) );
	}
	
	IEnumerator DownloadBundle (string _identifiant, string _URL, int _version)
	{
		DB_Debug.AddLog("Download bundle : " + _identifiant + " URL: " + _URL + " Version: " + _version);

		downloading = true;
		downloadingBundleName = _identifiant;
		
		// The same bundle can't be loaded twice: the one loaded before is released first.
		if(bundles.ContainsKey(_identifiant))
		{
			bundles[_identifiant].Unload(false);
			bundles.Remove(_identifiant);
		}
		
		// Unity caches by URL and version. The same version reuses the cached copy, and a higher
		// version downloads again.
		download = WWW.LoadFromCacheOrDownload (_URL, _version);
		
		yield return download;
		
		downloading = false;

		if(download.error != null)
		{
			DB_Debug.AddLogError(download.error);
			if(failEvent != null)
			{
				failEvent("Erreur lors du chargement du package : " + _identifiant + " : " + download.error);
			}
		}
		else
		{
			AddBundleToHashtable(_identifiant, download.assetBundle);

			if(successEvent != null)
				successEvent(_identifiant, _version);

		}
	}
	
	public bool IsDownloading()
	{
		return downloading;
	}
	
	/// <summary>
	/// Returns progress as a percentage from 0 to 100 while downloading, so 0.42 becomes 42, and
	/// returns -1 when idle.
	/// </summary>
	public float GetAvancement()
	{
		if(IsDownloading())
			return download.progress*100;
		else
			return -1;
	}
	
	/// <summary>
	/// Returns "None" when no download is running.
	/// </summary>
	public string GetDownloadingBundleName()
	{
		if(IsDownloading())
			return downloadingBundleName;
		else
			return "None";
	}
}
