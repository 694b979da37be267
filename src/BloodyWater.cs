/*
 * Tints the renderer from white toward red as App kills rise, reaching full red at two thirds of
 * maxKills.
 */
using UnityEngine;

public class BloodyWater : MonoBehaviour {
    public string _value;
    private Renderer rend;
    public Color white, red;

    private void Update() {
        if (rend) {
            // For example, with maxKills 30 and kills 10: 10/30*1.5 = 0.5, the halfway colour.
            float killsPercent = Mathf.Clamp01((float)App.Get.kills / App.Get.maxKills * 1.5f);
            rend.material.SetColor(_value, Color.Lerp(white, red, killsPercent));
        } else {
            rend = GetComponent<Renderer>();
        }
    }
}
