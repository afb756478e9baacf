/*
 * Plays one randomly chosen bubble clip as a one-shot. The integer Range excludes its upper bound,
 * and the array needs at least one clip.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class BlobSfx : MonoBehaviour
    {
        public AudioClip[] BubbleSounds;

        private AudioSource _audioSource;

        void Start()
        {
            _audioSource = GetComponent<AudioSource>();
        }

        public void Play()
        {
            _audioSource.PlayOneShot(BubbleSounds[Random.Range(0, BubbleSounds.Length)]);
        }
    }
}
