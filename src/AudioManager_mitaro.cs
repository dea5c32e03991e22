using UnityEngine;

public class AudioManager_mitaro : MonoBehaviour
{
    public AudioSource myAudio;

    // Start is called before the first frame update
    public void Start()
    {
        // Replaces any source assigned in the Inspector.
        myAudio = GetComponent<AudioSource>();
    }

    public void PlaySoundOnce(AudioClip audioClip)
    {
        myAudio.PlayOneShot(audioClip, 2);
    }

    public void PlaySoundLoop(AudioClip audioClip)
    {
        myAudio.clip = audioClip;
        myAudio.loop = true;
        myAudio.Play();
    }	
	
    public void StopSound()
    {
        myAudio.Stop();
        // Destroys the whole object, this component included, so no later call can play.
        Destroy(gameObject);
    }
}
