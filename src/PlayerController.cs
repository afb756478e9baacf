/*
 * Runs one stacking round. Each frame while playing, it spawns a moving cube if none is active; on
 * a click or Space it stops that cube, parents it under the stack and compares its x/z position
 * with the previous cube. A drop within 0.04 units snaps onto the previous cube, extends the
 * perfect streak and may widen the next cube. Any other drop is trimmed to its overlap with the
 * cube below, or ends the game if there is no overlap. The private fields carry the current and
 * last cube and the next scale between Update, CheckRegainSize and CalculateOverlappingArea.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.ServerCommunication;
using UnityEngine;
using UnityEngine.Analytics;

namespace Assets.Scripts
{
	public class PlayerController : MonoBehaviour
	{
		/// <summary>
		/// Static so other components can read the cube to land on; it starts as MainCube and moves
		/// to each placed cube.
		/// </summary>
		public static Transform CurrentTarget;
		public TweenAlpha GameOverPanel;
		public Transform SetCubesObject;
		public Transform MainCube;
		public Transform CameraRigTransform;
		public PerfectHit PerfectHit;
		public BlobSfx BlobSfx;
		public AudioSource GameOverSfx;
		public AudioSource GrowSfx;
		public AudioClip[] PerfectHitClips;
		public Animator CameraRotateZ;
		public Animator CameraRotateY;
		public UILabel ShareLevelText;
		public UILabel ShareScoreText;
		public CubeSpawner CubeSpawner;
		public GameObject HighscoreLabel;
		/// <summary>
		/// Lowered by 0.2 per drop, matching the 0.2 cube height in _nextCubeScale, so the stack
		/// sinks one layer each time and the top stays level.
		/// </summary>
		private Vector3 _setCubeTargetPosition = new Vector3(0, 0, 0);
		/// <summary>
		/// Passed to the spawner for every new cube; x and z shrink to the overlap after a trimmed
		/// drop and grow back in 0.1 steps, capped at 1.
		/// </summary>
		private Vector3 _nextCubeScale = new Vector3(1, 0.2f, 1);
		private CubeScript _currentCubeScript;
		private Transform _currentCubeTransform;
		private Transform _lastCubeTransform;
		private Vector2 _lastCubeVector2Position;
		/// <summary>
		/// Perfect drops in a row needed before each growth step; it also caps the level progress a
		/// perfect drop adds.
		/// </summary>
		public int PerfectSetsToRegainSize = 1;
		private int _perfectSetsInARow;
		private Vector3 _cameraRigTargetPosition;
		private AudioSource _perfectHitAudioSource;
		/// <summary>
		/// Advanced after each perfect drop and reset to 0 by any other drop.
		/// </summary>
		private int _perfectHitSoundIndex;
		private float _currentZRotationSpeed;

		private bool _autoPlay;
		private float _zRotationTargetSpeed = 10;

		// Use this for initialization
		private void Start()
		{
			_lastCubeTransform = MainCube;
			_lastCubeVector2Position = new Vector2(_lastCubeTransform.position.x, _lastCubeTransform.position.z);

			CurrentTarget = MainCube;

			// The rig keeps this target until a size-regaining drop sets a new one.
			_cameraRigTargetPosition = CameraRigTransform.position;

			_perfectHitAudioSource = GetComponent<AudioSource>();
		}

		// Update is called once per frame
		private void Update()
		{
			if (GameState.State != GameState.GameStateType.Playing)
			{
				return;
			}

			// Placement clears _currentCubeScript, so the next cube spawns on the following frame
			// and input is only read once a cube exists.
			if (_currentCubeScript == null)
			{
				_currentCubeScript = CubeSpawner.SpawnCube(_nextCubeScale);
				_currentCubeTransform = _currentCubeScript.transform;
			}
			else if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space))
			{
				_currentCubeScript.Stop();
				// Under SetCubesObject, the cube sinks together with the stack.
				_currentCubeScript.transform.parent = SetCubesObject;

				var currentCubeVector2Position = new Vector2(_currentCubeTransform.position.x, _currentCubeTransform.position.z);
				// Height is ignored. Example: a cube at (0.03, 0.02) over a last cube at (0, 0) is
				// 0.036 away, which counts as perfect.
				var distance = Vector2.Distance(currentCubeVector2Position, _lastCubeVector2Position);
				if (distance < 0.04f)
				{
					_perfectSetsInARow++;
					// Keeps the cube's own height but takes the last cube's x and z, so a perfect
					// drop leaves no offset.
					_currentCubeScript.transform.position = new Vector3(
						_lastCubeTransform.position.x,
						_currentCubeTransform.position.y,
						_lastCubeTransform.position.z);
					// Runs after the snap, so any growth shift and spawn-point change start from
					// the aligned position.
					CheckRegainSize();
					PerfectHit.transform.parent = _currentCubeTransform;
					// Puts the effect 0.5 local units below the cube's centre and sizes it to the
					// cube's x/z footprint.
					PerfectHit.transform.localPosition = new Vector3(0, -0.5f, 0);
					PerfectHit.transform.localScale = new Vector3(_currentCubeTransform.localScale.x, _currentCubeTransform.localScale.z, 1);
					PerfectHit.Show(_currentCubeScript.CubeColor);

					GameState.Score++;
					// With PerfectSetsToRegainSize at 3, a streak adds 1, 2, 3, 3, … progress.
					LevelDifficultyManager.Instance.AddLevelProgress(Mathf.Min(_perfectSetsInARow, PerfectSetsToRegainSize));
					
					PlayPerfectHitSound();
					_perfectHitSoundIndex++;
				}
				else
				{
					_perfectHitSoundIndex = 0;
					// False means the game has just ended, so no score is added.
					if (CalculateOverlappingArea(currentCubeVector2Position))
					{
						GameState.Score++;
						LevelDifficultyManager.Instance.AddLevelProgress(1);
					}

					_perfectSetsInARow = 0;
				}

				// The placed cube becomes the reference for the next drop in both the perfect and
				// the trimmed case.
				_lastCubeTransform = _currentCubeTransform;
				CurrentTarget = _lastCubeTransform;
				_lastCubeVector2Position = new Vector2(_lastCubeTransform.position.x, _lastCubeTransform.position.z);
				_currentCubeScript = null;
				_currentCubeTransform = null;

				_setCubeTargetPosition.y -= 0.2f;
			}

			// Moves a fixed 0.02 per frame, not scaled by deltaTime, so a 0.2 step takes 10
			// frames.
			if (Vector3.Distance(SetCubesObject.position, _setCubeTargetPosition) > 0.01f)
			{
				SetCubesObject.position = Vector3.MoveTowards(SetCubesObject.position, _setCubeTargetPosition, 0.02f);
			}

			if (Vector3.Distance(CameraRigTransform.position, _cameraRigTargetPosition) > 0.01f)
			{
				// Eases the rig at 0.1 units per second.
				CameraRigTransform.position = Vector3.MoveTowards(
					CameraRigTransform.position,
					_cameraRigTargetPosition,
					0.1f * Time.deltaTime);
			}
		}

		private void PlayPerfectHitSound()
		{
			if (!AudioManager.IsSfxOn)
			{
				return;
			}

			// The sound index counts from 0 within a streak, so the first perfect drop plays clip 0.
			// The index wraps: with 5 clips, the sixth perfect drop plays clip 0 again.
			// PerfectHitClips must not be empty.
			_perfectHitAudioSource.PlayOneShot(PerfectHitClips[_perfectHitSoundIndex % PerfectHitClips.Length]);
		}

		/// <summary>
		/// The streak is not reset here, so once it reaches the threshold every further perfect
		/// drop grows the cube again. Only the axis the cube travelled along grows, by 0.1. The
		/// cube is shifted by half the growth toward its travel direction, which keeps its trailing
		/// edge fixed. Example: width 0.6 at x 0 moving toward +x gives a next width of 0.7 and
		/// xDifference −0.05. Translate(+0.05) then puts the edges at −0.3 and 0.4.
		/// </summary>
		private void CheckRegainSize()
		{
			if (_perfectSetsInARow >= PerfectSetsToRegainSize)
			{
				var currentLocalScale = _currentCubeTransform.localScale;
				// Any direction with |x| ≤ 0.01 counts as travel along z.
				var movesAlongX = Mathf.Abs(_currentCubeScript.CurrentDirection.x) > 0.01f;
				if (movesAlongX)
				{
					if (_nextCubeScale.x < 1)
					{
						_nextCubeScale.x = Mathf.Clamp(_nextCubeScale.x + 0.1f, 0, 1);
						var xDifference = (currentLocalScale.x - _nextCubeScale.x) * 0.5f;
						if (_currentCubeScript.CurrentDirection.x < 0)
						{
							_currentCubeTransform.Translate(xDifference, 0f, 0f);
						}
						else
						{
							_currentCubeTransform.Translate(-xDifference, 0f, 0f);
						}
					}
				}
				else
				{
					if (_nextCubeScale.z < 1)
					{
						_nextCubeScale.z = Mathf.Clamp(_nextCubeScale.z + 0.1f, 0, 1);
						var zDifference = (currentLocalScale.z - _nextCubeScale.z) * 0.5f;
						if (_currentCubeScript.CurrentDirection.z < 0)
						{
							_currentCubeTransform.Translate(0f, 0f, zDifference);
						}
						else
						{
							_currentCubeTransform.Translate(0f, 0f, -zDifference);
						}
					}
				}

				// Stays silent when nothing grew, for example when the scale is already 1.
				if (AudioManager.IsSfxOn && Vector3.Distance(currentLocalScale, _nextCubeScale) > 0.01f)
				{
					GrowSfx.Play();
				}

				// Applied even without growth, so the cube ends at exactly _nextCubeScale.
				_currentCubeTransform.localScale = _nextCubeScale;
				CubeSpawner.AdjustSpawnPoints(new Vector2(_currentCubeTransform.position.x, _currentCubeTransform.position.z));

				// The camera rig only gets a new target on this path.
				_cameraRigTargetPosition = new Vector3(_currentCubeTransform.position.x, CameraRigTransform.position.y,
						_currentCubeTransform.position.z);
			}
		}

		/// <summary>
		/// Builds each cube's x/z footprint as a Rect centred on its position and intersects the
		/// two. Example: last 1×1 at (0,0) and current 1×1 at (0.3,0) overlap from x −0.2 to 0.5,
		/// so the cube moves to x 0.15 with width 0.7. Without overlap it runs the game-over
		/// sequence and returns false.
		/// </summary>
		private bool CalculateOverlappingArea(Vector2 currentCubePosition)
		{
			var currentScale = new Vector2(_currentCubeTransform.localScale.x, _currentCubeTransform.localScale.z);
			var lastScale = new Vector2(_lastCubeTransform.localScale.x, _lastCubeTransform.localScale.z);

			var current = new Rect(currentCubePosition - (currentScale * 0.5f), currentScale);
			var last = new Rect(_lastCubeVector2Position - (lastScale * 0.5f), lastScale);

			Rect result;
			if (current.Intersects(last, out result))
			{
				var newPosition = new Vector3(result.center.x, _currentCubeTransform.position.y, result.center.y);
				_currentCubeTransform.position = newPosition;
				_nextCubeScale = new Vector3(result.width, _currentCubeTransform.localScale.y, result.height);

				// Called before localScale shrinks, so the spawner still sees the full cube along
				// with both original rectangles.
				CubeSpawner.SpawnPartialCube(_currentCubeTransform, _nextCubeScale, current, last);

				_currentCubeTransform.localScale = _nextCubeScale;
				CubeSpawner.AdjustSpawnPoints(result.center);

				if (AudioManager.IsSfxOn)
				{
					BlobSfx.Play();
				}

				return true;
			}

			// Game over: stops the camera animators, drops the cube with a Rigidbody and random
			// torque in [−2, 2] per axis, fills the share labels, records records, logs analytics
			// and starts the score upload.
			GameState.State = GameState.GameStateType.GameOver;

			CameraRotateZ.speed = 0;
			CameraRotateY.speed = 0;
			CameraRotateY.SetBool("Rotate", false);
			CameraRotateZ.SetBool("Rotate", false);

			var rigidbody = _currentCubeTransform.gameObject.AddComponent<Rigidbody>();
			rigidbody.AddTorque(UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-2f, 2f));
			_currentCubeTransform.gameObject.layer = LayerMask.NameToLayer("Falling");

			// "N0" gives group separators and no decimals, e.g. 12345 becomes "12,345" under an
			// English culture.
			ShareLevelText.text = "LVL " + LevelDifficultyManager.Instance.CurrentLevel.ToString("N0");
			ShareScoreText.text = GameState.Score.ToString("N0");

			GameOverPanel.gameObject.SetActive(true);
			GameOverPanel.PlayForward();

			if (AudioManager.IsSfxOn)
			{
				GameOverSfx.Play();
			}

			// Strictly greater, so tying the highscore does not show the label.
			if (GameState.Score > GameState.Highscore)
			{
				HighscoreLabel.SetActive(true);
				GameState.Highscore = GameState.Score;
			}

			if (LevelDifficultyManager.Instance.CurrentLevel > GameState.HighestLevel)
			{
				GameState.HighestLevel = LevelDifficultyManager.Instance.CurrentLevel;
			}

			Analytics.CustomEvent("GameOver", new Dictionary<string, object>
			{
				{ "Level", LevelDifficultyManager.Instance.CurrentLevel },
				{ "Score", GameState.Score }
			});

			// The coroutine runs on this component, not on the ScoreManager object, and nothing
			// waits for it.
			StartCoroutine(ScoreManager.Instance.UploadScore(GameState.Score, LevelDifficultyManager.Instance.CurrentLevel, UserNameManager.UserName));

			GameState.Instance.CheckRateQuestion();

			return false;
		}
	}
}
