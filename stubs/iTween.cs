// Replacement of iTween, the outside tweening library: only ScaleTo, which scales the target's
// localScale to the given scale over the given time, frame by frame.
using UnityEngine;

public class iTween : MonoBehaviour {
    private Vector3 from, to;
    private float time, elapsed;

    public static void ScaleTo(GameObject target, Vector3 scale, float time) {
        iTween tween = target.AddComponent<iTween>();
        tween.from = target.transform.localScale;
        tween.to = scale;
        tween.time = time;
    }

    private void Update() {
        elapsed += Time.deltaTime;
        transform.localScale = from + (to - from) * Mathf.Clamp01(elapsed / time);
        if (elapsed >= time) Destroy(this);
    }
}
