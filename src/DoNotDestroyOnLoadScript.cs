/*
 * Keeps the first instance of this object and its AudioSource across scene loads and destroys
 * every later copy, using a static flag set on first Awake. Start plays the AudioSource.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class DoNotDestroyOnLoadScript : MonoBehaviour
    {
        private static bool HasPlayStarted;

        void Awake()
        {
            if (!HasPlayStarted)
            {
                DontDestroyOnLoad(GetComponent<AudioSource>());
                DontDestroyOnLoad(gameObject);
                HasPlayStarted = true;
            }
            else
            {
                Destroy(gameObject);
            }
        }


        // Use this for initialization
        void Start()
        {
            GetComponent<AudioSource>().Play();
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
