/*
 * Static helpers that make scene objects for the scene builders. Node is the base of every maker
 * here: each object it creates gets a RectTransform, is placed under its parent with local values
 * kept, and is then set active or inactive. The other makers take the node and add a UI component,
 * hooking up the given listener only when one is passed. With<T> reuses a component already on the
 * object. Prefab passes its construction to Engine.Prefab as a lambda.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Small makers for the scene builders: the objects a Unity scene holds, as the editor would make them.
public static class Build
{
    public static GameObject Node(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        // Passing false to SetParent keeps the new node's local position, rotation and scale, so
        // it is not moved to keep its world position.
        if (parent != null) go.transform.SetParent(parent, false);
        // Activation comes after parenting, so a node made with active false is already inactive
        // under its parent.
        go.SetActive(active);
        return go;
    }

    public static GameObject Node(string name, GameObject parent, bool active = true)
    {
        return Node(name, parent == null ? null : parent.transform, active);
    }

    public static T With<T>(this GameObject go) where T : Component
    {
        // If the object already has a T, that component is returned, so calling this twice still
        // leaves one T.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    public static Text Label(GameObject parent, string name, string text = "")
    {
        var label = Node(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static Image Picture(GameObject parent, string name)
    {
        return Node(name, parent).AddComponent<Image>();
    }

    public static Button Button(GameObject parent, string name, UnityAction onClick, string label = null)
    {
        var go = Node(name, parent);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        // With the Animation transition, the button's states go through an Animator, so one is
        // added to the same object.
        button.transition = Selectable.Transition.Animation;
        go.AddComponent<Animator>();
        if (onClick != null) button.onClick.AddListener(onClick);
        // Any label goes on a child named "Text"; passing null leaves the button without a child.
        if (label != null) Label(go, "Text", label);
        return button;
    }

    public static Toggle Toggle(GameObject parent, string name, UnityAction<bool> onChanged, bool isOn = false)
    {
        var toggle = Node(name, parent).AddComponent<Toggle>();
        toggle.isOn = isOn;
        if (onChanged != null) toggle.onValueChanged.AddListener(onChanged);
        return toggle;
    }

    public static InputField Field(GameObject parent, string name, UnityAction<string> onEndEdit)
    {
        var field = Node(name, parent).AddComponent<InputField>();
        if (onEndEdit != null) field.onEndEdit.AddListener(onEndEdit);
        return field;
    }

    public static CanvasGroup Group(GameObject go, float alpha = 1f)
    {
        var group = go.With<CanvasGroup>();
        group.alpha = alpha;
        return group;
    }

    // An animator whose triggers send the animation events a clip would send.
    public static Animator Animated(GameObject go, params object[] triggerDelayMethod)
    {
        var animator = go.With<Animator>();
        // The arguments are read three at a time, and any incomplete group at the end is dropped.
        // For seven arguments, i takes 0 and 3, and the seventh is ignored.
        for (int i = 0; i + 2 < triggerDelayMethod.Length; i += 3)
            animator.AddTriggerEvent((string)triggerDelayMethod[i], Convert.ToSingle(triggerDelayMethod[i + 1]), (string)triggerDelayMethod[i + 2]);
        return animator;
    }

    // A canvas that fills the screen: on a TV its scaler follows the safe area set in the "Overscan" scene.
    public static OverscanCanvas ScreenCanvas(GameObject canvas)
    {
        return canvas.AddComponent<OverscanCanvas>().Set("canvasScaler", canvas.AddComponent<CanvasScaler>());
    }

    // A camera that draws the screen: on a TV its view follows the safe area.
    public static OverscanCamera ScreenCamera(GameObject camera)
    {
        return camera.AddComponent<OverscanCamera>().Set("camera", camera.AddComponent<Camera>());
    }

    public static GameObject Prefab(string name, Action<GameObject> build)
    {
        return Engine.Prefab(() =>
        {
            // The node has no parent, and build fills it in inside the lambda that Engine.Prefab
            // receives.
            var go = Node(name);
            build(go);
            return go;
        });
    }
}
