/*
 * Stands in for the GameAnalytics SDK (GA.API.Design.NewEvent, GA.API.GenericInfo.UserID).
 * Analytics is not rebuilt: each design event is written to the Debug log. Own code, written from
 * the callers in src/.
 */
using UnityEngine;

namespace GA
{
	public static class API
	{
		public static class Design
		{
			public static void NewEvent(string eventName)
			{
				Debug.Log("GA design event: " + eventName);
			}

			public static void NewEvent(string eventName, float eventValue)
			{
				Debug.Log("GA design event: " + eventName + " = " + eventValue);
			}
		}

		public static class GenericInfo
		{
			/// <summary>The analytics user id: this device's id.</summary>
			public static string UserID
			{
				get { return SystemInfo.deviceUniqueIdentifier; }
			}
		}
	}
}
