using System;

/// <summary>
/// The timed sale of the first coin pack. It starts once, with the first ActivateInApp1Sale, and
/// ends when bought or after saleLengthHours.
/// </summary>
public class InAppSales : Singleton<InAppSales>
{
    public float saleLengthHours = 24f;

    SaveData Data
    {
        get { return Singleton<GameSettings>.Instance.data; }
    }

    DateTime SaleEnd
    {
        get { return Data.inApp1SaleTime.AddHours(saleLengthHours); }
    }

    public bool IsInApp1Available
    {
        get { return Data.inApp1SaleActivated && !Data.inApp1SaleBought && DateTime.UtcNow < SaleEnd; }
    }

    public bool IsInApp1SaleFinished
    {
        get { return Data.inApp1SaleActivated && !IsInApp1Available; }
    }

    public TimeSpan InApp1RemainingTime
    {
        get { return IsInApp1Available ? SaleEnd - DateTime.UtcNow : TimeSpan.Zero; }
    }

    public void ActivateInApp1Sale()
    {
        if (!Data.inApp1SaleActivated)
        {
            Data.inApp1SaleActivated = true;
            Data.inApp1SaleTime = DateTime.UtcNow;
        }
    }

    /// <summary>
    /// Shows the sale popup once per sale, if the popup manager holds one.
    /// </summary>
    public void Check()
    {
        if (IsInApp1Available && !Data.wasShowedInApp1SalePopUp && !Singleton<PopupManager>.IsNull)
        {
            InApp1SalePopUp popup = Singleton<PopupManager>.Instance.GetComponentInChildren<InApp1SalePopUp>(true);
            if (popup != null)
            {
                Data.wasShowedInApp1SalePopUp = true;
                popup.Show();
            }
        }
    }
}
