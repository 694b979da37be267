using System.Linq;
using UnityEngine;
using Xunit;

// Each test starts from the title scene and plays through the example's own scenes and commands.
public class GameTests {

    // Duck 2 walks west from its spawn into duck 1's dash line and stops there.
    private static readonly string[] Duck2ToMiddle = { "axis Horizontal2 1", "run 2", "axis Horizontal2 0", "run 0.5" };
    private static readonly string[] Duck1Dashes = { "press Joystick1Button0", "run 0.5", "release Joystick1Button0" };

    private static App Start(params string[] commands){
        Scenes.Register();
        Input.keys.Clear();
        Input.axes.Clear();
        Engine.Load(0);
        Play("press Joystick1Button0", "run 0.1", "release Joystick1Button0");
        Play(commands);
        return App.Get;
    }

    private static void Play(params string[] commands){
        foreach (string c in commands) Assert.Equal("", Scenes.Do(c));
    }

    [Fact]
    public void AnyButtonLoadsTheArenaWithFourPlayers(){
        App app = Start();
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(4, app.playerList.Count);
        foreach (Player p in app.playerList) Assert.Equal(p.mySpawn.position, p.instance.transform.position);
        Assert.Equal(4, app.playerList.Select(p => p.instance.transform.position).Distinct().Count());
        Assert.Equal(4, Object.FindObjectOfType<UILeaderboard>().panels.Count);
    }

    [Fact]
    public void ADiveShieldsFor1_2SecondsAndDoesNotRestartBeforeItsCooldown(){
        Player p2 = Start(Duck2ToMiddle).playerList[1];
        Play("press Joystick2Button1", "press Joystick1Button0", "run 0.1", "release Joystick2Button1", "release Joystick1Button0");
        Assert.Equal(0, p2.stats.deads);
        Play("run 1.5", "press Joystick2Button1", "press Joystick1Button0", "run 0.1");
        Assert.Equal(1, p2.stats.deads);
    }

    [Fact]
    public void RecordsKeepTheLongestLifeAndTheMostDeaths(){
        App app = Start("run 5");
        Player p2 = app.playerList[1];
        Play(Duck2ToMiddle);
        Play(Duck1Dashes);
        float longLife = p2.stats.bestLiveTime;
        Play(Duck2ToMiddle);
        Play(Duck1Dashes);
        Assert.Equal(2, p2.stats.deads);
        Assert.True(longLife > 7);
        Assert.Equal(longLife, p2.stats.bestLiveTime);
        Assert.Same(p2, app.bestLiveTime);
        Assert.Same(p2, app.bestDeads);
    }
}
