/*
 * Shield power. The first Use attaches a bubble to the player's object and registers in the
 * controller's activePowers, where PlayerAttackZone finds it to absorb one hit. EndUse removes the
 * bubble, unregisters it and destroys this object.
 */
using UnityEngine;

public class PU_SoapBubble : PU_Core {

    public GameObject bubblePF;
    private GameObject bubble;
    private bool isUsed;

    public override void Use(Player _player){
        base.Use(_player);

        if (isUsed) {
            return;
        } 

        isUsed = true;
        bubble = Instantiate(bubblePF, _player.instance.transform) as GameObject;
        bubble.transform.localPosition = Vector3.zero;
        player.controller.activePowers.Add(this);
    }

    public override void EndUse(){
        base.EndUse();

        Destroy(bubble);
        player.controller.activePowers.Remove(this);
        player.controller.activePowers.Sort();
        Destroy(gameObject);
    }
}
