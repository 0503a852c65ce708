/*
 * Stands in for the MOGA game controller plug-in (Moga_Controller, Moga_ControllerManager,
 * namespace MogaLibrary). There is no controller here: the controller reports itself
 * disconnected, no key down and every axis at rest. Own code, written from the callers in src/.
 */
using UnityEngine;

namespace MogaLibrary
{
	/// <summary>The controller's connection states, as getState(STATE_CONNECTION) reports them.</summary>
	public static class MogaConnection
	{
		public const int Disconnected = Moga_Controller.ACTION_DISCONNECTED;
		public const int Connected = Moga_Controller.ACTION_CONNECTED;
	}
}

public class Moga_Controller
{
	public const int ACTION_DOWN = 0;
	public const int ACTION_UP = 1;
	public const int ACTION_DISCONNECTED = 0;
	public const int ACTION_CONNECTED = 1;
	public const int STATE_CONNECTION = 1;

	public Moga_Controller(AndroidJavaObject activity, AndroidJavaObject controller)
	{
	}

	public static AndroidJavaObject getInstance(AndroidJavaObject activity)
	{
		return null;
	}

	public void init()
	{
	}

	public void onResume()
	{
	}

	public void onPause()
	{
	}

	public void onExit()
	{
	}

	public int getState(int state)
	{
		return state == STATE_CONNECTION ? ACTION_DISCONNECTED : 0;
	}

	public int getKeyCode(int keyCode)
	{
		return ACTION_UP;
	}

	public float getAxisValue(int axis)
	{
		return 0f;
	}
}

public class Moga_ControllerManager : MonoBehaviour
{
	public static Moga_Controller sMogaController;

	public bool isControllerConnected()
	{
		return sMogaController != null && sMogaController.getState(Moga_Controller.STATE_CONNECTION) == Moga_Controller.ACTION_CONNECTED;
	}
}
