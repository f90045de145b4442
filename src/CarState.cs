/*
 * Declares a serializable car state: locked, early access, unlocked or bought.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public enum CarState
{
    locked,
    earlyAccess,
    unlocked,
    bought
}
