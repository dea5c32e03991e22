/*
 * Bakes the NavMeshSurface on this object during Awake, before any Start runs.
 */
using UnityEngine;
using UnityEngine.AI;

public class NavMeshBuilder : MonoBehaviour 
{
    void Awake()
    {
        GetComponent<NavMeshSurface>().BuildNavMesh();
    }
}
