/*
 * GenerateCollectablePositions picks ground spots from spawn points or random samples, drawing
 * each candidate once. A spot is kept only if it is minDistance away from both the spots already
 * chosen and every existing pickup. GenerateMP instantiates the prefab for a type at each spot at
 * a fixed height. GenerateSinglePlayer chains these steps for coins, fuel and blueprints, while in
 * a match the positions arrive as arguments.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places pickups: the level's coins, fuel cans and blueprints for a single-player ride, and in a
/// match the ones the master client generates for every client.
/// </summary>
public class CollectableManager : Singleton<CollectableManager>
{
    public Collectable coinPrefab;
    public Collectable fuelPrefab;
    public Collectable blueprintPrefab;
    public PowerUp powerUpPrefab;

    /// <summary>
    /// Places a pickup may stand on; with none, positions are drawn inside the area.
    /// </summary>
    public Transform[] spawnPoints = new Transform[0];
    public float areaHalfSize = 40f;
    public float height = 0.5f;
    public float minDistance = 3f;
    /// <summary>
    /// Number of blueprints placed in a single-player ride, independent of the level settings.
    /// </summary>
    public int singlePlayerBlueprints = 1;

    [HideInInspector] public int generatedCoinCount;
    [HideInInspector] public int generatedFuelCount;
    [HideInInspector] public int generatedBlueprintCount;

    public void GenerateSinglePlayer()
    {
        LevelSettings level = Singleton<GameSettings>.Instance.LevelPreferences.CurrentLevel;
        // Spawned coins join Collectable.all once enabled, so the later fuel and blueprint spots
        // keep their distance from them.
        GenerateMP(Collectables.coin, GenerateCollectablePositions(level.coinsCount));
        GenerateMP(Collectables.fuel, GenerateCollectablePositions(level.fuelCanistersCount));
        GenerateMP(Collectables.blueprint, GenerateCollectablePositions(singlePlayerBlueprints));
    }

    /// <summary>
    /// Free x/z places, at most count; fewer when the free spawn points run out.
    /// </summary>
    public Vector2[] GenerateCollectablePositions(int count)
    {
        List<Vector2> positions = new List<Vector2>();
        List<Vector2> candidates = new List<Vector2>();

        if (spawnPoints.Length > 0)
        {
            for (int i = 0; i < spawnPoints.Length; i++)
            {
                candidates.Add(new Vector2(spawnPoints[i].position.x, spawnPoints[i].position.z));
            }
        }
        else
        {
            // Draws ten samples per wanted pickup: 20 coins give 200 tries in a square of side 2 ×
            // areaHalfSize. If the area is too crowded, fewer come back.
            for (int i = 0; i < count * 10; i++)
            {
                candidates.Add(new Vector2(Random.Range(-areaHalfSize, areaHalfSize), Random.Range(-areaHalfSize, areaHalfSize)));
            }
        }

        // Candidates are removed as they are drawn, so none is tried twice; the loop stops at
        // count or when candidates run out.
        while (positions.Count < count && candidates.Count > 0)
        {
            int index = Random.Range(0, candidates.Count);
            Vector2 candidate = candidates[index];
            candidates.RemoveAt(index);
            if (IsFree(candidate, positions))
            {
                positions.Add(candidate);
            }
        }
        return positions.ToArray();
    }

    bool IsFree(Vector2 position, List<Vector2> taken)
    {
        for (int i = 0; i < taken.Count; i++)
        {
            // The comparison is strict, so spots exactly minDistance apart are allowed; 3 compares
            // against 9.
            if ((taken[i] - position).sqrMagnitude < minDistance * minDistance)
            {
                return false;
            }
        }
        // Also checks pickups already in the scene, using their x/z.
        for (int i = 0; i < Collectable.all.Count; i++)
        {
            Vector3 p = Collectable.all[i].transform.position;
            if ((new Vector2(p.x, p.z) - position).sqrMagnitude < minDistance * minDistance)
            {
                return false;
            }
        }
        return true;
    }

    public void GenerateMP(Collectables type, Vector2[] positions)
    {
        // Any type other than fuel or blueprint gets the coin prefab.
        Collectable prefab = coinPrefab;
        if (type == Collectables.fuel)
        {
            prefab = fuelPrefab;
        }
        else if (type == Collectables.blueprint)
        {
            prefab = blueprintPrefab;
        }

        // With no prefab assigned for the type, nothing is spawned.
        if (prefab == null)
        {
            return;
        }

        for (int i = 0; i < positions.Length; i++)
        {
            Collectable c = Spawn(prefab, positions[i]);
            // Overwrites the prefab's own type, so the requested type is what Collectable reports
            // when collected.
            c.type = type;
        }
    }

    /// <summary>
    /// Spawns the power-ups of the group that the team bought in the lobby, one a position.
    /// </summary>
    public void GeneratePowerUpsForTeam(int team, int group, Vector2[] positions)
    {
        List<PowerUpType> powerUps = Singleton<MultiplayerPowerUpManager>.Instance.GetGroupPowerUps(group, team);
        // A missing group list or prefab spawns nothing.
        if (powerUps == null || powerUpPrefab == null)
        {
            return;
        }

        // Marks power-ups of the local player's team as friendly.
        bool friendly = team == Singleton<MultiplayerData>.Instance.localTeam;
        // Stops at the shorter list; extra positions or power-ups go unused.
        for (int i = 0; i < powerUps.Count && i < positions.Length; i++)
        {
            // The PowerUp prefab is passed as a Collectable, so the clone is cast back to call
            // Init.
            PowerUp powerUp = (PowerUp)Spawn(powerUpPrefab, positions[i]);
            powerUp.Init(powerUps[i], friendly, true);
        }
    }

    Collectable Spawn(Collectable prefab, Vector2 position)
    {
        // The Vector2's x and y become world x and z at the fixed height.
        return (Collectable)Instantiate(prefab, new Vector3(position.x, height, position.y), Quaternion.identity);
    }
}
