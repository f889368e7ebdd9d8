/*
 * Turns the character toward the camera-relative input direction and drives the animator's
 * IsMoving and InputMagnitude parameters. The animator's root motion then moves the
 * CharacterController in OnAnimatorMove. Input below m_moveThreshold counts as none.
 */
using UnityEngine;

[RequireComponent(typeof(InputCollector))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(CharacterController))]
public class LocomotionController : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Forward acceleration damping")]
    private float m_inputDampTime = 0.5f;

    [SerializeField]
    [Tooltip("rotation damping")]
    private float m_rotationSmoothTime = 0.3f;

    [SerializeField]
    [Tooltip("What layers the character uses as ground")]
    private LayerMask GroundLayers;

    [SerializeField]
    [Tooltip("Minimum input movement")]
    private float m_moveThreshold = 0.1f;

    private bool _grounded = true;
    private CharacterController _characterController;
    private InputCollector _input;
    private Animator _animator;
    private Transform _mainCamera;
    private float _angularVelocity = 0.0f;

    void Start()
    {
        _characterController = GetComponent<CharacterController>();
        _input = GetComponent<InputCollector>();
        _animator = GetComponent<Animator>();
        _mainCamera = Camera.main.transform;
    }

    void Update()
    {
        Move();
    }

    private void GroundCheck()
    {
        // set sphere position, with offset
        float radius = _characterController.radius;
        // The sphere's centre is half a radius below the pivot, and its radius is the controller's
        // radius.
        var p = new Vector3(transform.position.x, transform.position.y - radius/2.0f, transform.position.z);
        _grounded = Physics.CheckSphere(p, radius, GroundLayers, QueryTriggerInteraction.Ignore);
    }

    private void Move()
    {
        if (_input.move.magnitude > m_moveThreshold)
        {
            // Clamping caps a diagonal keyboard input such as (1,1), magnitude about 1.41, at 1.
            var inputMagnitude = Mathf.Clamp01(_input.move.magnitude);

            var moveDirection = (_mainCamera.forward * _input.move.y + _mainCamera.right * _input.move.x).normalized;
            // Atan2 of x over z gives yaw with 0 along world +z, so input (1,0) with an unrotated
            // camera yields 90. Only x and z enter, so camera pitch does not change the heading.
            var angle = Mathf.Atan2(moveDirection.x, moveDirection.z) * Mathf.Rad2Deg;
            var smoothAngle = Mathf.SmoothDampAngle(transform.eulerAngles.y, angle, ref _angularVelocity, m_rotationSmoothTime);
            transform.rotation = Quaternion.Euler(0, smoothAngle, 0);

            _animator.SetBool("IsMoving", true);
            // The damped overload eases the parameter toward the target over m_inputDampTime,
            // while the stop branch sets 0 at once.
            _animator.SetFloat("InputMagnitude", inputMagnitude, m_inputDampTime, Time.deltaTime);
        }
        else
        {
            _animator.SetBool("IsMoving", false);
            _animator.SetFloat("InputMagnitude", 0.0f);
        }
    }

    private void OnAnimatorMove()
    {
        var motion = _animator.deltaPosition;
        // A fixed -2 downward on each call keeps the controller pressed onto the ground, and
        // collision stops it there.
        motion.y = -2.0f;
        _characterController.Move(motion);
        transform.rotation = _animator.targetRotation;
    }
}
