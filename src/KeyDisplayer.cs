using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class KeyDisplayer : MonoBehaviour
{
    public Inventory inventory;
    TextMeshProUGUI textComponent;

    // Start is called before the first frame update
    void Start()
    {
        textComponent = GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        // Refreshed from the inventory every frame. With no inventory or text component, the text
        // is left as it is.
        if (inventory != null && textComponent != null)
            textComponent.text = "Keys: " + inventory.GetKeys().ToString();
    }
}
