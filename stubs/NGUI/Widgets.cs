// Stand-in for NGUI's widgets: panels, labels and buttons keep their values; TweenAlpha runs its
// fade frame by frame and calls back when a play ends.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}

public class UILabel : MonoBehaviour
{
    public string text;
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
    public Color defaultColor;
}

public class TweenAlpha : MonoBehaviour
{
    public float from;
    public float to = 1f;
    public float duration = 1f;
    public float value;

    private readonly List<Action> _onFinished = new List<Action>();
    private float _target;
    private bool _playing;

    /// <summary>The callback stays added and runs each time a play ends.</summary>
    public void AddOnFinished(Action callback) => _onFinished.Add(callback);

    public void PlayForward() => Play(to);

    public void PlayReverse() => Play(from);

    private void Play(float target)
    {
        _target = target;
        _playing = true;
    }

    private void Update()
    {
        if (!_playing)
        {
            return;
        }

        var step = Mathf.Abs(to - from) * Time.deltaTime / duration;
        value = value < _target ? Mathf.Min(value + step, _target) : Mathf.Max(value - step, _target);
        if (value == _target)
        {
            _playing = false;
            _onFinished.ToList().ForEach(callback => callback());
        }
    }
}
