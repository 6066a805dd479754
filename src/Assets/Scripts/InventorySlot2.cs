/*
 * A selectable inventory entry. While it is pressed, it becomes Player's selected slot, highlights
 * itself, resets the previous slot's colour, and fills the weight and description texts from the
 * item definition.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventorySlot2 : Button
{
    Text itemNameText;
    Text itemWeightText;
    Text currentWeightText;
    Text descText;

    // Use this for initialization
    void Start()
    {
        itemWeightText = GameObject.Find("itemWeight").GetComponent<Text>();
        currentWeightText = GameObject.Find("currentWeight").GetComponent<Text>();
        descText = GameObject.Find("Desc").GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        if (IsPressed())
        {
            if (Player.selectedSlot != null && Player.selectedSlot != transform)
            {
                Player.selectedSlot.GetComponent<Image>().color = Color.white;
            }
            Player.selectedSlot = transform;
            // The item name is the child text up to the first "(", trimmed, so "Bandage (3)"
            // selects "Bandage".
            Player.selectedItem = transform.FindChild("Text").GetComponent<Text>().text.Split("(".ToCharArray())[0].Trim();
            transform.GetComponent<Image>().color = new Color(255, 244, 0);
            ItemDef item = ItemDef.getDef(Player.selectedItem);
            itemWeightText.text = "Weight: " + item.weight;
            currentWeightText.text = "Current Weight: " + Player.currentWeight + "/" + Player.maxWeight;
            descText.text = item.description;
        }
    }
}
