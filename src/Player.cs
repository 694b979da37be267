/*
 * Keeps one live duck per player: Start spawns a copy of myDuck at mySpawn, links its controller
 * back and adds a leaderboard panel. Dead records the death and the App's records, then swaps in a
 * fresh duck and refreshes the leaderboard.
 */
using UnityEngine;

public class Player : MonoBehaviour {

    public int index;
    public GameObject myDuck;
    public Transform mySpawn;
    public GameObject myUIPF;

    public Stats stats = new Stats();
    public GameObject instance;
    public PlayerController controller;

    void Start(){
        Spawn();
        App.Get.leaderboard.AddPanel(myUIPF, this);
    }

    private void Spawn(){
        instance = Instantiate(myDuck, mySpawn.position, mySpawn.rotation) as GameObject;
        controller = instance.GetComponent<PlayerController>();
        controller.player = this;
        controller.Initialize();
    }

    public void Dead(){
        stats.deads++;
        // The figures of one life start again with the next duck.
        stats.lifeTime = 0;
        stats.killsOneLive = 0;
        stats.killsCombo = 0;

        // Strict comparisons leave a record with whoever set it first on a tie.
        if (App.Get.bestDeads == null || stats.deads > App.Get.bestDeads.stats.deads) {
            App.Get.bestDeads = this;
        }
        if (App.Get.bestLiveTime == null || stats.bestLiveTime > App.Get.bestLiveTime.stats.bestLiveTime) {
            App.Get.bestLiveTime = this;
        }

        Destroy(instance);
        Spawn();
        App.Get.leaderboard.UpdateStats();
    }
}
