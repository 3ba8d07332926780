/*
 * Counts down a timer whose length depends on how many levels are solved and shows the remaining
 * time as text. The text turns yellow and then red near the end, and the "Menu" scene loads when
 * time runs out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TimeScript : MonoBehaviour
{
    float time;
    float startTime;

    public Text timeText;
    public GameObject clock;

    int s;
    int m;
    int h;
    string timeString;

    public float t1 = 90;
    public float t2 = 120;
    public float t3 = 150;

    private void restartClock() {
        int timeIndex;
        // Same thresholds as the quiz tiers: 0–2 solved gives t1, 3–5 t2, 6–8 t3; beyond that the
        // clock is hidden and this component is disabled.
        if (NewBehaviourScript1.level.Count <= 2)
        {
            timeIndex = 1;
        }
        else if (NewBehaviourScript1.level.Count <= 5)
        {
            timeIndex = 2;
        }
        else if (NewBehaviourScript1.level.Count <= 8)
        {
            timeIndex = 3;
        }
        else
        {
            clock.SetActive(false);
            timeIndex = 4;
            enabled = false;
        }
        switch (timeIndex)
        {
            case 1:
                time = t1;
                break;
            case 2:
                time = t2;
                break;
            case 3:
                time = t3;
                break;
            default:
                time = 1000000000000f;
                break;
        }
        startTime = Time.time;
    }
    // Start is called before the first frame update
    void Start()
    {
        restartClock();
    }
    // Update is called once per frame
    void Update()
    {
        // Leading zero units are dropped: 75.4 seconds left gives s 15, m 1, h 0 and shows "1:15";
        // 9 seconds shows "9"; 3725 seconds shows "01:02:05".
        float t = time - Time.time + startTime;
        timeString = string.Empty;
        s = (int)t % 60;
        m = ((int)t / 60) % 60;
        h = (((int)t / 60) / 60) % 60;
        if (h > 0)
        {
            if (h <= 9)
            {
                timeString += "0";
            }
            timeString += h.ToString() + ":";
        }
        if (m > 0 || h > 0)
        {
            if (m <= 9)
            {
                timeString += "0";
            }
            timeString += m.ToString() + ":";
        }
        if (s <= 9 && m + h > 0)
        {
            timeString += "0";
        }
        timeString += s.ToString();
        timeText.text = timeString;
        if (t <= 30)
        {
            timeText.color = Color.yellow;
        }
        if (t <= 10)
        {
            timeText.color = Color.red;
        }
        // Below 1 second the display already reads "0", so the scene changes as soon as zero
        // shows.
        if (t < 1)
        {
            SceneManager.LoadScene("Menu");
        }
    }
}
