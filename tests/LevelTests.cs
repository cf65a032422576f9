using UnityEngine;
using Xunit;

public class LevelTests
{
	[Fact]
	public void G3_TimeShowsAsMinutesSecondsTenthsOnceLevelOverClears()
	{
		PlayerCols cols = null;
		Scene.Load("Level1", () =>
		{
			cols = Scene.Make("Player", "Player").AddComponent<PlayerCols>();
			cols.timeText = Scene.Make("Time").AddComponent<TextMesh>();
		});
		Scene.Run(5);
		Assert.Equal("", cols.timeText.text);
		PlayerCols.levelOver = false;
		Host.Frame(75.34f);
		Assert.Equal("1:15:3", cols.timeText.text);
	}
}
