/*
 * Holds a fixed PhotonView ID for gameMode in one constant, so every client uses the same number.
 */
using UnityEngine;

public static class PhotonViewManager
{
	//[===========================================================================]
	#region CLASSES

	public class ManualIDs
	{
		public const int gameMode = 990;
	}
	
	#endregion
	//[===========================================================================]
}
