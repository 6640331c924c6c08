/*
 * Reacts to the purchase manager's non-consumable purchase event and, for the "AllSkins" product,
 * stores the unlock in PlayerPrefs and updates the menu. It subscribes in Start, so it handles
 * only purchases reported after that.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class GamePurchase : MonoBehaviour
{
    public Menu _Menu;

    void Start()
    {
        PurchaseManager.OnPurchaseNonConsumable += PurchaseManager_OnPurchaseNonConsumable;
    }

    private void PurchaseManager_OnPurchaseNonConsumable(PurchaseEventArgs args)
    {
        if (args.purchasedProduct.definition.id == "AllSkins")
        {
            PlayerPrefs.SetInt("AllSkins", 1);
            // The key was just set to 1, so each comparison is false and these three buttons are
            // hidden.
            _Menu.ObjectBut1.SetActive(PlayerPrefs.GetInt("AllSkins") == 0);
            _Menu.ObjectBut2.SetActive(PlayerPrefs.GetInt("AllSkins") == 0);
            _Menu.ObjectBut3.SetActive(PlayerPrefs.GetInt("AllSkins") == 0);

            // Turns on the Button component of every skin entry so each skin becomes selectable.
            for (int s = 0; s < _Menu.ObjectsButSkin.Length; s++)
            {
                _Menu.ObjectsButSkin[s].GetComponent<UnityEngine.UI.Button>().enabled = true;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
