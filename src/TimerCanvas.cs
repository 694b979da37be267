using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TimerCanvas : MonoBehaviour {

    public Text instruction;
    public GameObject GameEnd;

    float minutes, seconds;
    public float targetTime = 60.0f * 3.0f;   // three minutes

    void Update() {
        // Counting stops near 0.4 so the displayed time never goes negative.
        if (this.targetTime > 0.4f) {
            this.targetTime -= Time.deltaTime;
        }
        minutes = Mathf.Floor(targetTime / 60);
        seconds = targetTime % 60;
        // Where the remainder would round up to 60 under the "00" format, the next minute shows.
        if (seconds >= 59.5f) { seconds = 0; minutes++; }
        //format Time string to Minutes:Seconds
        instruction.GetComponent<Text>().text = string.Format("{0:0}:{1:00}", minutes, seconds);

        // This check stays true every frame once time runs out, so the coroutine is started again
        // on each frame until the reload.
        if (targetTime <= 0.5f) {          // when the time runs out, show the game end and reload the level
            StartCoroutine("timerEnded", 3f);
        }
    }
    IEnumerator timerEnded(float wait) {
        GameEnd.SetActive(true);
        yield return new WaitForSeconds(wait);
        // Reloading the current scene resets the match, including the timer and all kill counts.
        Application.LoadLevel(Application.loadedLevel);
    }
}
