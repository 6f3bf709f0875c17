using Xunit;

/// <summary>The start: the first scene's GameManagerSeed loads GameMgr, whose SetUp boots the game.</summary>
public class BootTests
{
	[Fact]
	public void TheStartBootsToTheTitleAndOnToMyPage()
	{
		TestGame.Boot();
		Assert.NotNull(GameMgr.GetIns());
		Assert.Equal(UIManager.ViewScene.Title, TestGame.Scene);
		TestGame.ToMyPage();
		Assert.Equal(UIManager.ViewScene.MyPage, TestGame.Scene);
	}
}
