/*
 * Spawns an effect prefab whenever a UI button or toggle is used. Start gives every Button found
 * in the loaded scenes a listener, except five skipped by name, and gives every Toggle one as
 * well. Each listener passes the control's transform to OnButtonClick. OnButtonClick chooses where
 * to place the effect and calls LaunchEffect, which instantiates the prefab and schedules its
 * destruction.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using Lean.Touch;
using UnityEngine;
using UnityEngine.Events;

public class PEGUIButtonEffectManager : MonoBehaviour
{
    public GameObject effect;
    public float duration = 1.5f;
    public Camera guiCamera;
    public bool persistent;
    public bool relativePosition;
    // Use this for initialization
    void Start()
    {
        Button[] buttonlist = FindObjectsOfType<Button>();
        foreach (var button in buttonlist)
        {
            // These five named buttons get no effect listener.
            if (button.name.Equals("ResetButton") || button.name.Equals("Nord")
            || button.name.Equals("Est") || button.name.Equals("West") || button.name.Equals("Sud"))
            {
                continue;
            }
            button.onClick.AddListener(() => OnButtonClick(button.transform));
        }
        Toggle[] togglelist = FindObjectsOfType<Toggle>();
        foreach (var toggle in togglelist)
        {
            // The listener fires on every value change, so switching a toggle on or off both spawn
            // an effect.
            toggle.onValueChanged.AddListener((a) => OnButtonClick(toggle.transform));
        }
    }

    public void OnButtonClick(Transform transform)
    {
        List<LeanFinger> fingers = LeanTouch.GetFingers(false, 0, null);
        // With no fingers reported the effect appears at the control itself; otherwise one effect
        // is spawned per finger, so two fingers down give two effects.
        if (fingers.Count == 0)
        {
            LaunchEffect(transform.position, transform);
        }
        else
        {
            foreach (var finger in fingers)
            {
                // Each finger's screen position is projected into the world 10 units in front of
                // guiCamera.
                LaunchEffect(finger.GetWorldPosition(10f, guiCamera), transform);
            }
        }

    }

    private void LaunchEffect(Vector3 position, Transform transform)
    {

        GameObject a = Instantiate<GameObject>(effect, position,
            transform.rotation);
        // The options are exclusive: a persistent effect survives scene loads and is never
        // reparented, so relativePosition only applies when persistent is off.
        if (persistent)
        {
            DontDestroyOnLoad(a);
        }
        else if (relativePosition)
        {
            a.transform.parent = transform.parent;
            a.transform.localScale = new Vector3(1, 1, 1);
        }
        // The timer is set in every branch, so even persistent effects last only duration seconds
        // (1.5 by default).
        Destroy(a, duration);
    }
}
