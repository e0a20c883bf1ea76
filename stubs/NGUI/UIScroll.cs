// A small replacement for NGUI, written from the game's callers: scroll views and bars keep a value and drag callbacks.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public delegate void OnDragFinished();

    public float value;
    public OnDragFinished onDragFinished;
}

public class UISlider : UIProgressBar
{
}

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    public UIProgressBar horizontalScrollBar;
    public OnDragNotification onDragFinished;
}
