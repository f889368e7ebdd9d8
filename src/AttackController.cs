/*
 * Turns on the flashlight on each flashlightActions event of the InputCollector. The handler is
 * subscribed in Start, so earlier presses do nothing.
 */
using UnityEngine;

[RequireComponent(typeof(InputCollector))]
public class AttackController : MonoBehaviour
{
    [SerializeField]
    [Tooltip("The flashlight turned on by each press")]
    private FlashlightController m_flashlight;

    private InputCollector _input;

    void Start()
    {
        _input = GetComponent<InputCollector>();
        _input.flashlightActions += TurnOnFlashlight;
    }

    private void TurnOnFlashlight()
    {
        m_flashlight.TurnOn();
    }
}
