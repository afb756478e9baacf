/*
 * Animates a two-colour material gradient, top in _Color2 and bottom in _Color, between random
 * hues. Each cycle interpolates in HSB from the current to the target colours over
 * ColorChangeDuration seconds, then makes the targets current and picks a new top target. The
 * bottom target matches the top when TopAndBottomSameColor is set. Otherwise it is the top's
 * previous colour, so the bottom trails the top by one cycle.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class BackgroundColor : MonoBehaviour
    {
        private const string TopColorPropertyName = "_Color2";
        private const string BottomColorPropertyName = "_Color";

        public bool TopAndBottomSameColor;

        public float ColorChangeDuration = 5f;

        private HSBColor _currentTopColor;
        private HSBColor _targetTopColor;

        private HSBColor _currentBottomColor;
        private HSBColor _targetBottomColor;

        private Material _material;

        private float _currentDuration;

        void Start()
        {
            _material = GetComponent<SpriteRenderer>().material;
            _currentTopColor = new HSBColor(_material.GetColor(TopColorPropertyName));
            _currentBottomColor = new HSBColor(_material.GetColor(BottomColorPropertyName));
            
            _targetTopColor = GetRandomColor();

            _targetBottomColor = TopAndBottomSameColor ? _targetTopColor : _currentTopColor;

            DontDestroyOnLoad(gameObject);
        }

        void SetColor(bool top, HSBColor color)
        {
            if (top)
            {
                _material.SetColor(TopColorPropertyName, color.ToColor());
            }
            else
            {
                _material.SetColor(BottomColorPropertyName, color.ToColor());
            }
        }

        private HSBColor GetRandomColor()
        {
            // Random hue, with saturation and brightness fixed at 0.5 and full alpha.
            return new HSBColor(Random.Range(0f, 1f), 0.5f, 0.5f, 1.0f);
        }

        void Update()
        {
            _currentDuration += Time.deltaTime;
            // Example: with a 5-second duration, 2.5 seconds in gives a step of 0.5, the midpoint
            // of the blend.
            float colorTimeStep = _currentDuration / ColorChangeDuration;


            SetColor(true, HSBColor.Lerp(_currentTopColor, _targetTopColor, colorTimeStep));
            SetColor(false, HSBColor.Lerp(_currentBottomColor, _targetBottomColor, colorTimeStep));

            if (_currentDuration >= ColorChangeDuration)
            {
                _currentDuration = 0;
                
                _currentTopColor = _targetTopColor;
                _currentBottomColor = _targetBottomColor;

                _targetTopColor = GetRandomColor();
                _targetBottomColor = TopAndBottomSameColor ? _targetTopColor : _currentTopColor;
            }
        }
    }
}
