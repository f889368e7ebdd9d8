/*
 * Steers the NavMeshAgent toward m_amy each frame while she is active in the hierarchy, and stops
 * it otherwise; attack_fille empties the health bar, deactivates her and loads the GAME OVER
 * scene.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(NavMeshAgent))]
public class TargetAmy : MonoBehaviour
{
    [SerializeField] private Transform m_amy;

    [SerializeField] private BarreSantee m_santeSlider;
    private NavMeshAgent agent;
    RaycastHit hitInfo;
    
    private void Start()
    {
        agent = GetComponent<NavMeshAgent>();
    }

    private void Update()
    {
        if (m_amy && m_amy.gameObject.activeInHierarchy)
        {
            agent.SetDestination(m_amy.transform.position);
            
        }
        else
        {
            agent.isStopped = true;
        }
        
    }

    public void attack_fille()
    {
        // Checks only that m_amy is assigned, not that she is near or active.
        if (m_amy)
        {
            m_santeSlider.SetHealth(0f);
            m_amy.transform.gameObject.SetActive(false);
            SceneManager.LoadScene("GAME OVER");
        }
    }

    
}
