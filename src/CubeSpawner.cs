/*
 * Spawns moving blocks from this object's child spawn points and the offcut pieces that fall away.
 * Both come from fixed pools created in Start. Blocks start inactive on the "Block" layer with
 * colliders off. Falling pieces get a Rigidbody, are parented under SetCubes and sit on the
 * "Falling" layer. Each pool is used round-robin: the first entry is taken and moved to the end,
 * so the oldest object is reconfigured and reused once the pool wraps. Block colours drift in
 * steps toward a random target hue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    public class CubeSpawner : MonoBehaviour
    {
        public Transform SetCubes;

        public GameObject CubePrefab;

        public int BlockPoolSize = 50;

        public int FallingPoolSize = 10;



        private HSBColor _currentColor;
        private HSBColor _targetColor;
        private float _currentColorStep;

        private Transform[] _spawnPoints;

        private Vector3[] _spawnPointDirections;

        private int _countSpawned = 0;

        private readonly List<Transform> _lastCubes = new List<Transform>();

        private List<GameObject> _blockPool;
        private List<GameObject> _fallingPool;

        // Use this for initialization
        void Start()
        {
            _countSpawned = 0;
            _spawnPoints = new Transform[transform.childCount];
            _spawnPointDirections = new Vector3[_spawnPoints.Length];

            int i = 0;
            foreach (Transform child in transform)
            {
                _spawnPoints[i] = child;
                // Each spawn point pushes its block toward the spawner's centre. Example: a child
                // at local (3,0,0) gives direction (-1,0,0).
                _spawnPointDirections[i] = -child.localPosition.normalized;
                i++;
            }

            _currentColor = new HSBColor(Random.Range(0f, 1f), 1f, 0.8f, 1);
            _targetColor = new HSBColor(Random.Range(0f, 1f), 1f, 0.8f, 1);

            CreatePools();
        }

        private void CreatePools()
        {
            _blockPool = new List<GameObject>();
            _fallingPool = new List<GameObject>();

            for (int i = 0; i < BlockPoolSize; i++)
            {
                GameObject block = Instantiate(CubePrefab);
                _blockPool.Add(block);
                block.SetActive(false);
                block.layer = LayerMask.NameToLayer("Block");
                // The collider stays off while pooled and is enabled in SpawnCube.
                block.GetComponent<Collider>().enabled = false;
            }

            for (int i = 0; i < FallingPoolSize; i++)
            {
                GameObject block = Instantiate(CubePrefab);
                _fallingPool.Add(block);
                block.SetActive(false);
                block.AddComponent<Rigidbody>();
                // true keeps world position when parenting under SetCubes.
                block.transform.SetParent(SetCubes, true);
                block.layer = LayerMask.NameToLayer("Falling");
            }
        }

        public CubeScript SpawnCube(Vector3 newScale)
        {
            int spawnPointIndex = GetSpawnPointIndex();
            // Round-robin reuse: with 50 blocks, the 51st spawn takes the same object as the 1st.
            GameObject newCube = _blockPool[0];
            _blockPool.RemoveAt(0);
            _blockPool.Add(newCube);

            // A null parent makes localScale the block's world size.
            newCube.transform.parent = null;
            newCube.transform.position = _spawnPoints[spawnPointIndex].position;
            newCube.transform.localScale = newScale;



            // Example: the step rises 0.15 per spawn, so spawns 1 to 6 get blends 0.15 to 0.90.
            // Spawn 7 reaches 1.05, resets to 0 and gets the old target exactly.
            _currentColorStep += 0.15f;

            if (_currentColorStep >= 1f)
            {
                _currentColor = _targetColor;
                // The next target hue is the one just reached, shifted by up to half the colour
                // wheel either way.
                float hue = _currentColor.h + (Random.Range(-0.5f, 0.5f))%1f;

                _targetColor = new HSBColor(hue, 1f, 0.8f, 1);
                _currentColorStep = 0;
            }

            newCube.GetComponent<Renderer>().material.color = HSBColor.Lerp(_currentColor, _targetColor, _currentColorStep).ToColor();

            CubeScript newCubeScript = newCube.GetComponent<CubeScript>();
            newCubeScript.SetDirection(_spawnPointDirections[spawnPointIndex]);
            newCube.GetComponent<Collider>().enabled = true;
            
            newCube.SetActive(true);

            _countSpawned++;

            return newCubeScript;
        }



        private int GetSpawnPointIndex()
        {
            // Example: below level 2, blocks alternate between the first two children. At level 3
            // with 7 spawned so far, index 7 % 3 = 1. Levels 4 and 5 cycle through every child,
            // and from level 6 the choice is random. Levels 2 and above need at least three
            // children.
            if (LevelDifficultyManager.Instance.CurrentLevel < 2)
                return _countSpawned % 2;
            if (LevelDifficultyManager.Instance.CurrentLevel < 4)
                return _countSpawned % 3;
            if (LevelDifficultyManager.Instance.CurrentLevel < 6)
                return _countSpawned % _spawnPoints.Length;
            else
                return Random.Range(0, _spawnPoints.Length);

        }

        public void AdjustSpawnPoints(Vector2 adjust)
        {
            // The vector's x moves the spawner on x and its y moves it on z, while the height is
            // kept.
            transform.position = new Vector3(adjust.x, transform.position.y, adjust.y);
        }


        public void SpawnPartialCube(Transform originalCube, Vector3 orignalNewScale, Rect current, Rect target)
        {
            // Each offset points to the side where the current rect lies relative to the target
            // rect, +0.5 when current is greater.
            float xOffset = current.x > target.x ? 0.5f : -0.5f;
            float yOffset = current.y > target.y ? 0.5f : -0.5f;

            Vector3 currentPosition = originalCube.position;



            GameObject newCube = _fallingPool[0];
            Rigidbody rigidbody = newCube.GetComponent<Rigidbody>();
            // Kinematic while repositioned, so physics does not act on the half-set piece.
            rigidbody.isKinematic = true;
            _fallingPool.RemoveAt(0);
            _fallingPool.Add(newCube);

            newCube.SetActive(true);

            newCube.transform.rotation = Quaternion.identity;

            newCube.transform.position = currentPosition;


            Vector3 spawnLocalScale = orignalNewScale;
            Vector3 originalCubeScale = originalCube.localScale;
            Vector3 diffScale = originalCubeScale - orignalNewScale;

            // Only an axis that shrank by more than 0.01 is cut. Example: an old x of 2 and a new
            // x of 1.5 give a piece 0.5 wide, whose centre moves 2 * 0.5 = 1 toward that side.
            if (Mathf.Abs(diffScale.x) > 0.01f)
            {
                // The cut piece is as wide as what was cut off: old minus new.
                spawnLocalScale.x = originalCubeScale.x - orignalNewScale.x;
                currentPosition.x += originalCubeScale.x * xOffset;

            }
            if (Mathf.Abs(diffScale.z) > 0.01f)
            {
                spawnLocalScale.z = originalCubeScale.z - orignalNewScale.z;
                currentPosition.z += originalCubeScale.z * yOffset;
            }





            newCube.transform.localScale = spawnLocalScale;

            newCube.transform.position = currentPosition;
            newCube.GetComponent<Renderer>().material.color = originalCube.GetComponent<Renderer>().material.color;
            // Physics is released only now, and the torque sets the piece tumbling as it falls.
            rigidbody.isKinematic = false;
            rigidbody.AddTorque(2, 2, 2);

            // The piece is hidden after 2 seconds but stays in the pool list for reuse.
            StartCoroutine(SetInactive(newCube));
        }

        private IEnumerator<WaitForSeconds> SetInactive(GameObject newCube)
        {
            yield return new WaitForSeconds(2);

            newCube.SetActive(false);
        }
    }
}
