// The end of the menu scene's intro, as its splash animation gives it in the game: once the data are loaded (a first
// login, or back from another scene), the splash hides and MainController.masqueSplash starts the menu.
using UnityEngine;

public class IntroEnd : MonoBehaviour
{
	public MainController controller;

	void OnEnable()
	{
		GameData.OnEndLoadDatas += End;
	}

	void OnDisable()
	{
		GameData.OnEndLoadDatas -= End;
	}

	void End()
	{
		gameObject.SetActive(false);
		controller.masqueSplash();
	}
}
