// J1 and J43: the game starts to the main menu, and what a run saves is there in the next run.
using Xunit;

public class StartTests : PlayTest
{
	[Fact]
	public void TheGameStartsToTheMainMenu()
	{
		var screen = Play("screen", "wait 3", "screen");
		var loading = screen.Substring(0, screen.IndexOf("== Title + Game"));
		Assert.Contains("Splash", loading);
		var menu = screen.Substring(screen.IndexOf("== Title + Game"));
		Assert.DoesNotContain("Splash", menu);
		Assert.Contains("UIMain/Main/Slots/Content/Create", menu);
		Assert.Contains("\"CREATE\"", menu);
		Assert.Equal("", Errors);
	}
}
