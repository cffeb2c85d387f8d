// Stand-in for Final IK's AimIK, which can't be had here: a component whose solver names the aimed
// transform (the gun). It does no IK.
namespace RootMotion.FinalIK
{
    public class AimIK : UnityEngine.MonoBehaviour
    {
        public IKSolverAim solver = new IKSolverAim();
    }

    public class IKSolverAim
    {
        public UnityEngine.Transform transform;
    }
}
