/*
 * Stores the latest move and rotation vectors from input callbacks and exposes them read-only.
 * Flashlight and pick-and-drop presses are forwarded to whatever delegates other components have
 * added, firing only on the performed phase.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public delegate void FlashlightDelegate();

public delegate void PickAndDropDelegate();

public class InputCollector : MonoBehaviour
{
    public Vector2 move
    {
        get
        {
            return _move;
        }
    }

    public Vector2 rotation
    {
        get
        {
            return _rotation;
        }
    }

    private Vector2 _move;
    private Vector2 _rotation;
    public FlashlightDelegate flashlightActions;
    public PickAndDropDelegate pickAndDropActions;

    public void OnMove(InputAction.CallbackContext context)
    {
        // Readers such as LocomotionController get the last value written, not an accumulation.
        _move = context.ReadValue<Vector2>();
    }

    public void OnRotation(InputAction.CallbackContext context)
    {
        _rotation = context.ReadValue<Vector2>();
    }

    public void OnFlashlight(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            flashlightActions();
        }
    }

    public void OnPickAndDrop(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            pickAndDropActions();
        }
    }
}
