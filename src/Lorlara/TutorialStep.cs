/*
 * Holds a WaitWhile condition together with the TutorialDelegate to run as one tutorial step.
 */
using UnityEngine;
namespace Lorlara
{
	public class TutorialStep
	{
		public WaitWhile waitCondition;
		public TutorialDelegate tutorial;
		public TutorialStep(WaitWhile WaitCondition, TutorialDelegate Tutorial)
		{
			waitCondition = WaitCondition;
			tutorial = Tutorial;
		}
	}
}
