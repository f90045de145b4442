/*
 * Declares a confirmation popup that keeps PopupTemplate's behavior unchanged.
 */
using UnityEngine;

public class InAppConfirmPopup : PopupTemplate
{
    public InAppConfirmPopup()
    {
    }
}
