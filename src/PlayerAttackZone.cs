/*
 * Resolves a dash hit when this player's attack zone collides with another player who is not
 * diving. A soap bubble on the victim absorbs the hit and switches off the attacker's zone.
 * Otherwise the attacker's kill counters, App's total and the best-player records are updated, a
 * death effect spawns, and the victim's Dead is called.
 */
using UnityEngine;

public class PlayerAttackZone : MonoBehaviour {

    private PlayerController ctrl;
    public AudioClip clip;

	// Use this for initialization
	void Start () {
        // ctrl is the PlayerController on this zone's root object; it is used to skip self-hits
        // and to credit kills.
        ctrl = transform.root.GetComponent<PlayerController>();
	}

    public void OnCollisionEnter(Collision col){

        PlayerController colCtrl = col.gameObject.GetComponent<PlayerController>();
        if (colCtrl && !colCtrl.inmortal && colCtrl != ctrl) {

            // Only the first soap bubble found is consumed, and the return skips the whole kill.
            if (App.CheckPowerIsActive(POWER_UP.SOAPBUBBLE, colCtrl.activePowers)) {
                foreach (PU_Core pc in colCtrl.activePowers) {
                    if (pc.power == POWER_UP.SOAPBUBBLE) {
                        pc.EndUse();
                        ctrl.attackZone.SetActive(false);
                        return;
                    }
                }
            }

            ctrl.player.stats.kills++;
            App.Get.kills += 1;
            AudioSource.PlayClipAtPoint(clip, this.transform.position);
            ctrl.player.stats.killsOneLive += 1;
            ctrl.player.stats.killsCombo += 1;

            App.Get.leaderboard.UpdateStats();

            // A strict > keeps the earlier leader on ties; null means no record exists yet.
            if (App.Get.bestKills == null || ctrl.player.stats.kills > App.Get.bestKills.stats.kills) {
                App.Get.bestKills = ctrl.player;
            }
            if (App.Get.bestKillsOneLive == null || ctrl.player.stats.killsOneLive > App.Get.bestKillsOneLive.stats.killsOneLive) {
                App.Get.bestKillsOneLive = ctrl.player;
            }
            if (App.Get.bestKillCombo == null || ctrl.player.stats.killsCombo > App.Get.bestKillCombo.stats.killsCombo) {
                App.Get.bestKillCombo = ctrl.player;
            }

            GameObject fx = Instantiate(App.Get.fxDead, col.collider.transform.position, Quaternion.identity) as GameObject;
            Destroy(fx, 10);

            colCtrl.player.Dead();
        }

    }
}
