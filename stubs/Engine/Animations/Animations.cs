// Stand-in for the Unity engine: the UnityEngine.Animations namespace (imported by the game, nothing used).
namespace UnityEngine.Animations
{
    public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8 }
}
