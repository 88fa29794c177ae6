using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {

	[Fact]
	public void scenesMapToStagesAndLevels() {
		int[] scenes = { 2, 8, 9, 22, 23, 30, 31 };
		Assert.Equal(new[] { 1, 1, 2, 3, 4, 4, 5 }, scenes.Select(Gameplay.getStage));
		Assert.Equal(new[] { 1, 7, 1, 7, 1, 8, 1 }, scenes.Select(s => Gameplay.getLevel(s - 1)));
		Assert.Equal(new[] { 7, 8, 8, 7 }, new[] { 22, 23, 30, 31 }.Select(s => {
			Application.LoadLevel(s);
			return Gameplay.getNumOfLevels();
		}));
		Assert.False(Gameplay.currentLevelIsLastOfStage());
		Application.LoadLevel(30);
		Assert.True(Gameplay.currentLevelIsLastOfStage());
	}
}
