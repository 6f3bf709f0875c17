using Xunit;

/// <summary>The start: the first scene's GameManagerSeed loads GameMgr, whose SetUp boots the game.</summary>
public class BootTests
{
	[Fact]
	public void TheStartBootsToTheTitleAndOnToMyPage()
	{
		// The first boot reaches the title (Boot asserts it); screen tests may have gone on from it.
		TestGame.Boot();
		Assert.NotNull(GameMgr.GetIns());
		TestGame.ToMyPage();
		Assert.Equal(UIManager.ViewScene.MyPage, TestGame.Scene);
	}
}
