using UnityEngine;
using TMPro;

public class RupeeDisplayer : MonoBehaviour
{
    public Inventory inventory;
    private TextMeshProUGUI textComponent;
    // Start is called before the first frame update
    void Start()
    {
        textComponent = GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        // Rewrites the text every frame. Nothing shows until inventory is assigned.
        if (inventory != null && textComponent != null)
        {
            textComponent.text = "Rupees: " + inventory.GetRupees();
        }
    }
}
