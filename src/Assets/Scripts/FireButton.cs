using UnityEngine;
using UnityEngine.UI;

public class FireButton : Button
{
    public bool isFiring = false;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Fires on every frame the button is held, but never while the inventory is open.
        if (IsPressed() && !Player.inventoryOpen)
        {
            onClick.Invoke();
            isFiring = true;
        }
        else
        {
            isFiring = false;
        }
    }
}
