/*
 * Foam power. The first Use spawns the foam prefab at the player's position and grows it. After
 * delTime it shrinks the foam back, then destroys both the foam and this object.
 */
using UnityEngine;
using System.Collections;

public class PU_Foam : PU_Core {

    public GameObject pf;
    public float growTime, growSize, delTime;
    private bool isUsed;

    public override void Use(Player _player){
        base.Use(_player);

        if(isUsed) return;
        isUsed = true;

        // pf is overwritten with the spawned copy, so later Destroy calls hit the copy, not the
        // prefab.
        pf = Instantiate(pf, player.instance.transform.position, Quaternion.identity) as GameObject;
        StartCoroutine(Foam());
    }

    public override void EndUse(){
        base.EndUse();

        Destroy(pf, delTime);
        Destroy(gameObject, delTime);
    }

    private IEnumerator Foam(){
        iTween.ScaleTo(pf, Vector3.one * growSize, growTime);
        yield return new WaitForSeconds(delTime + 0.2f);

        iTween.ScaleTo(pf, Vector3.one, delTime * 2);
        yield return new WaitForSeconds(delTime / 4);

        Destroy(pf);
        Destroy(gameObject);
    }
}
