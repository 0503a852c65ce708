using UnityEngine;

[System.Serializable]
public class PromoData
{
    public int id;
    public string name;
    public int equipmentID;
    public int xfpd;
    public bool enabled;
    public string sku;

    private IAPProduct product;

    public void Init(string _id, string _name, string _equipmentID, string _xfpd, string _enabled, string _sku)
    {
        id = int.Parse(_id);
        name = _name;
        equipmentID = int.Parse(_equipmentID);
        xfpd = int.Parse(_xfpd);
        enabled = bool.Parse(_enabled);
        sku = _sku;
    }

    /// <summary>
    /// Set the real In App Purchase product during initialization of the shop
    /// </summary>
    public void SetStoreProduct(IAPProduct product)
    {
        this.product = product;
    }

    /// <summary>
    /// Return the real In App Purchase object.
    /// </summary>
    public IAPProduct GetStoreProduct()
    {
        return product;
    }
}
