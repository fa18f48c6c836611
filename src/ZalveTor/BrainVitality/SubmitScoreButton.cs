/*
 * Submits the radial slider's value as a score on release and opens the share panel.
 */
using System;

namespace ZalveTor.BrainVitality
{
	public class SubmitScoreButton : UnityEngine.MonoBehaviour 
	{
		public RadialFeelingButton radialSlider;
		
		public void OnPress( bool isDown )
		{
			if (!isDown)
			{			
				// Truncates to one decimal: Percent 0 gives 1.0, 1 gives 10.0, and 0.333 gives
				// 39.97, truncated to 3.9.
				float score = (float)Math.Truncate((radialSlider.Percent * 9.0f + 1.0f) * 10.0f)/10.0f;
				DataManager.Instance.SubmitScore(score);
				GameManager.Instance.SwitchPanel("Panel Share");
			}
		}
	}
}
