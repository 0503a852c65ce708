/*
 * A yes/no popup with no behavior of its own beyond what YesNoPopup provides.
 */
using UnityEngine;

public class BuyPromoPopup : YesNoPopup
{
}
