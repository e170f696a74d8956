// Stand-in for Unity's LayerMask (engine not available here).
namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }
}
