/*
 * Chases fille with the NavMeshAgent and Ismoving animation until touching an object tagged
 * "fille", which sets bfille, stops the agent and fires Attack. attack_fille ends the run only
 * after that contact: zeroed health bar, hidden target, GAME OVER scene.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;


public class move_monstre : MonoBehaviour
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
        // Nothing clears bfille, so after the first contact the chase ends for good.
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

        if(collision.gameObject.tag == "fille")
        {
            
            
    
            bfille = true;
            _animator.SetTrigger("Attack");
            monstre.isStopped = true;
 


        }

        // Layer 6 contacts also halt the agent but leave bfille unset.
        if (collision.gameObject.layer == 6)
        {

            monstre.isStopped = true;


        }
    }


    public void attack_fille()
    {
        if (bfille)
        {
            Slide.SetHealth(0f);
            fille.transform.gameObject.SetActive(false);
            SceneManager.LoadScene("GAME OVER");

        }
    }


    
}
