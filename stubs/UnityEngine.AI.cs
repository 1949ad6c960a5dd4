// Stand-in for Unity's NavMeshAgent (UnityEngine.AI): it walks straight, with no navmesh.
namespace UnityEngine.AI;

public class NavMeshAgent : Component
{
    public float speed;
    Vector3? destination;
    /// <summary>
    /// Always true here; Unity's returns false when the request fails.
    /// </summary>
    public bool SetDestination(Vector3 target) { destination = target; return true; }
    internal void Walk(float deltaTime)
    {
        if (destination is not Vector3 d) return;
        var way = d - transform.position;
        way.y = 0;
        float step = Mathf.Min(speed * deltaTime, Vector3.Distance(way, Vector3.zero));
        if (step > 0) transform.position += way.normalized * step;
    }
}
