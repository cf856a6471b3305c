/*
 * Shows the linked HasHealth's current value as "Health: N" in TextMeshPro UI text every frame,
 * doing nothing while either is missing.
 */
using UnityEngine;
using TMPro;

public class HealthDisplayer : MonoBehaviour
{
    public HasHealth health;

    private TextMeshProUGUI textComponent;

    void Start()
    {
        
        textComponent = GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        if (health != null && textComponent != null) {
            textComponent.text = "Health: " + health.GetHealth().ToString();
        }
    }
}
