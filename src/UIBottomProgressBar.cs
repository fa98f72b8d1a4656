/*
 * The loading progress bar of the first scene: keeps the last progress value (0 to 1).
 */
using UnityEngine;

namespace TBE.UI.CustomUI
{
	public class UIBottomProgressBar : MonoBehaviour
	{
		public float progress;

		public void Progress(float value)
		{
			progress = value;
		}
	}
}
