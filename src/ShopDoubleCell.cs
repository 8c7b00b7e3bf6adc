using System;
using UnityEngine;

/// <summary>
/// A shop row of two cells side by side, each a ShopSingleCell given one goods id of the row.
/// </summary>
public class ShopDoubleCell : MonoBehaviour
{
    [SerializeField]
    private ShopSingleCell leftCell;
    [SerializeField]
    private ShopSingleCell rightCell;

    /// <summary>
    /// goodsIds holds the two ids of the row; a right id of 0 (the last row of an odd list) hides
    /// the right cell. minMaxCounts, when given, holds the purchase counts in the same order.
    /// </summary>
    public void SetData(int[] goodsIds, ISceneLogic scene, DateTime nowTime, Action<int, int> touchCB,
                        MinMaxInt[] minMaxCounts, Action<int> materialInfoCB)
    {
        leftCell.SetData(goodsIds[0], scene, nowTime, touchCB, minMaxCounts != null ? minMaxCounts[0] : null, materialInfoCB);
        rightCell.SetData(goodsIds[1], scene, nowTime, touchCB, minMaxCounts != null ? minMaxCounts[1] : null, materialInfoCB);
    }
}
