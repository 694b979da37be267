/*
 * Base for power-ups: Use records the using player, and EndUse does nothing here.
 */
using UnityEngine;

public class PU_Core : MonoBehaviour {

    public POWER_UP power;
    protected Player player;

    public virtual void Use(Player _player){
        player = _player;
    }

    public virtual void EndUse(){
    }
}
