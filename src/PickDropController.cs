/*
 * Holds at most one object in the right hand. PickObject records a target, and the pick-and-drop
 * input fires the PickObject or DropObject animator trigger; PickUp and DropDown do the attaching
 * and releasing. A dropped object falls with only X and Z position frozen and stays as currentPick
 * for m_lockTime seconds before it is fully released.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PickDropController : MonoBehaviour
{
    [SerializeField]
    private Transform m_rightHand;
    [SerializeField]
    private float m_lockTime = 3;

    private Animator _animator;
    private InputCollector _input;

    private Transform _currentPick;
    private Transform _pickTarget;

    public Transform currentPick
    {
        get
        {
            return _currentPick;
        }
    }

    public Transform pickTarget
    {
        get
        {
            return _pickTarget;
        }
    }

    private void Start()
    {
        _input = GetComponent<InputCollector>();
        _animator = GetComponent<Animator>();
        // Both handlers run on each press, in this order. While holding, _pickTarget is null, so
        // only the drop fires; when empty-handed, only the pick can.
        _input.pickAndDropActions += OnPick;
        _input.pickAndDropActions += OnDrop;
    }

    private void Update()
    {

    }

    public void PickObject(Transform pick)
    {
        // Refusing while holding keeps the target null, which the single-press routing in Start
        // relies on.
        if (_currentPick)
        {
            Debug.LogWarning("Cannot pick 2 objects");
            return;
        }
        _pickTarget = pick;
    }

    private void OnPick()
    {
        Debug.Log($"OnPick {(_pickTarget ? _pickTarget.name : "none")}");
        if (_pickTarget)
        {
            Debug.Log($"Pick new target: {_pickTarget.name}");
            _animator.SetTrigger("PickObject");
        }
    }

    private void OnDrop()
    {
        Debug.Log($"OnDrop {(_currentPick ? _currentPick.name : "none")}");
        if (_currentPick)
        {
            Debug.Log($"Drop current pick : {_currentPick.name}");
            _animator.SetTrigger("DropObject");
        }
    }

    private void PickUp()
    {
        if (_pickTarget)
        {
            Debug.Log($"Pick {_pickTarget.name}");
            if (m_rightHand)
            {
                _currentPick = _pickTarget;
                var body = _currentPick.GetComponent<Rigidbody>();
                // Gravity and the collider are turned off so the held object neither falls nor
                // collides while parented.
                if (body) { body.useGravity = false; }

                var collider = _currentPick.GetComponent<Collider>();
                if (collider) { collider.enabled = false; }

                _currentPick.SetParent(m_rightHand);
                // This snaps the object to the hand's origin, and its rotation is left unchanged.
                _currentPick.localPosition = Vector3.zero;
                _pickTarget = null;
            }
            else
            {
                Debug.LogWarning("No hand to attach to");
            }
        }
    }

    private void DropDown()
    {
        if (_currentPick)
        {
            Debug.Log($"Drop {_currentPick.name}");
            if (m_rightHand)
            {
                var body = _currentPick.GetComponent<Rigidbody>();
                if (body) { body.useGravity = true; }

                var collider = _currentPick.GetComponent<Collider>();
                if (collider) { collider.enabled = true; }

                // Freezing X and Z makes the object fall straight down, and assigning these flags
                // also clears any rotation freeze.
                if (body) { body.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ; }


                _currentPick.parent = null;
                // _currentPick is kept until the coroutine ends, so HandlingController does not
                // probe and PickObject refuses during the lock.
                StartCoroutine(UnlockDrop());
            }
            else
            {
                Debug.LogWarning("No hand to detach from");
            }
        }
    }

    private IEnumerator UnlockDrop()
    {
        yield return new WaitForSeconds(m_lockTime);
        if (_currentPick)
        {
            var body = _currentPick.GetComponent<Rigidbody>();
            if (body) { body.constraints = RigidbodyConstraints.None; }
            _currentPick = null;
        }
    }
}
