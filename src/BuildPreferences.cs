/*
 * Build-wide on/off switches, kept as inspector-set booleans on a singleton, each with its default
 * value.
 */
using UnityEngine;

public class BuildPreferences : Singleton<BuildPreferences>
{
    public bool fps60 = true;
    public bool gamePad = false;
    public bool showInterstitial = true;
    public bool showSharePhoto = true;
    public bool graphicRaycaster = true;
    public bool overScan = false;
    public bool everyplay = true;
    public bool showOptionMail = true;
}
