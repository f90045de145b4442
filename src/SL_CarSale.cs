/*
 * Save record of the car sale offer and its outcome counts.
 */
using System;

[Serializable]
public struct SL_CarSale
{
    public bool foundCar;
    public int carIndex;
    public int boughtCarsCount;
    public int rejectedCarsCount;
    public bool rejected;
}
