/*
 * Declares the kinds of collectable item: coin, fuel, power-up and blueprint.
 */
using UnityEngine;

public enum Collectables
{
    coin,
    fuel,
    powerUp,
    blueprint
}
