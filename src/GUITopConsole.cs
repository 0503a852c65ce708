using System.Collections.Generic;
using UnityEngine;

// The match's news at the top of the screen (NGUI markup): each message stays messageDuration seconds, the
// newest last, at most maxMessages at a time.
public class GUITopConsole : MonoBehaviour
{
	public static GUITopConsole instance;

	public UILabel label;
	public int maxMessages = 3;
	public float messageDuration = 4f;

	private List<string> messages = new List<string>();

	private void Awake()
	{
		instance = this;
	}

	public void AddMessage(string _message)
	{
		messages.Add(_message);
		if (messages.Count > maxMessages)
			messages.RemoveAt(0);
		Refresh();
		Invoke("RemoveOldestMessage", messageDuration);
	}

	private void RemoveOldestMessage()
	{
		if (messages.Count > 0)
			messages.RemoveAt(0);
		Refresh();
	}

	private void Refresh()
	{
		label.text = string.Join("\n", messages.ToArray());
	}
}
