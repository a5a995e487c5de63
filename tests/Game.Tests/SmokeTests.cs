using Xunit;

public class SmokeTests
{
	[Fact]
	public void StartsToTheMainMenu()
	{
		Game.Start();
		Assert.Contains("ui/introMenu", Game.Do("look"));
		Assert.Contains("ui/mainMenu/MAIN/NewGame", Game.Do("wait 5", "look"));
	}
}
