/*
 * Base for two-state buttons: on Start and after each Toggle it sets the UIButton default colour
 * to OnColor or OffColor according to IsChecked.
 */
using UnityEngine;

namespace Assets.Scripts
{
	public abstract class SimpleToggleButton : MonoBehaviour
	{
		private UIButton _button;

		public Color OffColor, OnColor;

		protected abstract bool IsChecked();

		private void Start()
		{
			_button = GetComponent<UIButton>();
			SetColorState();
		}

		/// <summary>
		/// Subclasses change their state first and then call this, so the colour matches the new
		/// state.
		/// </summary>
		public virtual void Toggle()
		{
			SetColorState();
		}

		private void SetColorState()
		{
			_button.defaultColor = IsChecked() ? OnColor : OffColor;
		}
	}
}
