using UnityEngine;

public static class OverscanScene
{
    public static void Build()
    {
    }
}
