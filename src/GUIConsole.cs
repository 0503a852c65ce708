using System.Collections.Generic;
using UnityEngine;

// The match's log in the HUD: who hit whom, who came and left; the last maxLines lines.
public class GUIConsole : MonoBehaviour
{
	public static GUIConsole Instance;

	public UILabel label;
	public int maxLines = 6;

	private List<string> lines = new List<string>();

	private void Awake()
	{
		Instance = this;
	}

	public void AddInfos(string _infos)
	{
		lines.Add(_infos);
		if (lines.Count > maxLines)
			lines.RemoveAt(0);
		label.text = string.Join("\n", lines.ToArray());
	}

	public void AddHit(PhotonPlayer _shooter, PhotonPlayer _hit)
	{
		AddInfos(_shooter.name + " > " + _hit.name);
	}

	public void AddHit(PlayerParams _shooter, PlayerParams _hit)
	{
		AddInfos(_shooter.GetPseudo() + " > " + _hit.GetPseudo());
	}
}
