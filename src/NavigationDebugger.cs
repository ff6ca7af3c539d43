/*
 * Draws the watched agent's current navigation path through the required LineRenderer every frame,
 * and hides the line whenever the agent has no path.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(LineRenderer))]
public class NavigationDebugger : MonoBehaviour {

    [SerializeField]
    private NavMeshAgent agentToDebug;

    private LineRenderer lineRenderer;

	// Use this for initialization
	void Start () {
        lineRenderer = GetComponent<LineRenderer>();

    }
	
	// Update is called once per frame
	void Update () {

        if (agentToDebug.hasPath)
        {
            // The point count is set first so the renderer draws exactly the corners passed in and
            // no stale points from a longer earlier path.
            lineRenderer.positionCount = agentToDebug.path.corners.Length;
            lineRenderer.SetPositions(agentToDebug.path.corners);
            lineRenderer.enabled = true;
        } else
        {
            lineRenderer.enabled = false;
        } 
	}
}
