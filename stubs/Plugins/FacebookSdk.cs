/*
 * Stands in for the Facebook SDK for Unity (namespace Facebook: FB, FBResult, FacebookDelegate).
 * Sign-in is not rebuilt: nobody is logged in, and a request dialog answers, on a later frame,
 * as cancelled. Own code, written from the callers in src/.
 */
namespace Facebook
{
	public delegate void FacebookDelegate(FBResult result);

	public class FBResult
	{
		public FBResult(string text, string error = null)
		{
			Text = text;
			Error = error;
		}

		public string Text { get; private set; }

		public string Error { get; private set; }
	}

	public static class FB
	{
		/// <summary>The request dialog is closed by the user: {"cancelled":true}.</summary>
		public static void AppRequest(string message, string[] to = null, string filters = "", string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
		{
			if (callback != null)
				Prime31.PluginAnswers.Later(delegate { callback(new FBResult("{\"cancelled\":true}")); });
		}
	}
}
