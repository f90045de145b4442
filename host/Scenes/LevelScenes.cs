using System;
using System.Collections.Generic;
using UnityEngine;

// The single-player level scenes ("Level0", the tutorial, "Level1", ...) and the additive "GameGUI" scene.
// A level is a square city around the origin: the player's car starts at its south edge facing north
// up the street that holds the pickups; a loop of waypoints carries the traffic, one car for each level
// number, and a roaming car wanders the city. The tutorial's city has no civil cars.
public static class LevelScenes
{
    public const float CityHalfSize = 20f;
    static readonly Vector3 CarSize = new Vector3(1.5f, 1f, 3f);
    // The fuel of a car whose card shows a full fuel bar.
    const float FullTank = 200f;

    public static void Register()
    {
        for (int i = 0; i < BootScene.LevelScenes.Length; i++)
        {
            int number = i;
            Engine.RegisterScene(BootScene.LevelScenes[number], () => Level(number));
        }
        Engine.RegisterScene("GameGUI", GameGuiScene.Create);
    }

    static void Level(int number)
    {
        RegisterCars(PlayerCar);

        var controller = new GameObject("GameController").AddComponent<GameController>();
        controller.spawnPoint = Thing("Spawn", controller.transform, new Vector3(0f, 0f, 2f - CityHalfSize));
        BuildCity<RouteController>(new GameObject("City"), number);
    }

    // One prefab for each car, under the car's resource name, built from its settings.
    public static void RegisterCars(Func<CarSettings, GameObject> build)
    {
        foreach (var settings in Singleton<GameSettings>.Instance.CarPreferences.carSettings)
        {
            var car = settings;
            Resources.Register(car.resourceName, Engine.Prefab(() => build(car)));
        }
    }

    // What every car's prefab holds: a body that physics moves, its collider and the car with the fuel its card shows.
    public static void CarBody(GameObject car, CarSettings settings)
    {
        car.AddComponent<Rigidbody>();
        car.AddComponent<BoxCollider>().size = CarSize;
        car.AddComponent<Car>().fuelCapacity = FullTank * settings.fuelCapacity;
    }

    // The player's car, with the sensor that colours the civil cars it touches.
    static GameObject PlayerCar(CarSettings settings)
    {
        var car = new GameObject("Car");
        CarBody(car, settings);
        car.AddComponent<ColliderSendMessage>();
        return car;
    }

    // The city that a single-player level and a match share: the main camera with the car camera, the
    // paint grid, the pickups on the street, the power-ups, the GUI lookup, the traffic route with its
    // controller (T: RouteController or MultiplayerRouteController; `traffic` cars) and, with traffic, a
    // roaming car.
    public static T BuildCity<T>(GameObject root, int traffic) where T : RouteController
    {
        var camera = Thing("Main Camera", root.transform, Vector3.zero);
        camera.gameObject.tag = "MainCamera";
        Build.ScreenCamera(camera.gameObject);
        camera.gameObject.AddComponent<CarCamera>();

        var mask = Thing("MaskCamera", root.transform, Vector3.zero).gameObject.AddComponent<MaskCamera>();
        mask.maskCamera = mask.gameObject.AddComponent<Camera>();
        mask.maskCamera.orthographicSize = CityHalfSize;
        mask.gridSize = 512;

        Thing("GuiManager", root.transform, Vector3.zero).gameObject.AddComponent<GuiManager>();

        var street = new List<Transform>();
        var spots = Thing("Street", root.transform, Vector3.zero);
        for (float z = 5f - CityHalfSize; z < CityHalfSize - 2f; z += 2f) street.Add(Thing("Spot", spots, new Vector3(0f, 0f, z)));
        var powerUp = Engine.Prefab(PowerUpPrefab);
        var pickups = Thing("Pickups", root.transform, Vector3.zero).gameObject.AddComponent<CollectableManager>();
        pickups.coinPrefab = Pickup("Coin", Collectables.coin, 10);
        pickups.fuelPrefab = Pickup("Fuel", Collectables.fuel, 25);
        pickups.blueprintPrefab = Pickup("Blueprint", Collectables.blueprint, 1);
        pickups.powerUpPrefab = powerUp.GetComponent<PowerUp>();
        pickups.spawnPoints = street.ToArray();
        pickups.areaHalfSize = CityHalfSize;
        pickups.minDistance = 2f;

        var powerUps = Thing("PowerUps", root.transform, Vector3.zero).gameObject.AddComponent<PowerUpManager>();
        powerUps.powerUpPrefab = powerUp.GetComponent<PowerUp>();
        powerUps.spawnPoints = new[] { street[street.Count - 1] };
        powerUps.spawnDelay = 3f;

        var route = Thing("Route", root.transform, Vector3.zero).gameObject;
        route.AddComponent<WaypointRoute>();
        float side = CityHalfSize - 8f;
        var corners = new[] { new Vector3(-side, 0f, -side), new Vector3(side, 0f, -side), new Vector3(side, 0f, side), new Vector3(-side, 0f, side) };
        var waypoints = new Waypoint[corners.Length];
        for (int i = 0; i < corners.Length; i++) waypoints[i] = Thing("Waypoint" + (i + 1), route.transform, corners[i]).gameObject.AddComponent<Waypoint>();
        for (int i = 0; i < waypoints.Length; i++) waypoints[i].nextWaypoints.Add(waypoints[(i + 1) % waypoints.Length]);
        var controller = route.AddComponent<T>();
        controller.trafficPrefabs = new[] { Engine.Prefab(TrafficCar).GetComponent<WaypointCarFollow>() };
        controller.maximumCars = traffic;

        if (traffic == 0) return controller;
        var roaming = Civil(Thing("RoamingCar", root.transform, new Vector3(side, 0f, 0f)).gameObject);
        roaming.AddComponent<NavMeshAgent>();
        var roam = roaming.AddComponent<PathfindingRandomRoam>();
        Dress(roam);
        roam.scaler = roaming.GetComponent<ScaleObject>();
        roam.particleBurst = Particles(roaming, "Burst");
        roam.smokeParticles = Particles(roaming, "Smoke");
        return controller;
    }

