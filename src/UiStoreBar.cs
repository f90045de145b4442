using UnityEngine;

/// <summary>
/// The car store's bar: the sale panel while a car sale runs, the default panel otherwise.
/// </summary>
public class UiStoreBar : MonoBehaviour
{
    public GameObject defaultPanel;
    public GameObject carSalePanel;

    public void SetVisualForCarSale()
    {
        bool isCarSale = Singleton<GameSettings>.Instance.CarPreferences.carSaleManager.IsActive;
        carSalePanel.SetActive(isCarSale);
        defaultPanel.SetActive(!isCarSale);
    }
}
