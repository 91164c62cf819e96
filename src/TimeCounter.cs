/*
 * Counts whole seconds on a Text label using a coroutine that ticks once a second. Ticks are
 * skipped while the static paused flag is set, and each new value is reported through onUpdate.
 * Restart sets the start value and begins counting, and Reset stops it. Disabling stops the
 * coroutine, and enabling restarts it while a run is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class TimeCounter : MonoBehaviour {
    int _secondsPassed = 0;
    public int secondsPassed {
        get => _secondsPassed;
        set {
            // Setting the value also redraws the label, so Restart shows the start time at once.
            _secondsPassed = value;
            var time = TimeSpan.FromSeconds(value);
            text.text = FormatUtil.Format(time);
        }
    }
    public Action<int> onUpdate;
    public Text text {
        get => GetComponent<Text>();
    }
    bool _run;
    public void Restart(int seconds = 0) {
        _run = true;
        enabled = true;

        secondsPassed = seconds;
        // A coroutine cannot start on an inactive object. OnEnable starts it later, because _run
        // is already set.
        if (gameObject.activeInHierarchy) {
            StopAllCoroutines();
            StartCoroutine(CountUpdate());
        }
    }
    public void Reset() {
        _run = false;
        StopAllCoroutines();
    }
    void OnEnable () {
        if (_run) {
            StartCoroutine(CountUpdate());
        }
    }
    void OnDisable () {
        StopAllCoroutines();
    }

    public static bool paused { set; get; }
    IEnumerator CountUpdate() {
        while (true) {
            yield return new WaitForSeconds(1);
            // Paused ticks are skipped rather than deferred, so paused time is never counted.
            if (paused) continue;
            secondsPassed += 1;

            if (onUpdate != null)
                onUpdate(secondsPassed);
        }
    }
}
