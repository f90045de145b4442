// Stand-in for UnityEngine.BoxCollider (Unity engine): a box-shaped collider with its size.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
    }
}
