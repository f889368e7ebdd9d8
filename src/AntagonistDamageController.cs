/*
 * Switches an enemy between animation and physics when it is hit. The first hit while animated
 * turns off its Animator and NavMeshAgent and lets its Rigidbody move, and every hit pushes it.
 * Update then counts m_ragdollTime, then m_blendTime more, before restoring animation. Start must
 * run before any hit.
 */
using UnityEngine;
using UnityEngine.AI;

public class AntagonistDamageController : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Seconds spent ragdolled after the first hit")]
    private float m_ragdollTime = 2.0f;

    [SerializeField]
    [Tooltip("Seconds spent blending back to the animation")]
    private float m_blendTime = 0.5f;

    private RagdollState _state = RagdollState.animated;
    private float _stateTime;
    private Animator _animator;
    private NavMeshAgent _agent;
    private Rigidbody _body;

    void Start()
    {
        _animator = GetComponent<Animator>();
        _agent = GetComponent<NavMeshAgent>();
        _body = GetComponent<Rigidbody>();
    }

    void Update()
    {
        if (_state == RagdollState.animated) return;
        _stateTime += Time.deltaTime;
        // With the defaults, animation returns 2.5 s after the first hit. Later hits push but
        // never reset the timer.
        if (_state == RagdollState.ragdolled && _stateTime >= m_ragdollTime)
        {
            _state = RagdollState.blendToAnim;
            _stateTime = 0.0f;
        }
        else if (_state == RagdollState.blendToAnim && _stateTime >= m_blendTime)
        {
            SetRagdolled(false);
        }
    }

    /// <summary>
    /// A hit while animated ragdolls the enemy; every hit pushes its body with the force at the hit point.
    /// </summary>
    public void HitReactionAt(RaycastHit hit, Vector3 force)
    {
        if (_state == RagdollState.animated)
        {
            SetRagdolled(true);
        }
        _body.AddForceAtPosition(force, hit.point);
    }

    private void SetRagdolled(bool ragdolled)
    {
        Debug.Log($"{name} {(ragdolled ? "ragdolled" : "animated again")}");
        _state = ragdolled ? RagdollState.ragdolled : RagdollState.animated;
        _stateTime = 0.0f;
        _animator.enabled = !ragdolled;
        _agent.enabled = !ragdolled;
        _body.isKinematic = !ragdolled;
    }
}
