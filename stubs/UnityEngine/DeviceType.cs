// Stand-in for UnityEngine.DeviceType (Unity engine): the kind of device.
namespace UnityEngine
{
    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
    }
}
