/*
 * Stands in for the Prime31 plug-ins the scripts use: MonoBehaviourGUI, Utils.logObject, Google
 * Cloud Messaging (push registration), the Android Facebook plug-in (FacebookAndroid,
 * FacebookManager, Prime31.Facebook) and the store (IAP, IAPProduct). No device service is
 * rebuilt: push registration fails as on a device without the service, the Facebook session is
 * never open (every login, request or post answers cancelled / not logged in), and the store lists
 * each product asked for, unpriced ("n/a"), and answers every purchase as failed, unpaid. Answers
 * come on a later frame, as the native plug-ins send them. Own code, written from the callers in src/.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Prime31
{
	public class MonoBehaviourGUI : MonoBehaviour
	{
	}

	public static class Utils
	{
		/// <summary>Writes the object (dictionaries and lists spelled out) to the Debug log.</summary>
		public static void logObject(object obj)
		{
			StringBuilder sb = new StringBuilder();
			Append(sb, obj);
			Debug.Log(sb.ToString());
		}

		private static void Append(StringBuilder sb, object obj)
		{
			if (obj == null)
			{
				sb.Append("null");
			}
			else if (obj is string)
			{
				sb.Append(obj);
			}
			else if (obj is IDictionary)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in (IDictionary)obj)
				{
					sb.Append(first ? " " : ", ").Append(e.Key).Append(": ");
					Append(sb, e.Value);
					first = false;
				}
				sb.Append(" }");
			}
			else if (obj is IEnumerable)
			{
				sb.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)obj)
				{
					sb.Append(first ? " " : ", ");
					Append(sb, item);
					first = false;
				}
				sb.Append(" ]");
			}
			else
			{
				sb.Append(obj);
			}
		}
	}

	public static class GoogleCloudMessagingManager
	{
		public static event Action<Dictionary<string, object>> notificationReceivedEvent;
		public static event Action<string> registrationSucceededEvent;
		public static event Action<string> registrationFailedEvent;
		public static event Action<string> unregistrationFailedEvent;
		public static event Action unregistrationSucceededEvent;

		internal static void RaiseRegistrationFailed(string error)
		{
			if (registrationFailedEvent != null)
				registrationFailedEvent(error);
		}
	}

	public static class GoogleCloudMessaging
	{
		/// <summary>There is no push service here: registration fails on a later frame.</summary>
		public static void register(string gcmSenderId)
		{
			PluginAnswers.Later(delegate { GoogleCloudMessagingManager.RaiseRegistrationFailed("SERVICE_NOT_AVAILABLE"); });
		}
	}

	/// <summary>Prime31's Facebook helper: no session is open, so every post answers "not logged in".</summary>
	public class Facebook
	{
		private static Facebook instanceField;

		public static Facebook instance
		{
			get
			{
				if (instanceField == null)
					instanceField = new Facebook();
				return instanceField;
			}
		}

		public void postImage(byte[] image, string message, Action<string, object> completionHandler)
		{
			NotLoggedIn(completionHandler);
		}

		public void postMessage(string message, Action<string, object> completionHandler)
		{
			NotLoggedIn(completionHandler);
		}

		public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler)
		{
			NotLoggedIn(completionHandler);
		}

		private static void NotLoggedIn(Action<string, object> completionHandler)
		{
			if (completionHandler != null)
				PluginAnswers.Later(delegate { completionHandler("not logged in", null); });
		}
	}

	/// <summary>The store: it lists each product asked for, with no price, restores nothing and every purchase fails, unpaid.</summary>
	public static class IAP
	{
		public static void init(string androidPublicKey)
		{
		}

		public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
		{
			if (completionHandler != null)
			{
				List<IAPProduct> products = new List<IAPProduct>();
				foreach (string id in androidSkus)
					products.Add(new IAPProduct { productId = id, title = id, price = "n/a", description = string.Empty, currencyCode = string.Empty });
				PluginAnswers.Later(delegate { completionHandler(products); });
			}
		}

		public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
		{
			Unpaid(productId, completionHandler);
		}

		public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
		{
			Unpaid(productId, completionHandler);
		}

		public static void restoreCompletedTransactions(Action<string> completionHandler)
		{
		}

		private static void Unpaid(string productId, Action<bool, string> completionHandler)
		{
			if (completionHandler != null)
				PluginAnswers.Later(delegate { completionHandler(false, "purchase of " + productId + " failed: the store is not available"); });
		}
	}

	/// <summary>Runs the plug-ins' answers on a later frame.</summary>
	internal class PluginAnswers : MonoBehaviour
	{
		private static PluginAnswers runner;
		private readonly List<Action> pending = new List<Action>();

		internal static void Later(Action action)
		{
			if (runner == null)
			{
				runner = new GameObject("PluginAnswers").AddComponent<PluginAnswers>();
				DontDestroyOnLoad(runner.gameObject);
			}
			runner.pending.Add(action);
		}

		private void Update()
		{
			Action[] now = pending.ToArray();
			pending.Clear();
			foreach (Action a in now)
				a();
		}
	}
}

public enum FacebookSessionDefaultAudience
{
	NONE,
	ONLY_ME,
	FRIENDS,
	EVERYONE
}

/// <summary>The Android Facebook plug-in: the session never opens; logins and requests fail on a later frame.</summary>
public static class FacebookAndroid
{
	public static void init()
	{
	}

	public static bool isSessionValid()
	{
		return false;
	}

	public static string getAccessToken()
	{
		return string.Empty;
	}

	public static List<object> getSessionPermissions()
	{
		return new List<object>();
	}

	public static void loginWithReadPermissions(string[] permissions)
	{
		Prime31.PluginAnswers.Later(delegate { FacebookManager.RaiseLoginFailed("cancelled"); });
	}

	public static void reauthorizeWithReadPermissions(string[] permissions)
	{
		Prime31.PluginAnswers.Later(delegate { FacebookManager.RaiseReauthorizationFailed("not logged in"); });
	}

	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
	{
		Prime31.PluginAnswers.Later(delegate { FacebookManager.RaiseReauthorizationFailed("not logged in"); });
	}

	public static void graphRequest(string graphPath, string httpMethod, Dictionary<string, string> parameters)
	{
		Prime31.PluginAnswers.Later(delegate { FacebookManager.RaiseGraphRequestFailed("not logged in"); });
	}

	public static void showDialog(string dialogType, Dictionary<string, string> options)
	{
		Debug.Log("FacebookAndroid.showDialog " + dialogType + ": not logged in, no dialog shown");
	}

	public static void logout()
	{
	}
}

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action preLoginSucceededEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action reauthorizationSucceededEvent;
	public static event Action<string> reauthorizationFailedEvent;
	public static event Action<object> graphRequestCompletedEvent;
	public static event Action<string> graphRequestFailedEvent;

	internal static void RaiseLoginFailed(string error)
	{
		if (loginFailedEvent != null)
			loginFailedEvent(error);
	}

	internal static void RaiseReauthorizationFailed(string error)
	{
		if (reauthorizationFailedEvent != null)
			reauthorizationFailedEvent(error);
	}

	internal static void RaiseGraphRequestFailed(string error)
	{
		if (graphRequestFailedEvent != null)
			graphRequestFailedEvent(error);
	}
}

/// <summary>A store product, as the store stand-in lists it.</summary>
public class IAPProduct
{
	public string productId;
	public string title;
	public string price;
	public string description;
	public string currencyCode;

	public override string ToString()
	{
		return string.Format("<IAPProduct> productId: {0}, title: {1}, price: {2}", productId, title, price);
	}
}
