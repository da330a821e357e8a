using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The power-ups taken into the match: chosen from the owned ones before it starts, then one slot
/// each with what is left of it.
/// </summary>
public class PowerUpUIManager : MonoBehaviour
{
    // Item ids, in slot order. An item id is its PowerUpType value.
    [HideInInspector]
    public List<int> powerUPsIDs = new List<int>();

    public List<Button> slots;
    public List<Text> quantities;
    // Marks the slot whose power-up is on the ball until that shot is over.
    public List<GameObject> usedMarks;

    private List<int> counts = new List<int>();
    private bool usable;

    private static PowerUpUIManager instance;
    public static PowerUpUIManager Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    // Before the match: an owned power-up takes the next free slot, a chosen one leaves it.
    public void ChoosePowerUp(int itemID)
    {
        if (!powerUPsIDs.Remove(itemID) && powerUPsIDs.Count < slots.Count && OwnedQuantity(itemID) > 0)
        {
            powerUPsIDs.Add(itemID);
        }
        UpdateSlotsAfterBuy();
    }

    public void UseSlot(int slot)
    {
        bool free = GameManagerScript.Instance.CanUsePowerUps();

        // PowerUpManager lists the power-ups from BIGGER_RING, whose value is 1.
        PowerUpManager.Instance.UsePowerUp(powerUPsIDs[slot] - 1);

        if (!free)
        {
            return;
        }
        counts[slot]--;
        usedMarks[slot].SetActive(true);
        ShowSlots();
    }

    // Usable only while the ball is in hand.
    public void EnablePowerups()
    {
        usable = true;
        ShowSlots();
    }

    public void DisablePowerUps()
    {
        usable = false;
        ShowSlots();
    }

    // Leaves the mark while a power-up still waits for its shot.
    public void NormalizeSlots()
    {
        if (GameManagerScript.Instance.CanUsePowerUps())
        {
            ForceNormalize();
        }
    }

    public void ForceNormalize()
    {
        foreach (GameObject mark in usedMarks)
        {
            mark.SetActive(false);
        }
    }

    public void UpdateSlotsAfterBuy()
    {
        counts.Clear();
        foreach (int id in powerUPsIDs)
        {
            counts.Add(OwnedQuantity(id));
        }
        ShowSlots();
    }

    private int OwnedQuantity(int itemID)
    {
        foreach (Item item in PlayerManager.Instance.player.inventary.items)
        {
            if (item.id == itemID)
            {
                return item.quantity;
            }
        }
        return 0;
    }

    private void ShowSlots()
    {
        for (int i = 0; i < slots.Count; i++)
        {
            bool chosen = i < powerUPsIDs.Count;
            slots[i].gameObject.SetActive(chosen);
            if (chosen)
            {
                quantities[i].text = counts[i].ToString();
                slots[i].interactable = usable && counts[i] > 0;
            }
        }
    }
}
