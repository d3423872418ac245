// A plain stand-in for the engine's navigation, not the engine.
namespace UnityEngine.AI;

public class NavMeshAgent : Behaviour
{
    public float speed;
    internal Vector3? destination;
    public void SetDestination(Vector3 target) => destination = target;
}

public class NavMeshObstacle : Behaviour { }
