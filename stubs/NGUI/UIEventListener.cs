// A small replacement for NGUI, written from the game's callers: a click calls the listener's onClick.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        return listener != null ? listener : go.AddComponent<UIEventListener>();
    }

    // Reached by SendMessage("OnClick") when the object is clicked.
    public void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }
}

public class EventDelegate
{
    public delegate void Callback();
}
