/*
 * Walks a character along waypoints with a NavMeshAgent and counts the target hits it takes.
 * InitPath collects pathParent's children sorted by name. Activate sends the agent to the first
 * one, and Update moves on to the next whenever the agent is within 0.5 of its destination,
 * stopping after the last. Every frame Update also passes the agent's speed to VIP_Animator.
 * GetHit destroys a target that can hit the VIP, counts the impact, spawns effects and raises
 * OnGetHit. BackToStartPosition clears the impact count and the path progress.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VIP : MonoBehaviour
{
    Vector3 startPosition;
    Quaternion startRotation;
    int currentPathIndex = -1;

    #region	space Exposed variables
    public Transform _visualParent;
    public VIP_Animator _animator;
    public NavMeshAgent navMesh;
    public Transform pathParent;
    public List<Transform> path;

    #region Getters-Setters
    int vipImpacts;
    public int VipImpacts
    {
        get { return vipImpacts; }
    }
    #endregion
    #endregion

    #region	space Common functions

    #region Awake
    void Awake()
	{
		Init();
	}
	#endregion

	#region Init
	void Init()
	{
		InitPath();

        startPosition = transform.position;
        startRotation = transform.rotation;

        if (navMesh == null)
        {
            Debug.LogError("Not any navmesh agent");
        }
	}
	#endregion

    #region	InitPath
    /// <summary>
	/// Put every node in the path list to be followed by navmesh agent
	/// </summary>
	void InitPath()
	{
        path = new List<Transform>();

        // Children are sorted by name as strings, so Node10 sorts before Node2; names need numbers
        // of equal width to keep the intended order.
        foreach(Transform node in from Transform t in pathParent orderby t.name select t)
		{
            path.Add(node);
		}
	}
	#endregion

    #region	Activate
    /// <summary>
	///	Always called on start
	/// </summary>
	public void Activate()
	{
        GoToNextNode();
	}
    #endregion

    #region	Deactivate
    public void Deactivate()
	{
        Stop();
	}
    #endregion

    #region	Update
    void Update()
    {
        // pathPending is checked so that a freshly set destination, whose remaining distance may
        // not be computed yet, is not taken as reached.
        if (moving && !navMesh.pathPending && navMesh.remainingDistance < 0.5)
        {
            GoToNextNode();
        }

        _animator.Speed = navMesh.velocity.magnitude;
    }
    #endregion

    #region	GoToNextNode
    void GoToNextNode()
	{
        moving = true;
		// The index starts at -1, so the first call targets path[0]; with 3 nodes, the fourth call
		// reaches index 3, which is out of range, and stops.
		currentPathIndex++;

        if (path.Count > currentPathIndex)
        {
            navMesh.SetDestination(path[currentPathIndex].position);
        }
        else
        {
            Debug.Log("End of path");
            Stop();
        }
	}
    #endregion

    #region	Stop
	public void Stop()
	{
		moving = false;
	    navMesh.Stop();
	}
	#endregion

	#region	BackToStartPosition
    /// <summary>
	///	Always called on both ends
	/// </summary>
    public void BackToStartPosition()
    {
        vipImpacts = 0;

        Stop();

        // The agent is off while the visual parent is placed back and is then re-enabled, and the
        // index is reset so the next Activate starts at node 0.
        navMesh.enabled = false;

        _visualParent.position = startPosition;
        _visualParent.rotation = startRotation;

        navMesh.enabled = true;
        currentPathIndex = -1;
    }
	#endregion
    #endregion

    public void GetHit(GameObject _hitTarget)
    {
        TargetColliderEvent colliderEvent = _hitTarget.GetComponent<TargetColliderEvent>();
        // Only targets with hitVIP set count as impacts; other objects on the Target layer are
        // ignored.
        if (colliderEvent != null && colliderEvent.target.hitVIP)
        {
            colliderEvent.target.Destroy();
            vipImpacts++;

            for (int i = 0; i < impactFxs.Length; ++i)
            {
                Instantiate(impactFxs[i], _visualParent.position, Quaternion.identity);
            }

            // Hurt is a one-shot flag, and VIP_Animator clears it after sending it to the
            // Animator.
            _animator.Hurt = true;

            // Listeners receive the running total of impacts, not a count per hit.
            if (OnGetHit != null)
            {
                OnGetHit(vipImpacts);
            }
        }
    }

    #region	space Specific functions
    public delegate void IntDelegate(int _param);
    public IntDelegate OnGetHit;

    public GameObject[] impactFxs;
    bool moving;
    
    public void SetSpeed(float _speed)
	{
        navMesh.speed = _speed;
	}
    #endregion

   

}
