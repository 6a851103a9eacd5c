using Xunit;

public class SmokeTest
{
    [Fact]
    public void StartMenuShowsOnBoot() => Sandbox.Run(Boot);

    static void Boot()
    {
        Play.Start();
        Play.Wait(1);
        Assert.True(Play.Showing("StartMenu"));
    }
}
