/*
 * Types out text one character per charInterval seconds into textObj while holding the player
 * still. Begin sets the player's ArrowKeyMovement to forced zero input, empties the text and
 * records the start time. Update then adds characters, playing a sound each time. In the frame the
 * end time passes, it shows the full text, plays the sound once more and releases movement. Clear
 * empties the display.
 */
using UnityEngine;
using TMPro;

public class TextSlowlyEnter : MonoBehaviour
{
    public TMP_Text textObj;


    public string text = "Message";
    public float charInterval = 0.2f;//Time For Each Character.
    public AudioClip charAddAudio;

    /// <summary>
    /// Starting far in the past puts the end time behind every frame, so Update does nothing before
    /// Begin.
    /// </summary>
    private float enterStartTime = float.MinValue; // Default
    private ArrowKeyMovement movement;

    public void Begin()
    {
        GameObject player = GameObject.Find("Player");
        movement = player.GetComponent<ArrowKeyMovement>();
        movement.forceInput = true;
        movement.forcedInput = Vector2.zero;

        textObj.text = "";
        enterStartTime = Time.time;
    }

    public void Update()
    {
        // E.g. a 7-character text at 0.2 per character ends 1.4 seconds after Begin.
        float endTime = enterStartTime + charInterval * text.Length; // Note charInterval is per character

        if (movement != null && Time.time < endTime)
        {
            movement.forceInput = true;
            movement.forcedInput = Vector2.zero;

            // Update Letters
            float curEndTime = textObj.text.Length * charInterval + enterStartTime;
            // Waits until the next character is due, then sets the length to the whole intervals
            // elapsed, so a slow frame can add several at once; e.g. 0.2 intervals, 3 shown, 0.85
            // s elapsed: due at 0.8, new length 4.
            if (Time.time >= curEndTime + charInterval)
            {
                textObj.text = text.Substring(0, Mathf.FloorToInt((Time.time - enterStartTime) / charInterval));
                AudioSource.PlayClipAtPoint(charAddAudio, Camera.main.transform.position);
            }
        }
        else if (Time.time - Time.deltaTime <= endTime && endTime < Time.time)
        {
            // This branch runs only in the one frame whose time span contains the end time, so the
            // full text and the release happen once.
            movement.forceInput = false;
            // Set text to is text property/field
            textObj.text = text;
            AudioSource.PlayClipAtPoint(charAddAudio, Camera.main.transform.position);
        }
    }

    public void Clear()
    {
        textObj.text = "";
    }
}
