/*
 * Forwards PNG bytes to whatever ShareAction another component registered, logging an analytics
 * event first; with no action set, the share is dropped.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;

namespace Assets.Scripts
{
	public class ShareManager : MonoBehaviour
	{
		private const string RainbowStack = "Rainbow Stack";

		public static Action<byte[], string, string, string> ShareAction;

		public static void PerformShare(byte[] data)
		{
			if (ShareAction == null)
			{
				return;
			}

			Analytics.CustomEvent("PerformShare");

			// Passes the fixed title twice plus an empty string; their meaning is up to the
			// registered action.
			ShareAction(data, RainbowStack, RainbowStack, string.Empty);
		}
	}
}
