/*
 * A Popup subclass that adds no members, so it behaves exactly as Popup.
 */
using UnityEngine;

public class LogoPopup : Popup 
{
	
}
