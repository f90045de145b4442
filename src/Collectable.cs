using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pickup: coin, fuel can, blueprint or power-up. The player's car (tag "Player") collects it on
/// entry; the pickup counts into the running game and the object goes.
/// </summary>
public class Collectable : MonoBehaviour
{
    /// <summary>
    /// Every enabled pickup of the scene; the car checks its distance to them.
    /// </summary>
    public static List<Collectable> all = new List<Collectable>();

    public Collectables type;
    public int value = 1;

    private bool collected;

    void OnEnable()
    {
        all.Add(this);
    }

    void OnDisable()
    {
        all.Remove(this);
    }

    void OnTriggerEnter(Collider c)
    {
        if (collected || !c.CompareTag("Player"))
        {
            return;
        }
        collected = true;

        if (Singleton<GameControllerManager>.Instance.GameController.IsMultiplayer)
        {
            switch (type)
            {
                case Collectables.coin:
                    Singleton<MultiplayerController>.Instance.CollectCoin(value);
                    break;
                case Collectables.fuel:
                    Singleton<MultiplayerController>.Instance.CollectFuel(value);
                    break;
                case Collectables.blueprint:
                    Singleton<MultiplayerController>.Instance.CollectBlueprint(value);
                    break;
            }
        }
        else
        {
            switch (type)
            {
                case Collectables.coin:
                    Singleton<GameController>.Instance.CollectCoin(value);
                    break;
                case Collectables.fuel:
                    Singleton<GameController>.Instance.CollectFuel(value);
                    break;
                case Collectables.blueprint:
                    Singleton<GameController>.Instance.CollectBlueprint(value);
                    break;
            }
        }

        CustomOperationsBeforeDestroy();
        Destroy(gameObject);
    }

    protected virtual void CustomOperationsBeforeDestroy()
    {
    }
}
