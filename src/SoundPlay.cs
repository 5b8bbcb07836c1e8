/*
 * Plays a clip once through an AudioSource found in the scene, if there is one.
 */
using UnityEngine;

public class SoundPlay : MonoBehaviour {

    public AudioClip sound;

    public void PlayIt() {
        AudioSource musicPlayer = (AudioSource)FindObjectOfType(typeof(AudioSource));
        if (musicPlayer) musicPlayer.PlayOneShot(sound);
    }
}
