using System.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.Tutorial;
using Pirates.UI.Tutorial;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Tools
{
	/// <summary>The tutorial as a new player meets it: started by the user's state from the server.</summary>
	[Collection("Engine")]
	public class TutorialTests
	{
		private static StartRun NewPlayer()
		{
			var run = new StartRun();
			run.Server.Player["userInfo"]["tutorialFinished"] = false;
			return run;
		}

		private static bool CharacterButtonShown()
		{
			var view = Object.FindObjectOfType<TutorialCharacterInfoView>();
			return view != null && view.BtnAction.gameObject.activeInHierarchy;
		}

		[Fact]
		public void ANewPlayerIsTakenThroughTheTutorialsFirstSteps()
		{
			using (var run = NewPlayer())
			{
				// Step 1: the captain's words on the map, with a button to go on.
				Assert.True(run.RunUntil(CharacterButtonShown));
				var tutorial = run.Get<TutorialManager>();
				Assert.Equal(1, tutorial.StepIndex);
				var view = Object.FindObjectOfType<TutorialCharacterInfoView>();
				var words = run.Get<LocalizationManager>().Get("tutorial1");
				Assert.True(run.RunUntil(() => view.TxtDescription.text.StartsWith(words + "<color=#00000000></color>")), view.TxtDescription.text + " / " + words);
				// Then the blocker lets clicks through to the button alone.
				var mask = Object.FindObjectOfType<RaycastOnTargetMask>();
				var wholeScreen = mask.Target;
				Assert.True(run.RunUntil(() => mask.Target != wholeScreen));
				Assert.True(EngineLoop.Click("TutorialCharacterInfoView(Clone)/BtnAction/_button"));

				// Step 2: the enemy's island is ringed by a circle to tap.
				Assert.True(run.RunUntil(() => tutorial.StepIndex == 2 && EngineLoop.Find("TutorialCirclesPool/_prefab(Clone)") != null
					&& EngineLoop.Find("TutorialCirclesPool/_prefab(Clone)").activeInHierarchy));
				Assert.True(EngineLoop.Click("TutorialCirclesPool/_prefab(Clone)/_btnAction"));

				// Step 3: the attack on the enemy's base; each step reached is reported to the server.
				Assert.True(run.RunUntil(() => tutorial.StepIndex == 3));
				Assert.True(run.RunUntil(() => run.Requests.Count(r => r == "trackTutorialStep") == 3));
			}
		}

		[Fact]
		public void SkippingTheTutorialFinishesItOnTheServer()
		{
			using (var run = NewPlayer())
			{
				Assert.True(run.RunUntil(CharacterButtonShown));
				Assert.True(EngineLoop.Click("TutorialBlocker(Clone)/_btnSkip"));

				Assert.True(run.RunUntil(() => run.Requests.Contains("tutorialFinished") && run.Requests.Contains("reloadLocation")));
				Assert.True((bool)run.Server.Player["userInfo"]["tutorialFinished"]);
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<TutorialBlockView>() == null));
			}
		}

		[Fact]
		public void APlayerWhoFinishedTheTutorialDoesNotSeeIt()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				Assert.DoesNotContain("trackTutorialStep", run.Requests);
				Assert.Null(Object.FindObjectOfType<TutorialBlockView>());
			}
		}
	}
}
