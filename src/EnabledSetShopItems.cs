/*
 * On every enable, caches the StoreController, asks it to create new store items if it needs to,
 * and refreshes the gold counter.
 */
using UnityEngine;

public class EnabledSetShopItems : MonoBehaviour {
    private StoreController store;

    private void OnEnable()
    {
        if (store == null)
            store = GameObject.FindGameObjectWithTag("OverworldController").GetComponent<StoreController>();

        store.TryCreateNewStoreItems();
        store.UpdateGoldCounter();
    }
}
