using System;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioSource myAudio;
    public AudioClips audioClips = new AudioClips();

    /// <summary>
    /// The game's shared sound effects, set in the Inspector.
    /// </summary>
    [Serializable]
    public class AudioClips
    {
        public AudioClip bombardmentOnStart;
        public AudioClip bossStunSkill;
        public AudioClip bossWarcrySkill;
        public AudioClip genericEnemyDeath;
        public AudioClip levelSelectedPlayButtonClicked;
        public AudioClip levelSelectionArrowButtonClicked;
        public AudioClip levelSelectionCloseButtonClicked;
        public AudioClip levelSelectionPlayButtonClicked;
        public AudioClip towerInterfaceButtonClicked;
        public AudioClip towerPreviewButtonClicked;
    }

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

    public void PauseSound()
    {
        myAudio.Pause();
    }
	
    public void StopSound()
    {
        myAudio.Stop();
        // A stand-alone sound object destroys itself, this component included, so no later call
        // can play; the game's shared AudioManager stays.
        if (GameGlobals.AudioManager != this)
            Destroy(gameObject);
    }
}
