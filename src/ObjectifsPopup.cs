/*
 * A validation popup with two extra message lines. Init fills them, then passes the first text and
 * the callbacks to the six-argument Init.
 */
using UnityEngine;

public class ObjectifsPopup : ValidationPopup
{
	public UILabel message2;
	public UILabel message3;
	
	public void Init(string _title, string _text1, string _text2, string _text3, ObjectDelegate _onValid, object _validParameter = null, ObjectDelegate _onDestroy = null, object _destroyParameter = null)
	{
		message2.text = _text2;
		message3.text = _text3;
		Init(_title, _text1, _onValid, _validParameter, _onDestroy, _destroyParameter);
	}
}
