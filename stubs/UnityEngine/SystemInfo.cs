// Stand-in for UnityEngine.SystemInfo (Unity engine): device facts, fixed defaults the host may change.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static DeviceType deviceType { get; set; } = DeviceType.Handheld;
        public static string deviceName { get; set; } = "StandIn";
        public static string deviceModel { get; set; } = "StandIn Device";
        public static string operatingSystem { get; set; } = "StandIn OS";
    }
}
