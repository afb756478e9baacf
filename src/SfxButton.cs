/*
 * Toggle button for the global sound-effects switch: it flips AudioManager.IsSfxOn first, then
 * lets the base class recolour from the new value.
 */
namespace Assets.Scripts
{
	public class SfxButton : SimpleToggleButton
	{
		protected override bool IsChecked()
		{
			return AudioManager.IsSfxOn;
		}

		public override void Toggle()
		{
			AudioManager.IsSfxOn = !AudioManager.IsSfxOn;
			base.Toggle();
		}
	}
}
