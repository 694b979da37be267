/*
 * Drives the game only through Scenes.Do and checks the outcome on the live App, players and
 * objects. Start clears the static Input state, loads the title and presses a button to reach the
 * arena before a test's own commands, and Play fails at once when a command prints anything, which
 * catches a mistyped command. Most fights reuse two sequences: duck 2 walks into duck 1's path,
 * then duck 1 dashes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Each test leaves the title and plays the arena through the example's own scenes and commands.
public class GameTests {

    // Duck 2 walks west from its spawn into duck 1's dash line and stops there.
    private static readonly string[] Duck2ToMiddle = { "axis Horizontal2 1", "run 2", "axis Horizontal2 0", "run 0.5" };
    /// <summary>
    /// The button is held for 25 frames and then released, so the next press counts as new.
    /// </summary>
    private static readonly string[] Duck1Dashes = { "press Joystick1Button0", "run 0.5", "release Joystick1Button0" };

    private static App Start(params string[] commands){
        Scenes.Register();
        // Input is static and outlives a test, so keys and axes left by an earlier test are
        // cleared.
        Input.keys.Clear();
        Input.axes.Clear();
        Engine.Load(0);
        // Pressed and released, so no key is still held when a test's own commands begin.
        Play("press Joystick1Button0", "run 0.1", "release Joystick1Button0");
        Play(commands);
        return App.Get;
    }

    private static void Play(params string[] commands){
        // Every command but show prints nothing, so any text means the command was not understood.
        foreach (string c in commands) Assert.Equal("", Scenes.Do(c));
    }

    /// <summary>
    /// Finds only objects in the running scene; templates set aside by Prefab are not seen.
    /// </summary>
    private static T[] All<T>() => Engine.objects.Select(o => o.GetComponent<T>()).OfType<T>().ToArray();

    private static string[] Panels() => Scenes.Do("show").Split('\n').Where(l => l.StartsWith("panel ")).ToArray();

    // Only the given pickup spawns; duck 1 dashes into it at its spawn and stops.
    private static App PickUp(int power){
        App app = Start();
        // With one template left in app.powers, the next pickup to appear carries that power.
        app.powers = new[] { app.powers[power] };
        // 5.2 seconds reach the first pickup, which appears on duck 1's spawn where duck 1 still
        // stands.
        Play("run 5.2");
        Play(Duck1Dashes);
        Play("run 2");
        return app;
    }

    [Fact]
    public void AnyButtonLoadsTheArenaWithFourPlayers(){
        App app = Start();
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(4, app.playerList.Count);
        foreach (Player p in app.playerList) Assert.Equal(p.mySpawn.position, p.instance.transform.position);
        Assert.Equal(4, Object.FindObjectOfType<UILeaderboard>().panels.Count);
    }

    [Fact]
    public void AStickTurnsAndPushesItsOwnDuckBackwardAtHalfSpeedAndALetGoStickKeepsTheHeading(){
        App app = Start("axis Horizontal1 1", "run 3");
        GameObject duck = app.playerList[0].instance;
        // Horizontal 1 turns duck 1 to face west (forward x is -1).
        Assert.Equal(-1, duck.transform.forward.x, 3);
        float forward = duck.GetComponent<Rigidbody>().velocity.magnitude;
        Play("axis Horizontal1 0", "run 1");
        // With the stick back at 0 the heading holds.
        Assert.Equal(-1, duck.transform.forward.x, 3);
        Play("axis Vertical1 -1", "run 3");
        Assert.Equal(-1, duck.transform.forward.z, 3);
        // Vertical -1 turns it south, and the speed it reaches is half the one the Horizontal push
        // gave.
        Assert.Equal(0.5, duck.GetComponent<Rigidbody>().velocity.magnitude / forward, 3);
        // Duck 2 had no input and is still on its spawn.
        Assert.Equal(app.duckSpawns[1].position, app.playerList[1].instance.transform.position);
    }

    [Fact]
    public void ADashPushesAndAttacksForDashAttackThenCoolsDown(){
        App app = Start("press Joystick1Button0", "run 1.2");
        GameObject duck = app.playerList[0].instance, zone = duck.GetComponent<PlayerController>().attackZone;
        // After 1.2 seconds of holding the button duck 1 hasn't moved, so no dash has fired yet.
        Assert.Equal(app.duckSpawns[0].position, duck.transform.position);
        Play("run 0.4");
        // By 1.6 seconds the dash is on: the attack zone is active and the speed is above 4.
        Assert.True(zone.activeSelf);
        Assert.True(duck.GetComponent<Rigidbody>().velocity.magnitude > 4);
        Play("run 0.4");
        // By 2.0 seconds the attack window is over.
        Assert.False(zone.activeSelf);
        Play("run 0.5");
        // 25 more frames at drag 4 scale the speed by 0.92^25, about 0.12.
        Assert.True(duck.GetComponent<Rigidbody>().velocity.magnitude < 0.5f);
    }

    [Fact]
    public void ADashingDuckKillsTheDuckItTouches(){
        App app = Start(Duck2ToMiddle);
        Player p1 = app.playerList[0], p2 = app.playerList[1];
        // Vertical1 1 turns duck 1 north, toward duck 2 waiting in its path.
        Play("axis Vertical1 1", "run 0.8", "axis Vertical1 0");
        Assert.Equal(0, p2.stats.deads);
        Play(Duck1Dashes);
        // One kill counts in the total, this life, this combo and the App's match total, and duck
        // 1 hasn't died.
        Assert.Equal(new[] { 1, 1, 1, 1, 0 }, new[] { p1.stats.kills, p1.stats.killsOneLive, p1.stats.killsCombo, app.kills, p1.stats.deads });
        Assert.Same(p1, app.bestKills);
        Assert.Equal(1, p2.stats.deads);
        // Duck 2 is already back on its own spawn.
        Assert.Equal(app.duckSpawns[1].position, p2.instance.transform.position);
        // With one line per panel, every third line of four is the top and the bottom: the killer
        // first, the victim last.
        Assert.Equal(new[] { "panel Player1  Kills: 1  Deads: 0  Ratio: 1.00", "panel Player2  Kills: 0  Deads: 1  Ratio: 0.00" }, Panels().Where((l, i) => i % 3 == 0));
        // Exactly one death effect is live, and ten seconds later it is gone.
        Assert.Single(Engine.objects, o => o.name == "fxDead");
        Play("run 10");
        Assert.DoesNotContain(Engine.objects, o => o.name == "fxDead");
    }

    [Fact]
    public void ADiveShieldsFor1_2SecondsAndDoesNotRestartBeforeItsCooldown(){
        Player p2 = Start(Duck2ToMiddle).playerList[1];
        // Duck 2 dives on the same frames duck 1 dashes, and survives.
        Play("press Joystick2Button1", "press Joystick1Button0", "run 0.1", "release Joystick2Button1", "release Joystick1Button0");
        Assert.Equal(0, p2.stats.deads);
        // 1.6 seconds after the first, the dive is still cooling down, gives no shield, and the
        // dash kills duck 2.
        Play("run 1.5", "press Joystick2Button1", "press Joystick1Button0", "run 0.1");
        Assert.Equal(1, p2.stats.deads);
    }

    [Fact]
    public void RecordsKeepTheLongestLifeAndTheMostDeaths(){
        // Duck 2's first life lasts over 5 seconds, the second only the 2.5-second walk and the
        // dash, so the second can't beat the first.
        App app = Start("run 5");
        Player p2 = app.playerList[1];
        Play(Duck2ToMiddle.Concat(Duck1Dashes).ToArray());
        float longLife = p2.stats.bestLiveTime;
        Play(Duck2ToMiddle.Concat(Duck1Dashes).ToArray());
        Assert.Equal(2, p2.stats.deads);
        Assert.Equal(longLife, p2.stats.bestLiveTime);
        Assert.Same(p2, app.bestLiveTime);
        Assert.Same(p2, app.bestDeads);
    }

    [Fact]
    public void APickupAppearsAtTheFirstSpawnEveryPeriod(){
        // At 4.8 seconds no pickup yet; by 5.2 one lies on duck 1's spawn, and five seconds later
        // there are two.
        App app = Start("run 4.8");
        Assert.Empty(All<PU_Collector>());
        Play("run 0.4");
        Assert.Equal(app.duckSpawns[0].position, Assert.Single(All<PU_Collector>()).transform.position);
        Play("run 5");
        Assert.Equal(2, All<PU_Collector>().Length);
    }

    [Fact]
    public void OnlyADashPicksUpAPowerUp(){
        App app = Start("run 5.2");
        PlayerController ctrl = app.playerList[0].controller;
        PU_Collector pickup = Assert.Single(All<PU_Collector>());
        // The pickup lies right on duck 1, yet the inventory stays empty until the dash.
        Assert.False(ctrl.inventory);
        Play(Duck1Dashes);
        Assert.Equal(pickup.power, ctrl.inventory.power);
        Assert.Empty(All<PU_Collector>());
    }

    [Fact]
    public void FoamGrowsAtTheDuckAndGoesAfterItsTimes(){
        PlayerController ctrl = PickUp(0).playerList[0].controller;
        PU_Foam power = (PU_Foam)ctrl.inventory;
        // Button 3 uses the held power; 13 frames later the foam sits at the duck, part way to
        // growSize 3.
        Play("press Joystick1Button3", "run 0.26");
        GameObject foam = power.pf;
        Assert.True((foam.transform.position - ctrl.transform.position).magnitude < 0.01f);
        Assert.InRange(foam.transform.localScale.x, 1.5f, 2.5f);
        Play("run 1");
        // A second later the growth is done, and power.pf still refers to the same foam.
        Assert.Equal(3, foam.transform.localScale.x, 3);
        Assert.Same(foam, power.pf);
        Play("run 2");
        // Both the foam and the used power are destroyed by then.
        Assert.False(foam || power);
    }

    [Fact]
    public void ASoapBubbleTakesOneHit(){
        App app = PickUp(1);
        Player p1 = app.playerList[0];
        // Duck 1 puts its bubble on and walks east; duck 2 turns west at its spawn without moving.
        Play("press Joystick1Button2", "run 0.1", "release Joystick1Button2", "axis Horizontal1 -1", "run 1", "axis Horizontal1 0", "axis Horizontal2 0.01", "run 1");
        // While the bubble is on, the duck has one active power and a third transform besides
        // itself and its attack zone.
        Assert.Single(p1.controller.activePowers);
        Assert.Equal(3, p1.instance.GetComponentsInChildren<Transform>().Length);
        // Duck 2 dashes into duck 1: the bubble takes the hit, duck 1 lives, and duck 2's attack
        // is cut off.
        Play("press Joystick2Button0", "run 0.1", "release Joystick2Button0");
        Assert.Equal(0, p1.stats.deads);
        Assert.False(app.playerList[1].controller.attackZone.activeSelf);
        Assert.Empty(p1.controller.activePowers);
        Assert.Equal(2, p1.instance.GetComponentsInChildren<Transform>().Length);
        // Without the bubble, duck 2's next dash kills duck 1.
        Play("run 1.5", "press Joystick2Button0", "run 0.1");
        Assert.Equal(1, p1.stats.deads);
    }

    [Fact]
    public void TheLeaderboardShowsTheFiguresWithTheMostKillsOnTop(){
        App app = Start();
        // Figures set by hand; UpdateStats alone rewrites and reorders the panels.
        app.playerList[0].stats.kills = 3;
        app.playerList[0].stats.deads = 2;
        app.playerList[2].stats.kills = 5;
        Object.FindObjectOfType<UILeaderboard>().UpdateStats();
        // Ratio is kills per death and equals the kills when there is no death: 3 / 2 shows 1.50,
        // and 5 kills with 0 deaths show 5.00.
        Assert.Equal(new[] { "panel Player3  Kills: 5  Deads: 0  Ratio: 5.00", "panel Player1  Kills: 3  Deads: 2  Ratio: 1.50" }, Panels().Take(2));
    }

    [Fact]
    public void TheWaterTurnsRedWithTheKills(){
        App app = Start();
        Assert.EndsWith("water (1.00, 1.00, 1.00, 1.00)\n", Scenes.Do("show"));
        app.kills = 10;
        // One frame lets the water pick up the new kill count.
        Play("run 0.02");
        // Ten kills sit halfway from white to red, so green and blue are 0.5; 25 kills stay at
        // full red.
        Assert.EndsWith("water (1.00, 0.50, 0.50, 1.00)\n", Scenes.Do("show"));
        app.kills = 25;
        Play("run 0.02");
        Assert.EndsWith("water (1.00, 0.00, 0.00, 1.00)\n", Scenes.Do("show"));
    }

    [Fact]
    public void TheTimerCountsDownThenEndsTheMatchAndReloadsTheArena(){
        App app = Start("run 60.5");
        TimerCanvas timer = Object.FindObjectOfType<TimerCanvas>();
        // About a minute into the 3:00 countdown, the clock shows 1:59.
        Assert.Equal("1:59", timer.instruction.text);
        Play("run 118.8");
        // Just before the end GameEnd is still hidden; 0.3 seconds later the clock reads 0:00 and
        // GameEnd shows.
        Assert.False(timer.GameEnd.activeSelf);
        Play("run 0.3");
        Assert.Equal("0:00", timer.instruction.text);
        Assert.True(timer.GameEnd.activeSelf);
        Play("run 2.6");
        // 2.6 seconds after the end the same App still runs; 0.4 seconds later the arena has
        // reloaded with four fresh players and a full clock.
        Assert.Same(app, App.Get);
        Play("run 0.4");
        Assert.Equal(4, App.Get.playerList.Count(p => p.stats.kills + p.stats.deads == 0));
        Assert.Equal("3:00", Object.FindObjectOfType<TimerCanvas>().instruction.text);
    }
}
