using UnityEngine;

public class LerpToDesiredUIPosition : MonoBehaviour
{
    public float ease_factor = 0.1f;

    private RectTransform rt;
    private bool hidden;

    // Start is called before the first frame update
    void Start()
    {
        rt = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        ProcessControls();

        Vector2 desiredPosition = Vector2.zero;
        if (hidden)
        {
            desiredPosition = new Vector2(-272, 0.0f);
        }

        // Closes 10% of the gap each frame. Going from 0 toward -272 gives -27.2, then -51.7. The
        // speed depends on frame rate.
        rt.anchoredPosition += (desiredPosition - rt.anchoredPosition) * ease_factor;
    }

    void ProcessControls()
    {
        // Space also cycles weaponB in Inventory.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            hidden = !hidden;
        }
    }
}
