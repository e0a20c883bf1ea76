// A small replacement for NGUI, written from the game's callers: playing a tween shows or hides its target.
using UnityEngine;

namespace AnimationOrTween
{
    public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
}

public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public int tweenGroup;
    public AnimationOrTween.Direction playDirection = AnimationOrTween.Direction.Reverse;

    public void Play(bool forward)
    {
        playDirection = forward ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse;
        (tweenTarget != null ? tweenTarget : gameObject).SetActive(forward);
    }
}

public class TweenPosition : MonoBehaviour
{
}
