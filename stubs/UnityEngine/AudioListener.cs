// Stand-in for UnityEngine.AudioListener (Unity engine): the ears of the scene, a marker component.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
    }
}
