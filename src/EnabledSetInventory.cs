/*
 * Each time this object is enabled, finds the object tagged Inventory once and rebuilds its tabbed
 * view; if there is none, nothing happens.
 */
using UnityEngine;

public class EnabledSetInventory : MonoBehaviour
{
    private GameObject inventory;

    private void OnEnable()
    {
        if (inventory == null)
            inventory = GameObject.FindGameObjectWithTag("Inventory");

        if (inventory != null)
        {
            var inv = inventory.GetComponent<Inventory>();
            inv.PopulateTabbedInventory();
        }
    }
}
