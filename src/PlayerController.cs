/*
 * Moves one player's rigidbody from its numbered input axes and joystick buttons. Dash turns on
 * the attack zone for rules.dashAttack seconds and adds an impulse. Dive sets mass to 3 and
 * inmortal for 1.2 s. The third button uses the held power. Initialize must run before Update,
 * because it fills rules and rig, and player must also be assigned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour {

    internal Player player;
    internal Rigidbody rig;
    public GameObject attackZone;
    private Collider[] colList;

    public PU_Core inventory;
    public List<PU_Core> activePowers;

    internal Rules rules;
    internal float dashTime, diveTime;
    internal bool inmortal;

    internal void AddPower(POWER_UP power, GameObject _pf){
        // The pickup's prefab is instantiated and its PU_Core is kept as the held power, replacing
        // any earlier one.
        _pf = Instantiate(_pf) as GameObject;
        inventory = _pf.GetComponent<PU_Core>();
    }

    internal void Initialize(){
        // rules refers to the shared gameRules, holding speeds and timings for every player.
        rules = App.Get.gameRules;
        // Starting dashTime at the full cooldown blocks dashing until rules.dashColdown seconds
        // have passed after Initialize.
        dashTime = rules.dashColdown;
        rig = GetComponent<Rigidbody>();
        colList = GetComponentsInChildren<Collider>();
    }

    private float Dash(float move){
        move = rules.speed * rules.dashPower;
        dashTime = rules.dashColdown;
        StartCoroutine(DashCols());
        return move;
    }

    private bool CheckButton(int button){
        // Each block pairs a joystick number with player.index, so player 2 reads only Joystick2
        // buttons; button 0 dashes, 1 dives and 2 uses the power.
        if(Input.GetKey(KeyCode.Joystick1Button0) && player.index == 1 || 
            Input.GetKey(KeyCode.Joystick2Button0) && player.index == 2 || 
            Input.GetKey(KeyCode.Joystick3Button0) && player.index == 3 || 
            Input.GetKey(KeyCode.Joystick4Button0) && player.index == 4){
            if(button == 0) return true;
      }

        if (Input.GetKey(KeyCode.Joystick1Button1) && player.index == 1 ||
            Input.GetKey(KeyCode.Joystick2Button1) && player.index == 2 ||
            Input.GetKey(KeyCode.Joystick3Button1) && player.index == 3 ||
            Input.GetKey(KeyCode.Joystick4Button1) && player.index == 4){
            if (button == 1) return true;
        }        
        
        
        if (Input.GetKey(KeyCode.Joystick1Button2) && player.index == 1 ||
            Input.GetKey(KeyCode.Joystick2Button2) && player.index == 2 ||
            Input.GetKey(KeyCode.Joystick3Button2) && player.index == 3 ||
            Input.GetKey(KeyCode.Joystick4Button2) && player.index == 4){
            if (button == 2) return true;
        }

        if (Input.GetKey(KeyCode.Joystick1Button3) && player.index == 1 ||
            Input.GetKey(KeyCode.Joystick2Button3) && player.index == 2 ||
            Input.GetKey(KeyCode.Joystick3Button3) && player.index == 3 ||
            Input.GetKey(KeyCode.Joystick4Button3) && player.index == 4){
            if (button == 2) return true;
        }
        
        return false;
    }

    private void Update(){
        Vector3 input = new Vector3(Input.GetAxis("Horizontal" + player.index), 0, Input.GetAxis("Vertical" + player.index));
        player.stats.lifeTime += 1 * Time.deltaTime;

        // Both timers are clamped to exactly 0, because the button checks below require == 0.
        if(dashTime > 0f) dashTime -= 1 * Time.deltaTime;
        if(dashTime < 0) dashTime = 0;
        if(diveTime > 0f) diveTime -= 1 * Time.deltaTime;
        if(diveTime < 0) diveTime = 0;

        // bestLiveTime keeps the longest life.
        if(player.stats.lifeTime > player.stats.bestLiveTime) player.stats.bestLiveTime = player.stats.lifeTime;

        // A dash resets the cooldown, arms the attack zone and pushes along the current facing,
        // not along the stick.
        if(CheckButton(0) && dashTime == 0){
            dashTime = rules.dashColdown;
            StartCoroutine(DashCols());
            rig.AddForce(transform.forward * rules.dashPower, ForceMode.Impulse);
        }

        if(CheckButton(1) && diveTime == 0){
             diveTime = rules.diveColdown;
             StartCoroutine(Dive());
        }

        // This runs every frame the button is held; PU_Foam and PU_SoapBubble ignore calls after
        // the first.
        if (CheckButton(2) && inventory) {
            inventory.Use(player);
        }

        // Backward stick input is halved, e.g. z = -1 becomes -0.5, so reversing is slower.
        if(input.z < 0) input.z /= 2;
        Vector3 realInput = input;
        // Facing uses negated x, so turning is mirrored relative to the raw horizontal axis.
        realInput.x = -realInput.x;

        // A released stick keeps the heading.
        if(realInput.magnitude > 0) rig.MoveRotation( Quaternion.Lerp(rig.rotation, Quaternion.LookRotation(realInput), Time.deltaTime * rules.rotateSpeed));
        // Thrust follows the facing, scaled by stick magnitude clamped to 1; a diagonal (1,1)
        // gives 1.41, which is clamped to full speed.
        rig.AddForce(transform.forward * rules.speed * Mathf.Clamp01(input.magnitude), ForceMode.Acceleration);
    }

    private IEnumerator Dive(){
        rig.mass = 3;
        // While inmortal, PlayerAttackZone ignores hits on this player, and the higher mass makes
        // it harder to push.
        inmortal = true;
        yield return new WaitForSeconds(1.2f);
        inmortal = false;
        rig.mass = 1;
    }

    private IEnumerator DashCols(){
        attackZone.SetActive(true);
        // An active attackZone is also what lets PU_Collector pickups be taken.
        yield return new WaitForSeconds(rules.dashAttack);
        attackZone.SetActive(false);
    }

    /// <summary>
    /// Sets enabled on every collider in the list.
    /// </summary>
    private static void Cols(bool _enable, Collider[] _list){
        foreach(Collider c in _list){
            c.enabled = _enable;
        }
    }
}
