/*
 * Rescales the sprite every frame so it covers the orthographic camera's whole view with a
 * threefold margin.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class BackgroundResizer : MonoBehaviour
    {
        private SpriteRenderer _spriteRenderer;
        private float _width;
        private float _height;

        private void Start()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();

            _width = _spriteRenderer.sprite.bounds.size.x;
            _height = _spriteRenderer.sprite.bounds.size.y;

            Resize();
        }

        private void Update()
        {
            Resize();
        }

        private void Resize()
        {
            transform.localScale = new Vector3(1, 1, 1);

            var worldScreenHeight = Camera.main.orthographicSize * 2f;
            // Example: orthographicSize 5 gives a height of 10, and on a 1920x1080 screen the
            // width is 10 / 1080 * 1920, about 17.8.
            var worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

            // The larger ratio makes both axes cover the view, and the factor of 3 enlarges past
            // it.
            float targetScale = Mathf.Max(worldScreenWidth / _width, worldScreenHeight / _height) * 3f;

            transform.localScale = new Vector3(targetScale, targetScale, 1);
        }
    }
}
