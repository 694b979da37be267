/*
 * Central game state reached through App.Get. Start creates four players, each taking the duck,
 * spawn point and UI panel at its own array slot, and then finds the leaderboard. Update drops a
 * random power-up at the first spawn point on a fixed interval. Other scripts read the shared
 * rules and kill totals here and write the best-player records.
 */
using UnityEngine;
using System.Collections.Generic;

public class App : MonoBehaviour {

    public List<Player> playerList;
    public GameObject[] uiPanels;
    public GameObject[] duckList;
    public Transform[] duckSpawns;
    public GameObject fxDead;
    public ButtonsLinks buttons;
    public Rules gameRules;
    public int maxKills, kills;
    public GameObject[] powers;
    public float timeSpawnPower;
    private float _timeSpawn;

    internal UILeaderboard leaderboard;
    public Player bestKills, bestKillsOneLive, bestKillCombo, bestDeads, bestLiveTime;

    private static App _app;

    public void Start(){
        SpawnPlayers(4);
        leaderboard = FindObjectOfType<UILeaderboard>();
    }

    /// <summary>
    /// Array slot i goes to the player with index i+1, so duckList, duckSpawns and uiPanels each
    /// need at least _players entries.
    /// </summary>
    public void SpawnPlayers(int _players = 1){
        for(int i = 0; i < _players; i++){
            Player p = (new GameObject()).AddComponent<Player>();
            p.index = (i + 1);
            p.name = "Player" + p.index;
            p.myDuck = duckList[i];
            p.mySpawn = duckSpawns[i];
            p.myUIPF = uiPanels[i];

            playerList.Add(p);
        }
    }

    private void Update(){
        // For example, with timeSpawnPower at 10, a power spawns after about 10 s and the timer
        // restarts from 0, dropping any overshoot.
        _timeSpawn += 1 * Time.deltaTime;

        if(_timeSpawn >= timeSpawnPower){
            _timeSpawn = 0;
            Instantiate(powers[Random.Range(0, powers.Length)], duckSpawns[0].position, Quaternion.identity);
        }
    }

    public static bool CheckPowerIsActive(POWER_UP power, List<PU_Core> list){
        foreach(PU_Core p in list){
            if(power == p.power) return true;
        }
        return false;
    }

    public static App Get{
        get {
            // Keeps what the scene search finds; a destroyed App is searched for again.
            return _app ? _app : (_app = FindObjectOfType<App>());
        }
    }
}
