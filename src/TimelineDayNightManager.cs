/*
 * Runs one day-night cycle from Start. The coroutine waits out the day and plays the day-to-night
 * timeline; three seconds later it activates Monstre and sets Night. It then waits out the night,
 * swaps the colour pairs and plays the night-to-day timeline; after three more seconds it clears
 * Night, hides Monstre and sets End. LateUpdate blends ambient sky, equator and camera background
 * colours along m_animationCurve while _cycleTime marks a transition. Other code reads the
 * durations and flags through the public properties.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

public class TimelineDayNightManager : MonoBehaviour
{
    [SerializeField]
    float m_dayDuration;
    [SerializeField]
    float m_nightDuration;
    [SerializeField]
    bool _night;
    [SerializeField]
    bool _end;

    [SerializeField]
    PlayableAsset m_dayToNight;

    [SerializeField]
    PlayableAsset m_nightToDay;

    [SerializeField]
    Color m_startColorSky;

    [SerializeField]
    Color m_endColorSky;
    [SerializeField]
    Color m_startColorCam;

    [SerializeField]
    Color m_endColorCam;

    [SerializeField]
    Color m_startColorEquator;

    [SerializeField]
    Color m_endColorEquator;

    [SerializeField]
    public AnimationCurve m_animationCurve;

    [SerializeField]
    float m_animationLength;


    public float DayDuration
    {
        get
        {
            return m_dayDuration;
        }
    }

    public float NightDuration
    {
        get
        {
            return m_nightDuration;
        }
    }

    public bool Night
    {
        get
        {
            return _night;
        }
    }

    public bool End
    {
        get
        {
            return _end;
        }
    }

    Camera _mainCamera;
    float _animationTime;
    Color _currentColorSky;
    Color _currentColorCam;
    Color _transitColor;
    Color _currentColorEquator;
    PlayableDirector _playableDirector;

    float _cycleTime = 0f;
    [SerializeField]
    GameObject Monstre;

    void Start()
    {
        // Night starts false even if it was set in the inspector, while _end is not reset here.
        _night = false;
        _playableDirector = GetComponent<PlayableDirector>();
        _animationTime = 0.0f;
        _mainCamera = Camera.main;
        // Applying the start colours here sets the scene to day before any blend runs.
        RenderSettings.ambientSkyColor = m_startColorSky;
        RenderSettings.ambientEquatorColor = m_startColorEquator;
        _mainCamera.backgroundColor = m_startColorCam;
        StartCoroutine(CycleDayNight());

    }

    private void LateUpdate()
    {
        // The colour lerp runs only while _cycleTime equals the day total or the day-plus-night
        // total. Exact float equality holds because _cycleTime is built from these same additions.
        // With day 60 and night 30, it runs from when 60 is added until 90 is added, then from 90 on.
        if (_cycleTime == m_dayDuration || _cycleTime == m_dayDuration + m_nightDuration)
        {
            _animationTime += Time.deltaTime;
            // The curve is sampled at elapsed time over m_animationLength, so with length 4, two
            // seconds in samples 0.5. The three lerps share that value.
            _currentColorSky = Color.Lerp(m_startColorSky, m_endColorSky, m_animationCurve.Evaluate(_animationTime / m_animationLength));
            _currentColorCam = Color.Lerp(m_startColorCam, m_endColorCam, m_animationCurve.Evaluate(_animationTime / m_animationLength));
            _currentColorEquator = Color.Lerp(m_startColorEquator, m_endColorEquator, m_animationCurve.Evaluate(_animationTime / m_animationLength));
            RenderSettings.ambientSkyColor = _currentColorSky;
            RenderSettings.ambientEquatorColor = _currentColorEquator;
            _mainCamera.backgroundColor = _currentColorCam;
        }
    }



    IEnumerator CycleDayNight()
    {

        // After one day and one night _cycleTime equals the total, so with positive durations the
        // body runs once.
        while (_cycleTime < m_dayDuration + m_nightDuration)
        {

            yield return new WaitForSeconds(m_dayDuration);
            Debug.Log("Switching to night");

            if (m_dayToNight)
            {
                _playableDirector.Play(m_dayToNight);
            }
            // _cycleTime becomes the day total here, which starts the LateUpdate blend.
            _cycleTime += m_dayDuration;
            // With day 60 and night 30, Monstre appears at 63, the switch to day comes at 93 and
            // End is set at 96, since each wait starts after the previous one.
            yield return new WaitForSeconds(3f);
            Monstre.SetActive(true);
            _night = true;


            yield return new WaitForSeconds(m_nightDuration);
            Debug.Log("Switching to day");

            // Start and end colours for the camera, sky and equator swap so the next lerp runs back
            // from the night colours.
            _transitColor = m_startColorCam;
            m_startColorCam = m_endColorCam;
            m_endColorCam = _transitColor;
            _transitColor = m_startColorSky;
            m_startColorSky = m_endColorSky;
            m_endColorSky = _transitColor;
            _transitColor = m_startColorEquator;
            m_startColorEquator = m_endColorEquator;
            m_endColorEquator = _transitColor;
            if (m_nightToDay)
            {
                _playableDirector.Play(m_nightToDay);
            }
            _cycleTime += m_nightDuration;
            // Resetting the clock restarts the blend from the start of the curve for the return to
            // the day colours.
            _animationTime = 0;
            yield return new WaitForSeconds(3f);
            
            _night = false;
            Monstre.SetActive(false);
            // _cycleTime now equals the total, so the loop exits and End stays set.
            _end = true;
        }
    }
}
