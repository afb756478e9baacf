/*
 * Plays background music from one object that persists across scenes and stores the music and
 * effects switches in PlayerPrefs. Music defaults to off (0) and effects to on (1). Awake keeps
 * the first instance and destroys any later copy through a static flag. Setting IsMusicOn starts
 * or stops the live instance at once, and Start plays music if it is already switched on.
 */
using Assets.Scripts.Android;
using UnityEngine;

namespace Assets.Scripts
{
    public class AudioManager : MonoBehaviour
    {
        public AudioClip BackgroundMusic;

        public static bool IsAlreadyInstantiated { get; set; }
        public static AudioManager Instance { get; set; }


        public static bool IsMusicOn
        {
            get { return PlayerPrefs.GetInt("IsMusicOn", 0) == 1; }
            set
            {
                PlayerPrefs.SetInt("IsMusicOn", value ? 1 : 0);

                if (Instance != null)
                {
                    // The getter rereads the value just stored, so the branch follows the new
                    // setting.
                    if (IsMusicOn)
                        Instance.PlayBackgroundMusic();
                    else
                        Instance.StopBackgroundMusic();
                }
            }
        }

        public static bool IsSfxOn
        {
            get { return PlayerPrefs.GetInt("IsSfxOn", 1) == 1; }
            set { PlayerPrefs.SetInt("IsSfxOn", value ? 1 : 0); }
        }

        private AudioSource _audioSource;


        private void Awake()
        {
            // Scene reloads create new copies of this object, and only the first survives.
            if (IsAlreadyInstantiated)
            {
                Destroy(gameObject);
                return;
            }

            IsAlreadyInstantiated = true;

            DontDestroyOnLoad(gameObject);

            _audioSource = GetComponent<AudioSource>();

            Instance = this;
        }

        private void Start()
        {
            if (IsMusicOn)
                PlayBackgroundMusic();
        }

        private void StopBackgroundMusic()
        {
            _audioSource.Stop();
        }

        private void PlayBackgroundMusic()
        {
            _audioSource.clip = BackgroundMusic;
            _audioSource.Play();
        }
    }
}
