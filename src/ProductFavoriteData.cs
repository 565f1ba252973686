/*
 * Links a favorite's own Id to the Product_Id it marks, taken by the constructor in that order.
 */
using UnityEngine;

public struct ProductFavoriteData
{
    public string Id;
    public string Product_Id;

    public ProductFavoriteData(string fid,string pid)
    {
        Id = fid;
        Product_Id = pid;
    }
}
