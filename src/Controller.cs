using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class Controller : Singleton<Controller>
{
    private bool mIsEnabled;
    bool mIsEnabledOutline = true;
    public PadController pad { get; private set; }
    public List<GameObject> canvasRootObjects;
    static GameObject mLastSelectedGameObject;

    void Awake()
    {
        pad = GetComponent<PadController>();

        if (IsEnabled == true)
        {
            isEnabledOutline = true;
        }
        else
        {
            isEnabledOutline = false;
        }
    }

    void Update()
    {
        if (IsEnabled == true)
        {
            if (selectedGameObject == null && lastSelectedGameObject != null)
            {
                selectedGameObject = lastSelectedGameObject;
            }

            if (selectedGameObject != lastSelectedGameObject)
            {
                if (selectedGameObject == null)
                {
                    selectedGameObject = lastSelectedGameObject;
                }
                else
                {
                    lastSelectedGameObject = selectedGameObject;
                    if (selectedGameObject != null)
                    {
                        var s = (selectedGameObject.transform.parent != null) ? " parent:" + selectedGameObject.transform.parent.name : string.Empty;
                        Log.Info("Controller.SetSelectedGameObject >>> " + selectedGameObject.name + s);
                    }
                    else
                    {
                        Log.Info("Controller.SetSelectedGameObject NULL >>>");
                    }
                }
            }
        }
        else
        {
            if (selectedGameObject != null)
            {
                ClearFocus();
            }
        }

        if (mIsEnabled != IsEnabled)
        {
            mIsEnabled = IsEnabled;
            if (IsEnabled == true)
            {
                SelectFocusOnScreen();
                isEnabledOutline = true;
            }
            else
            {
                ClearFocus();
                isEnabledOutline = false;
            }
        }
    }

    static public GameObject selectedGameObject
    {
        get { return EventSystem.current.currentSelectedGameObject; }
        set
        {
            if (Singleton<BuildPreferences>.Instance.gamePad == true || value == null)
            {
                EventSystem.current.SetSelectedGameObject(value);
                lastSelectedGameObject = value;
                if (selectedGameObject != null)
                {
                    var s = (selectedGameObject.transform.parent != null) ? " parent:" + selectedGameObject.transform.parent.name : string.Empty;
                    Log.Info("Controller.SetSelectedGameObject >>> " + selectedGameObject.name + s);
                }
                else
                {
                    Log.Info("Controller.SetSelectedGameObject NULL >>>");
                }
            }
        }
    }

    static GameObject lastSelectedGameObject
    {
        get { return mLastSelectedGameObject; }
        set { mLastSelectedGameObject = value; }
    }

    public bool IsEnabled
    {
        get { return pad.IsPadEnabled; }
    }

    public void SelectFocusOnScreen()
    {
        if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Menu)
        {
            if (Singleton<UiManagerMenu>.Instance.CurrentUiScreen != null)
            {
                Singleton<UiManagerMenu>.Instance.CurrentUiScreen.SelectFocusOnScreen();
            }
        }
        else if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.MpLobby)
        {
            Singleton<LobbyController>.Instance.SelectFocusOnScreen();
        }
    }

    public void ClearFocus()
    {
        selectedGameObject = null;
    }

    public bool allowInputs
    {
        set
        {
            pad.isInputAllowed = value;
            EventSystem.current.sendNavigationEvents = value;
        }
    }

    public void UpdateOutlines()
    {
        SetOutlineVisibilityAtAllScene(isEnabledOutline);
    }

    public bool isEnabledOutline
    {
        set {
            mIsEnabledOutline = value;
            SetOutlineVisibilityAtAllScene(value);
        }
        get {
            return mIsEnabledOutline;
        }
    }

    void SetOutlineVisibilityAtAllScene(bool enabled)
    {
        if (canvasRootObjects != null)
        {
            for (int i = 0; i < canvasRootObjects.Count; ++i)
            {
                UnityEngine.UI.Selectable[] selectables = canvasRootObjects[i].GetComponentsInChildren<UnityEngine.UI.Selectable>(true);
                if (selectables != null)
                {
                    for (int j = 0; j < selectables.Length; ++j)
                    {
                        if (enabled)
                        {
                            selectables[j].animationTriggers.highlightedTrigger = "Highlighted";
                        }
                        else
                        {
                            selectables[j].animationTriggers.highlightedTrigger = "Normal";
                        }
                    }
                }
            }
        }
    }

    public static bool isSelectable(UnityEngine.UI.Selectable selectable)
    {
        if (selectable.gameObject.activeInHierarchy == true && selectable.enabled == true && selectable.interactable == true)
        {
            return true;
        }
        return false;
    }
}
