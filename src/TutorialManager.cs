using System;
using System.Collections;
using I2.Loc;
using TMPro;
using UnityEngine;

// A short guided walk on the first run: step by step texts on UiManager.tutorialMenu, feet taking turns
// (the foot that stepped last waits while the other is down, tutorialPreventDown), a turn, an obstacle to walk past. While it runs the
// hazard stays still, missions ignore events and a step on an obstacle or into the hazard is undone.
public class TutorialManager : MonoSingleton<TutorialManager>
{
    public TextMeshProUGUI text;
    // Localization terms: touch a foot, put the other one down ahead, lift the back foot, keep walking,
    // tilt to turn, walk past the obstacle, done; then the line for an illegal step.
    public string[] terms = { "tutorial.1", "tutorial.2", "tutorial.3", "tutorial.4", "tutorial.5", "tutorial.6", "tutorial.7" };
    public string illegalStepTerm = "tutorial.illegal";
    public int walkSteps = 4;
    public float obstacleDistance = 3f;

    public bool isActive;

    float _startTime;
    int _step, _stepsL, _stepsR;
    Coroutine _reveal;
    FootController _last;

    GameManager gm => GameManager.i;
    int steps => gm.GetStepCount();

    public void StartTutorial()
    {
        StopAllCoroutines();
        isActive = true;
        _startTime = Time.time;
        FreeFeet();
        UiManager.i.settingsMenu.ForceLowForTutorial();
        AnalyticsManager.i.TutorialStarted();
        UiManager.i.tutorialMenu.Show();
        StartCoroutine(Run());
    }

    // Ends the tutorial unfinished (the quit button).
    public void StopTutorial()
    {
        StopAllCoroutines();
        if (isActive) UiManager.i.settingsMenu.ApplySettings();
        isActive = false;
        FreeFeet();
        UiManager.i.tutorialMenu.Hide();
    }

    // The step was undone (GameManager lifted the foot): that foot may try again.
    public void IllegalStep(FootController foot)
    {
        FreeFeet();
        _last = foot == gm.footL ? gm.footR : gm.footL;
        Say(illegalStepTerm);
        StartCoroutine(SayAgain(_step));
    }

    // Lifted feet go up at once: the tutorial has no hazard to keep a foot on the floor for.
    public bool PreventLinger()
    {
        return isActive;
    }

    void Update()
    {
        if (!isActive) return;
        FootController l = gm.footL, r = gm.footR;
        if (l.stepCounter != _stepsL) _last = l;
        if (r.stepCounter != _stepsR) _last = r;
        _stepsL = l.stepCounter;
        _stepsR = r.stepCounter;
        // The foot that stepped last waits while the other one is down: that one goes next.
        l.tutorialPreventDown = _last == l && r.IsDown();
        r.tutorialPreventDown = _last == r && l.IsDown();
    }

    IEnumerator Run()
    {
        yield return Step(0, () => gm.state > GameManager.States.WaitForFirstTouches);
        yield return Step(1, () => gm.footL.IsDown() && gm.footR.IsDown());
        yield return Step(2, () => !(gm.footL.IsDown() && gm.footR.IsDown()));
        int s = steps;
        yield return Step(3, () => steps >= s + walkSteps);
        float t = Time.time;
        yield return Step(4, () => Mathf.Abs(Mathf.DeltaAngle(0f, CameraManager.i.GetRelativeRotation())) > 20f || Time.time - t > 10f);
        PlaceObstacle();
        s = steps;
        yield return Step(5, () => steps >= s + walkSteps);
        Complete();
        Say(terms[6]);
        yield return new WaitForSeconds(3f);
        UiManager.i.tutorialMenu.Hide();
    }

    IEnumerator Step(int step, Func<bool> done)
    {
        _step = step;
        Say(terms[step]);
        yield return new WaitUntil(done);
    }

    void Complete()
    {
        isActive = false;
        FreeFeet();
        ProgressManager.saveFile.finishedTutorial = true;
        ProgressManager.SaveProgress();
        AnalyticsManager.i.TutorialCompleted(Time.time - _startTime);
        UiManager.i.settingsMenu.ApplySettings();
    }

    void FreeFeet()
    {
        FootController l = gm.footL, r = gm.footR;
        l.tutorialPreventDown = r.tutorialPreventDown = false;
        _last = null;
        _stepsL = l.stepCounter;
        _stepsR = r.stepCounter;
    }

    // An obstacle of the current avatar ahead of the front foot, along the view's up direction.
    void PlaceObstacle()
    {
        var list = gm.avatar.customObstacles;
        if (list == null || list.Count == 0) return;
        var forward = CameraManager.i.transform.forward.withY(0f).normalized;
        var front = Vector3.Dot(gm.footL.transform.position - gm.footR.transform.position, forward) > 0f ? gm.footL : gm.footR;
        ObstacleManager.i.Spawn(list[0], front.transform.position + forward * obstacleDistance);
    }

    void Say(string term)
    {
        if (_reveal != null) StopCoroutine(_reveal);
        var line = LocalizationManager.GetTranslation(term);
        _reveal = StartCoroutine(Reveal(string.IsNullOrEmpty(line) ? term : line));
    }

    // The line appears a character every textRevealDelay seconds.
    IEnumerator Reveal(string line)
    {
        float delay = gm.settings.tutorial.textRevealDelay;
        for (int n = 0; n <= line.Length; n++)
        {
            if (text != null) text.text = line.Substring(0, n);
            if (delay > 0f) yield return new WaitForSeconds(delay);
        }
    }

    IEnumerator SayAgain(int step)
    {
        yield return new WaitForSeconds(2f);
        if (isActive && _step == step) Say(terms[step]);
    }
}
