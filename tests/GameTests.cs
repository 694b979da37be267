using System.Linq;
using UnityEngine;
using Xunit;

// Each test starts from the title scene and plays through the example's own scenes and commands.
public class GameTests {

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
}
