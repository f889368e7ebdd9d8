using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioSource AudioSource;

    float musicVolume = 1f;

    // Start is called before the first frame update
    void Start()
    {
        AudioSource.Play();
    }

    private void Update()
    {
        // Applied every frame, so updateVolume takes effect on the next frame.
        AudioSource.volume = musicVolume;
    }

    public void updateVolume(float volume)
    {
        musicVolume = volume;
    }
}
