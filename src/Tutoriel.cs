/*
 * Walks the player through prompts shown in affichage, with each step unlocked by an input or a
 * timer. The first move starts a three-second wait that shows the next prompt and light_power. A
 * flashlight press then starts a chain of coroutines that reveals peluche and sanity, hides mur
 * and finally lets OnTuto load LevelToLoad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class Tutoriel : MonoBehaviour
{
    Vector2 _move;
    bool deplacement;
    bool lum;
    bool dep_objet;
    bool ennemi;
    bool fait;
    public Text affichage;
    public GameObject peluche;
    public GameObject Amy;
    public string LevelToLoad;
    public GameObject sanity;
    public GameObject light_power;
    public GameObject mur;
    
    
    

    void Start()
    {
        light_power.SetActive(false);
        sanity.SetActive(false);
        peluche.SetActive(false);
        affichage.text = "Utilisez les touches ZQSD ou le joystick de votre manette pour vous déplacer";
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnMove(InputAction.CallbackContext context)
    {
        _move = context.ReadValue<Vector2>();
        // fait stops later move events from starting the coroutine again.
        if(_move.sqrMagnitude > 0 && !fait)
        {
            // Coroutines here are started by name, so each string must match its method's name
            // exactly.
            StartCoroutine("delay_deplacement");
            fait = true; 
                }
    }
    public void OnFlashlight(InputAction.CallbackContext context)
    {
        // deplacement is true only from the end of delay_deplacement until delay_lampe finishes,
        // so presses outside that window do nothing.
        if (context.performed && deplacement)
        {
            StartCoroutine("delay_lampe");
        }
    }
    public void OnTuto(InputAction.CallbackContext context)
    {
        // ennemi is set 35 seconds after the flashlight press: 5 in delay_lampe, 5 plus 10 in
        // delay_objet, and 10 plus 5 in delay_peluche.
        if(context.performed && ennemi)
        {
            SceneManager.LoadScene(LevelToLoad);
        }
    }
    IEnumerator delay_deplacement()
    {
        yield return new WaitForSeconds(3);
        deplacement = true;
        affichage.text = "Allumez votre lampe de poche avec le clic droit ou le bouton Y de votre manette";
        light_power.SetActive(true);
    }

    IEnumerator delay_lampe()
    {
        yield return new WaitForSeconds(5);
        deplacement = false;
        lum = true;
        affichage.text = "Poussez les objets les plus gros ou utilisez la touche pour déplacer les plus petits";
        StartCoroutine("delay_objet");
    }

    IEnumerator delay_objet()
    {
        yield return new WaitForSeconds(5);
        lum = false;
        dep_objet = true;
        affichage.text = "Si votre santé mentale est basse, rapprochez vous du carroussel et appuyez sur la touche E ou X de votre manette";
        peluche.SetActive(true);
        sanity.SetActive(true);
        yield return new WaitForSeconds(10);
        affichage.text = "Et surtout, ne vous laissez pas attraper par la peluche";
        StartCoroutine("delay_peluche");
    }

    IEnumerator delay_peluche()
    {
        yield return new WaitForSeconds(10);
        dep_objet = false;
        mur.SetActive(false);
        yield return new WaitForSeconds(5);
        affichage.text = "Appuyer sur 'espace' ou la touche A de votre manette pour passer au premier niveau\nBon jeu";
        ennemi = true;
    }
}
