/*
 * The tutorial's own screen, added by Tuto1 under the in-game GUI: the panels of each step, the
 * fader, the aim indicators and the feedback labels, which Tuto1 shows and moves itself. Its two
 * buttons close the welcome panel and the victory panel, and tell Tuto1 through the delegates.
 */
using UnityEngine;

public class IG_Tuto : MonoBehaviour
{
	public delegate void VoidDelegate();

	public VoidDelegate OnWelcomePanelClose;
	public VoidDelegate OnRewardPanelClose;

	public GameObject Layer_Fader;
	public GameObject Layer_Tuto_Welcome;
	public GameObject Layer_Tuto_AimShoot;
	public GameObject Layer_Tuto_Aim;
	public GameObject Layer_Tuto_Shoot;
	public GameObject Layer_Tuto_Walk;
	public GameObject Layer_Tuto_Run;
	public GameObject Layer_Tuto_Crouch;
	public GameObject Layer_Tuto_Reward;
	public GameObject Layer_Tuto_Victory;
	public GameObject Layer_LittleSkip;
	public GameObject Layer_Tuto_WalkHelpers;
	public GameObject Tuto_Content_Grp_Layers;

	public GameObject instructionsBig;
	public UILabel instructionBigTitre;
	public UILabel instructionBigSousTitre;
	public UILabel FeedbackLbl;
	public UILabel lbl_wrongway;

	public GameObject UI_LeftTargetIndicatorTrail;
	public GameObject UI_LeftTargetIndicatorEnd;
	public GameObject UI_LeftTargetIndicatorEndHalo;
	public GameObject UI_LeftTargetIndicatorStart;
	public GameObject FocusMask;
	public GameObject UI_CrossDirection;

	public GameObject BeforeSwipe;
	public GameObject AfterSwipe1;
	public GameObject AfterSwipe2;

	public void CloseWelcomePanel()
	{
		Layer_Tuto_Welcome.SetActive(false);
		if (OnWelcomePanelClose != null)
			OnWelcomePanelClose();
	}

	public void CloseRewardPanel()
	{
		Layer_Tuto_Victory.SetActive(false);
		if (OnRewardPanelClose != null)
			OnRewardPanelClose();
	}
}
