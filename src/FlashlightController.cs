/*
 * Runs a timed beam. TurnOn shows the light and beam objects, sets _beaming and starts a countdown
 * that calls TurnOff after m_beamTimeSeconds. While _beaming is set, each physics step
 * sphere-casts forward from m_emissionPoint and passes the first hit to HitReaction. HitReaction
 * pushes the AntagonistDamageController found in the hit object's parents with a
 * forward-plus-upward force. Start starts the flashlight switched off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlashlightController : MonoBehaviour
{
    [SerializeField]
    float m_beamTimeSeconds = 0.5f;

    [SerializeField]
    private Transform m_emissionPoint;

    [SerializeField]
    private Transform m_beam;

    [SerializeField]
    private Light m_light;

    [SerializeField]
    private float m_range = 10.0f;

    [SerializeField]
    private float m_beamRadius = 0.5f;

    [SerializeField]
    [Tooltip("The force applied per each frame when hit")]
    private float m_forcePerFrame = 5000.0f;

    [SerializeField]
    [Tooltip("The force applied vertically (to lift up) per each frame when hit")]
    private float m_verticalForcePerFrame = 5000.0f;

    private bool _beaming;
    private AttackController _attackController;

    // Start is called before the first frame update
    void Start()
    {
        _attackController = GetComponentInParent<AttackController>();
        // Turning off in Start hides the light and beam even if they were left active in the
        // scene.
        TurnOff();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void FixedUpdate()
    {
        // The force is sent once per physics step for as long as the beam stays on.
        if (_beaming)
        {
            RaycastHit hit;
            if (Physics.SphereCast(m_emissionPoint.position,
                    m_beamRadius, m_emissionPoint.forward,
                    out hit, m_range))
            {
                Debug.DrawRay(m_emissionPoint.position, m_emissionPoint.forward * hit.distance, Color.red, 2.0f);
                HitReaction(m_emissionPoint.forward, hit);
            }
            else
            {
                Debug.DrawRay(m_emissionPoint.position, m_emissionPoint.forward * 1000f, Color.blue, 1.0f);
            }
        }
    }

    void HitReaction(Vector3 direction, RaycastHit hit)
    {
        Debug.Log("FlashLight hit reaction");
        // With forward (0,0,1) and both magnitudes at 5000, force is (0,5000,5000); direction is
        // normalized, so only its heading counts.
        var force = direction.normalized * m_forcePerFrame + Vector3.up * m_verticalForcePerFrame;
        // Searching parents lets a hit on a child collider reach the damage component higher in
        // the hierarchy.
        var repellable = hit.transform.GetComponentInParent<AntagonistDamageController>();
        if (repellable)
        {
            Debug.Log($"Informing hit at {repellable.name}");
            repellable.HitReactionAt(hit, force);
        }
        else
        {
            Debug.Log("No hit damage found on target");
        }
    }


    public void TurnOn()
    {
        m_light.gameObject.SetActive(true);
        m_beam.gameObject.SetActive(true);
        _beaming = true;
        // The coroutine runs on this component, so the beam stays on for m_beamTimeSeconds after
        // each call.
        StartCoroutine(CountdownToTurnOff());
    }

    public void TurnOff()
    {
        _beaming = false;
        m_light.gameObject.SetActive(false);
        m_beam.gameObject.SetActive(false);
    }

    private IEnumerator CountdownToTurnOff()
    {
        yield return new WaitForSeconds(m_beamTimeSeconds);
        TurnOff();
    }
}
