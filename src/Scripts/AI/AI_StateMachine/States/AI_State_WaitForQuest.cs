/*
 * Polls whether questType is finished through a TimerEventer built with checkInterval. Once the
 * quest is done, polling stops, and after waitBeforeSwapTime seconds the machine changes to
 * questDoneState. Entering the state clears the flag so polling resumes.
 */
using UnityEngine;

public class AI_State_WaitForQuest : AI_State
{
    public float waitBeforeSwapTime = 3;
    public float checkInterval = 1;
    public AI_State questDoneState;
    public QuestType questType;

    TimerEventer timerEventer;
    bool stateFired;

    protected override void Start()
    {
        base.Start();

        timerEventer = new TimerEventer(checkInterval, 0);
        timerEventer.OnTimerReached += CheckIfQuestDone;

    }

    public override void EnterState()
    {
        base.EnterState();
        ResetState();
    }

    public override void UpdateState()
    {
        base.UpdateState();

        if(stateFired)
        {
            return;
        }

        timerEventer.DoUpdate(Time.deltaTime, true);
    }

    void ResetState()
    {
        stateFired = false;
    }

    void CheckIfQuestDone()
    {
        if(QuestProgressTracker.HasFinishedQuest(questType))
        {
            OnFireState();
        }
    }

    protected virtual void OnFireState()
    {
        stateFired = true;
        // Invoke finds SwapState by its name string, so renaming the method would break the
        // delayed swap.
        Invoke("SwapState", waitBeforeSwapTime);
    }

    protected virtual void SwapState()
    {
        stateMachine.ChangeState(questDoneState);
    }
}
