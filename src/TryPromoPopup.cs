/*
 * Adds nothing to Popup; gives the try-promo prefab its own component type.
 */
using UnityEngine;

public class TryPromoPopup : Popup {

}
