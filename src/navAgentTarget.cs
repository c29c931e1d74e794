/*
 * Each frame, points the NavMeshAgent on this object at the target's current position, so the
 * agent keeps chasing a moving target.
 */
using UnityEngine;

public class navAgentTarget : MonoBehaviour
{
    private NavMeshAgent agent;
    public Transform target;

    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
    }

    void Update()
    {
        agent.SetDestination(target.position);
    }
}
