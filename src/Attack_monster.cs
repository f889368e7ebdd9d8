/*
 * Drives a monster that chases the fille transform with a NavMeshAgent and halts when a SphereCast
 * finds an obstacle on layerMask just ahead, playing Attack. attack_objet lowers the PointDeVie
 * counter and starts Delay_vie, which re-enables attacking after one real-time second. When the
 * counter reaches zero, the obstacle's rigidbody is knocked away with an impulse and the counter
 * returns to 3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public class Attack_monster: MonoBehaviour
{
    public Transform fille;
    public LayerMask layerMask;
    public NavMeshAgent monstre;



    private bool canAttack = true;
    private int PointDeVie = 3;
    RaycastHit hit;

    private Animator _animator;

    public float magnitude = 6f;


    // Start is called before the first frame update
    void Start()
    {
        _animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Sweeps a 0.5-radius sphere 0.5 units forward, so only obstacles almost touching the
        // front count.
        if (Physics.SphereCast(transform.position, 0.5f, transform.forward, out hit, 0.5f, layerMask))
        {
            monstre.isStopped = true;
            if (PointDeVie == 0)
            {
                Vector3 direction = hit.point - transform.position;
                // Setting y to 1 lifts the push: an offset of (2,0,0) becomes (2,1,0), normalizes
                // to about (0.89,0.45,0), and times magnitude 6 gives roughly (5.4,2.7,0).
                direction.y = 1f;

                direction.Normalize();

                direction *= magnitude;
                hit.rigidbody.AddForce(direction, ForceMode.Impulse);

                Debug.Log("Le cube " + hit.rigidbody.name + " est ejecte: " + hit.transform.gameObject.name);

                PointDeVie = 3;

                monstre.SetDestination(fille.position);
                _animator.SetBool("Ismoving", true);
            }
            else
            {
                monstre.SetDestination(fille.position);

                // canAttack stays false for one second after a hit, so Attack is not retriggered
                // every frame.
                if (canAttack)
                {
                    _animator.SetTrigger("Attack");
                }

            }
        }
        else
        {
            monstre.isStopped = false;
            monstre.SetDestination(fille.position);
        }

    }

    void attack_objet()
    {
        PointDeVie--;
        canAttack = false;
        _animator.SetBool("Ismoving", false);
        StartCoroutine("Delay_vie");
    }


    IEnumerator Delay_vie()
    {

        yield return new WaitForSecondsRealtime(1f);
        canAttack = true;

    }
}
