using Xunit;

public class JobTests
{
    [Fact]
    public void IntroPlaysItsSoundThenOpensTheStart()
    {
        using var game = new Launch();
        Assert.Equal("[sound] Vinheta\n", game.Do("wait 2.9"));
        Assert.Contains("[scene] Start", game.Do("wait 0.2"));
    }
}
