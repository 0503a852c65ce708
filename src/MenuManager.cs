using UnityEngine;

public class MenuManager : MonoBehaviour
{
	[SerializeField]
	private GameObject MainMenu;
	[SerializeField]
	private GameObject SinglePlayerMenu;
	[SerializeField]
	private GameObject MultiplayerIndexMenu;
	[SerializeField]
	private GameObject MultiplayerMatchmakingQueueMenu;
	[SerializeField]
	private GameObject MultiplayerMatchmakingCallMenu;
	[SerializeField]
	private GameObject ShopMenu;

	private GameObject activeMenu;


	private static MenuManager m_Instance;
	/// <summary>
	/// Pour les classes qui aurait besoins de récupérer une isntance de cette classe
	/// </summary>
	/// <returns>Retourne l'instance de cette classe.</returns>
	public static MenuManager GetInstance()
	{
	    return m_Instance;
	}
	
	/// <summary>
	/// Awake est appelé au moment de la création de l'objet auquel est attaché ce script.
	/// Cet implémentation s'occupe de l'instance du singleton de cette classe.
	/// </summary>
	void Awake()
	{
	    m_Instance = this;
		Initialize();
	}

	private void Initialize()
	{
		ShowMenu(Menus.Main);
	}

	public enum Menus
	{
		Main,
		SinglePlayer,
		MultiplayerIndex,
		MultiplayerMatchmakingQueue,
		MultiplayerMatchmakingCall,
		Shop
	}

	public void ShowMenu(Menus menu)
	{
		if(activeMenu != null)
			activeMenu.SetActive(false);

		switch(menu)
		{
			case Menus.Main:
				activeMenu = MainMenu;
			break;

			case Menus.SinglePlayer:
				activeMenu = SinglePlayerMenu;
			break;

			case Menus.MultiplayerIndex:
				activeMenu = MultiplayerIndexMenu;
			break;

			case Menus.MultiplayerMatchmakingQueue:
				activeMenu = MultiplayerMatchmakingQueueMenu;
			break;

			case Menus.MultiplayerMatchmakingCall:
				activeMenu = MultiplayerMatchmakingCallMenu;
			break;

			case Menus.Shop:
				activeMenu = ShopMenu;
			break;
		}

		activeMenu.SetActive(true);
	}
}
