/*
 * Writes a player's kills, deaths and kill/death ratio into its text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerPanel : MonoBehaviour {

    public Text text;
    public Player player;

    public void UpdateStats(){
        int kills = player.stats.kills;
        int deads = player.stats.deads;
        float ratio = 0;

        // With no deaths the ratio is the kill count itself, which avoids dividing by zero; e.g. 5
        // kills and 2 deaths show 2.50.
        if (deads > 0) {
            ratio = (float)kills / deads;
        }else{
            ratio = kills;
        }

        text.text = "Player" + player.index + System.Environment.NewLine + "Kills: " + kills + "  Deads: " + deads + "  Ratio: " + ratio.ToString("0.00");
    }
}
