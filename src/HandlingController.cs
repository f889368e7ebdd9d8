/*
 * Each frame probes a sphere just in front of the character, keeps the collider nearest the
 * character and classifies it by tag. A Pushable sets the animator's IsPushing flag, and a
 * Pickable is handed to PickDropController as the pick target. While PickDropController holds
 * something, classification and animator updates stop. Separately, CharacterController contact
 * with a rigidbody applies a horizontal impulse, into the surface for Pushable objects and away
 * from the character otherwise.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(PickDropController))]
public class HandlingController : MonoBehaviour
{
    [SerializeField]
    [Tooltip("The distance to test in front")]
    private float m_probeRadius = 0.15f;

    [SerializeField]
    [Tooltip("The layers to test in front")]
    private LayerMask m_probeLayers;

    [SerializeField]
    [Tooltip("Force magnitude used when pushing")]
    private float m_pushMagnitude = 1.0f;

    private Animator _animator;
    private CharacterController _characterController;
    private PickDropController _pickDropController;
    private ProbeStatus _probeStatus;
    // Start is called before the first frame update
    void Start()
    {
        _pickDropController = GetComponent<PickDropController>();
        _characterController = GetComponent<CharacterController>();
        _animator = GetComponent<Animator>();
        _probeStatus = ProbeStatus.none;
    }

    // Update is called once per frame
    void Update()
    {
        var hit = ProbeInFront();
        // Returning here while holding leaves _probeStatus and IsPushing as they were, and no new
        // target is offered.
        if (_pickDropController.currentPick) return;

        _probeStatus = hit ? ClassifyCollider(hit) : ProbeStatus.none;
        switch(_probeStatus)
        {
            case ProbeStatus.pushable:
                _animator.SetBool("IsPushing", true);
                break;
            case ProbeStatus.pickable:
                _animator.SetBool("IsPushing", false);
                // This only sets the target, and the pick itself waits for input. Moving away from
                // a pickable does not clear a target set earlier.
                _pickDropController.PickObject(hit.transform);
                break;
            default:
                _animator.SetBool("IsPushing", false);
                break;
        }
    }

    Collider ProbeInFront()
    {
        // The centre sits one radius ahead, so the sphere's back edge touches the character's
        // pivot.
        var hits = Physics.OverlapSphere(transform.position + transform.forward * m_probeRadius, m_probeRadius, m_probeLayers.value, QueryTriggerInteraction.Ignore);
        var min = Mathf.Infinity;
        Collider minCollider = null;
        foreach (var c in hits)
        {
            // Distance runs from the pivot to each collider's closest point, so a large object can
            // win over a small one whose centre is nearer. With no overlap, null is returned.
            var closestPoint = c.ClosestPoint(transform.position);
            var d = (closestPoint - transform.position).magnitude;
            if (d < min)
            {
                min = d;
                minCollider = c;
            }
        }

        return minCollider;
    }

    ProbeStatus ClassifyCollider(Collider collider)
    {
        var s = ProbeStatus.none;
        if (collider.CompareTag("Pushable"))
        {
            s = ProbeStatus.pushable;
        }

        if (collider.CompareTag("Pickable"))
        {
            s = ProbeStatus.pickable;
        }

        return s;
    }

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        var body = hit.collider.attachedRigidbody;

        if (body != null)
        {
            if (hit.collider.CompareTag("Pushable")) {
                // hit.normal points out of the surface toward the character, so its negation
                // pushes into the object. Zeroing y keeps the push level, and a straight-up normal
                // normalizes to zero, giving no push.
                var force = - hit.normal;
                force.y = 0.0f;
                force.Normalize();
                // The force is applied one unit from the object's pivot along the normal, on the
                // character's side.
                var contactPoint = hit.transform.position + hit.normal;
                body.AddForceAtPosition(force * m_pushMagnitude, contactPoint, ForceMode.Impulse);
            }
            else
            {
                var force = hit.transform.position - transform.position;
                force.y = 0.0f;
                force.Normalize();
                var contactPoint = transform.position;
                body.AddForceAtPosition(force * m_pushMagnitude, contactPoint, ForceMode.Impulse);
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        var emptyColor = new Color(0f, 1f, 0f, 0.35f);
        var hitColor = new Color(1f, 0f, 0f, 0.35f);
        Gizmos.color = _probeStatus == ProbeStatus.none ? emptyColor : hitColor;
        Gizmos.DrawSphere(transform.position + transform.forward * m_probeRadius, m_probeRadius);
    }
}

internal enum ProbeStatus
{
    none,
    environment,
    antagonist,
    pushable,
    pickable,
    caroussel
}
