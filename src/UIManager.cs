/*
 * Scene singleton that maps each panel to its TweenAlpha; ShowGameOver plays the game-over fade
 * forward.
 */
using System.Collections.Generic;
using Assets.Scripts.ServerCommunication;
using UnityEngine;

namespace Assets.Scripts
{
	public class UIManager : MonoBehaviour
	{
		public static UIManager Instance { get; private set; }

		public UIPanel MainMenuPanel, InGamePanel, GameOverPanel;

		private Dictionary<UIPanel, TweenAlpha> _tweenAlphas = new Dictionary<UIPanel, TweenAlpha>();

		private void Awake()
		{
			// Whichever instance runs Awake last becomes Instance.
			Instance = this;

			// Add throws if a panel field is null or two fields reference the same panel.
			_tweenAlphas.Add(MainMenuPanel, MainMenuPanel.GetComponent<TweenAlpha>());
			_tweenAlphas.Add(InGamePanel, InGamePanel.GetComponent<TweenAlpha>());
			_tweenAlphas.Add(GameOverPanel, GameOverPanel.GetComponent<TweenAlpha>());
		}

		public void ShowMainMenu()
		{
			
		}

		public void ShowGameOver()
		{
			_tweenAlphas[GameOverPanel].PlayForward();
		}

		// Use this for initialization
		private void Start()
		{

		}

		// Update is called once per frame
		private void Update()
		{

		}
	}
}
