using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// The flash under a perfect drop: shown in the cube's colour, then faded out over FadeDuration
    /// seconds and hidden.
    /// </summary>
    public class PerfectHit : MonoBehaviour
    {
        public float FadeDuration = 0.5f;

        private Color _color;
        private float _timeLeft;

        public void Show(Color color)
        {
            _color = color;
            _timeLeft = FadeDuration;
            GetComponent<Renderer>().material.color = color;
            gameObject.SetActive(true);
        }

        void Update()
        {
            _timeLeft -= Time.deltaTime;
            var color = _color;
            color.a *= Mathf.Clamp01(_timeLeft / FadeDuration);
            GetComponent<Renderer>().material.color = color;

            if (_timeLeft <= 0)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
