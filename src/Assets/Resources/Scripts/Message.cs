/*
 * Fades one on-screen text label in, holds it, then fades it out, using a state machine in the
 * static step. The static showMessage can therefore be called from anywhere. Steps 0 to 2 are fade
 * in, hold and fade out; step 3 is idle and is the starting state.
 */
using UnityEngine;
using UnityEngine.UI;

public class Message : MonoBehaviour {

    private Text label;
    static int step = 3;
    static string message = string.Empty;
    private float cooldown;
    float duration = 3f;

    // Use this for initialization
    void Start()
    {

        label = GameObject.Find("Message").GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        // Alpha rises by 1 per second until it reaches 1.3, which takes about 1.3 seconds from
        // zero.
        if (step == 0)
        {

            label.text = message;
            if (label.color.a < 1.3f)
            {
                label.color = new Color(label.color.r, label.color.g, label.color.b, label.color.a + 1f * Time.deltaTime);
            }
            else
            {
                step = 1;
                cooldown = duration;
            }
        }

        if (step == 1)
        {
            // cooldown starts at 3 and the hold ends below 1, so the text holds for about 2
            // seconds.
            if (cooldown < 1)
            {
                step = 2;
            }
            else
            {
                cooldown -= Time.deltaTime;
            }
        }

        if (step == 2)
        {
            if (label.color.a > 0)
            {
                label.color = new Color(label.color.r, label.color.g, label.color.b, label.color.a - 1f * Time.deltaTime);
            }
            else
            {
                step = 3;
            }
        }
    }
    /// <summary>
    /// Restarts the fade in from whatever alpha the label currently has.
    /// </summary>
    public static void showMessage(string text)
    {
        message = text;
        step = 0;
    }
}
