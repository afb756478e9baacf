/*
 * Slides a block along its set direction each frame until Stop is called. It reverses when it
 * drifts more than 2 units from PlayerController.CurrentTarget, which makes it move back and forth
 * over the target.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class CubeScript : MonoBehaviour
    {
        public float Speed = 1f;

        public float MaxSpeed = 6f;
        
        private bool _stopped;

        private Vector3 _direction;

        private Material _rendererMaterial;

        public Color CubeColor
        {
            get { return _rendererMaterial.color; }
        }

        public Vector3 CurrentDirection
        {
            get { return _direction; }
        }

        void Start()
        {
            _rendererMaterial = GetComponent<Renderer>().material;
        }

        void Update()
        {
            if (_stopped)
                return;
    
            transform.Translate(_direction * Time.deltaTime);

            if (PlayerController.CurrentTarget != null)
            {
                float distance = Vector3.Distance(transform.position, PlayerController.CurrentTarget.position);
                if (distance > 2f)
                {
                    // Flipping and translating again with the same frame time cancels this frame's
                    // step, and the block heads back next frame.
                    _direction *= -1f;
                    transform.Translate(_direction * Time.deltaTime);
                }
            }
        }

        public void SetDirection(Vector3 direction)
        {
            // Example: Speed 1 at level 5 gives 1 + 5 * 0.1 = 1.5 units per second for a unit
            // direction.
            float speed = Speed + LevelDifficultyManager.Instance.CurrentLevel * 0.1f;
            _direction = direction * speed;

            _stopped = false;
        }

        public void Stop()
        {
            _stopped = true;
        }
    }
}
