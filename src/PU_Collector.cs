/*
 * A pickup that hands its power prefab to a player who touches it while dashing, then removes
 * itself.
 */
using UnityEngine;

public class PU_Collector : MonoBehaviour {

    public POWER_UP power;
    public GameObject pf;

    void OnCollisionEnter(Collision col){
        PlayerController ctrl = col.gameObject.GetComponent<PlayerController>();

        if(ctrl && ctrl.attackZone.activeSelf){
            ctrl.AddPower(power, pf);
            Destroy(gameObject);
        }
    }
}
