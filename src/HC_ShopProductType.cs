/*
 * A shop category tab that shows a focus sprite while its checkbox is checked and reports its
 * product type to the shop menu singleton when clicked.
 */
using UnityEngine;

public class HC_ShopProductType : MonoBehaviour
{
	[SerializeField]
	private HC_ShopProductMenu.ProductTypes type;

	[SerializeField]
	private GameObject focusSprite;

	[SerializeField]
	private UILabel categoryNameLabel;

	private UICheckbox checkbox;

	private void Awake()
	{
		checkbox = GetComponent<UICheckbox>();
		OnCheckboxChanged();
	}

	private void OnCheckboxChanged()
	{
		focusSprite.SetActive(checkbox.isChecked);
	}

	private void OnClick()
	{
		HC_ShopProductMenu.Instance.OnProductTypeSelected(type);
	}

	private void SetState(bool _state)
	{
		GetComponent<BoxCollider>().enabled = _state;
		// A disabled tab ignores clicks and draws its label at half opacity.
		categoryNameLabel.alpha = _state ? 1 : 0.5f;
	}
}
