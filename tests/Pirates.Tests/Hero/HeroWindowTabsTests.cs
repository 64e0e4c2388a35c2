using Pirates.Tests.Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Pirates.Tests.Hero
{
	/// <summary>The hero window's tab labels are its own: the skills tab's cards write their own texts.</summary>
	[Collection("Engine")]
	public class HeroWindowTabsTests
	{
		[Fact]
		public void WithTheSkillsTabShownTheHeroTabStillReadsTheHerosName()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				Assert.True(EngineLoop.Click("_heroButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Click("skillsTab")));
				Assert.True(run.RunUntil(() => EngineLoop.Find("skillCard(Clone)/_sliderText")?.GetComponent<Text>().text == "0 \\ 2"));
				Assert.Equal("hero_name", EngineLoop.Find("1.HeroWindow(Clone)/_heroTabText").GetComponent<Text>().text);
			}
		}
	}
}
