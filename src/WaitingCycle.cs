using System;
using UnityEngine;

/// <summary>
/// Busy indicator: the spinner shows while a request runs and hides on HideCycle, or by itself
/// after timeoutSeconds (unscaled) for requests whose failure path never hides it.
/// </summary>
public class WaitingCycle : MonoBehaviour
{
    public static WaitingCycle instance;

    public GameObject spinner;
    public float timeoutSeconds = 15f;

    private bool waiting;
    private float hideAt;
    private Action onTimeout;

    void Awake()
    {
        instance = this;
        spinner.SetActive(false);
    }

    /// <summary>
    /// Shows the spinner. timedOut (may be null) runs if the spinner hides by its timeout.
    /// </summary>
    public static void WaitingForResponse(Action timedOut)
    {
        if (instance == null)
        {
            return;
        }
        instance.waiting = true;
        instance.hideAt = Time.unscaledTime + instance.timeoutSeconds;
        instance.onTimeout = timedOut;
        instance.spinner.SetActive(true);
    }

    public static void HideCycle()
    {
        if (instance == null)
        {
            return;
        }
        instance.waiting = false;
        instance.onTimeout = null;
        instance.spinner.SetActive(false);
    }

    void Update()
    {
        if (waiting && Time.unscaledTime >= hideAt)
        {
            Action timedOut = onTimeout;
            HideCycle();
            if (timedOut != null)
            {
                timedOut();
            }
        }
    }
}
