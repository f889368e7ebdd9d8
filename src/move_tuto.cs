/*
 * Follows fille with the NavMeshAgent until touching an object tagged "fille", which sets bfille,
 * stops the agent and fires Attack. attack_fille then zeroes the health bar and hides the target,
 * but unlike move_monstre it loads no scene.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public class move_tuto : MonoBehaviour
{
    public Transform fille;
    public NavMeshAgent monstre;
    public BarreSantee Slide;

    private Animator _animator;

    bool bfille;

    void Start()
    {
        _animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // bfille is never cleared, so after the first contact the monster stops chasing and
        // Ismoving keeps its last value.
        if (!bfille)
        {
            if (fille && fille.gameObject.activeInHierarchy)
            {
                _animator.SetBool("Ismoving", true);
                monstre.SetDestination(fille.position);
            }
            else
            {
                _animator.SetBool("Ismoving", false);
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {

        if (collision.gameObject.tag == "fille")
        {



            bfille = true;
            _animator.SetTrigger("Attack");
            monstre.isStopped = true;



        }

        if (collision.gameObject.layer == 6)
        {

            monstre.isStopped = true;


        }
    }


    public void attack_fille()
    {
        // Does nothing unless a "fille" collision has already happened.
        if (bfille)
        {
            Slide.SetHealth(0f);
            fille.transform.gameObject.SetActive(false);
 

        }
    }



}