    static Collectable Pickup(string name, Collectables type, int value)
    {
        return Engine.Prefab(() =>
        {
            var pickup = new GameObject(name).AddComponent<Collectable>();
            pickup.type = type;
            pickup.value = value;
            return pickup.gameObject;
        }).GetComponent<Collectable>();
    }

    // A power-up pickup: its sprite, its timer and its aura, with a look for every power-up type.
    static GameObject PowerUpPrefab()
    {
        var powerUp = new GameObject("PowerUp").AddComponent<PowerUp>();
        powerUp.type = Collectables.powerUp;
        powerUp.spriteRenderer = Thing("Sprite", powerUp.transform, Vector3.zero).gameObject.AddComponent<SpriteRenderer>();
        powerUp.timerRenderer = Thing("Timer", powerUp.transform, Vector3.zero).gameObject.AddComponent<MeshRenderer>();
        powerUp.powerUpAura = Thing("Aura", powerUp.transform, Vector3.zero).gameObject.AddComponent<PowerUpAura>();
        powerUp.powerUpAura.renderer = powerUp.powerUpAura.gameObject.AddComponent<MeshRenderer>();
        powerUp.powerUpData = new PowerUp.PowerUpData[(int)PowerUpType.Count];
        for (int i = 0; i < powerUp.powerUpData.Length; i++) powerUp.powerUpData[i].powerUpAuraMaterial = Resources.Load<Material>("PowerUpAura" + (PowerUpType)i);
        return powerUp.gameObject;
    }

    // A traffic car that follows the waypoints: its paint brush, burst and smoke are its own children.
    static GameObject TrafficCar()
    {
        var car = Civil(new GameObject("TrafficCar"));
        var follow = car.AddComponent<WaypointCarFollow>();
        Dress(follow);
        follow.scaler = car.GetComponent<ScaleObject>();
        follow.particleBurst = Particles(car, "Burst");
        follow.smokeParticles = Particles(car, "Smoke");
        return car;
    }

    // What a civil car needs: tag "Civil", a kinematic body until a crash, a collider, its engine sound,
    // the shrink it dies with.
    static GameObject Civil(GameObject car)
    {
        car.tag = "Civil";
        car.AddComponent<Rigidbody>().isKinematic = true;
        car.AddComponent<BoxCollider>().size = CarSize;
        car.AddComponent<AudioSource>();
        car.AddComponent<ScaleObject>();
        return car;
    }

    // The brush and the graphics (a body with its material, and the pivots and wheels the code turns).
    static void Dress(SimpleCar car)
    {
        car.brushParticles = Particles(car.gameObject, "Brush");
        var graphics = Thing("Graphics", car.transform, Vector3.zero);
        graphics.gameObject.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("CivilCar");
        Thing("Pivot", graphics, Vector3.zero);
        Thing("WheelFL", Thing("WheelFLPivot", graphics, Vector3.zero), Vector3.zero);
        Thing("WheelFR", Thing("WheelFRPivot", graphics, Vector3.zero), Vector3.zero);
        Thing("WheelsRear", graphics, Vector3.zero);
        car.myGraphicsParent = graphics.gameObject;
    }

    static ParticleSystem Particles(GameObject car, string name)
    {
        return Thing(name, car.transform, Vector3.zero).gameObject.AddComponent<ParticleSystem>();
    }

    static Transform Thing(string name, Transform parent, Vector3 position)
    {
        var t = new GameObject(name).transform;
        t.SetParent(parent, false);
        t.localPosition = position;
        return t;
    }
}
