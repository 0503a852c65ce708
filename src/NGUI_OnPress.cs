using UnityEngine;

/// <summary>
/// Cette classe permet d'appeler une fonction lors de l'appui sur un bouton (c'est un équivalent de onPress pour NGUI).
/// </summary>
public class NGUI_OnPress : MonoBehaviour
{
	public delegate void VoidDelegate();
	public VoidDelegate OnPressCallback;

	public void OnPress(bool pressed)
	{
		if(pressed && OnPressCallback != null)
		{
			OnPressCallback();
		}
	}
}
