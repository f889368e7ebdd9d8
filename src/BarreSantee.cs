/*
 * Shows health by writing the value straight into its slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarreSantee : MonoBehaviour
{
    [SerializeField]
    [Tooltip("The slider that shows the health")]
    private Slider m_slider;

    public void SetHealth(float health)
    {
        m_slider.value = health;
    }
}
