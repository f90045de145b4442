/*
 * Save record holding the tutorial's current GameSettings.TutorialState.
 */
using System;

[Serializable]
public struct SL_Tutorial
{
    public GameSettings.TutorialState state;
}
