/*
 * Character logic that keeps a target and drives its action groups once per ExecuteLogic call. To
 * keep a target, it looks first at CloseCharacterTracker and then at RangeCharacterTracker, taking
 * the first living character other than itself. Each group's actions are then executed, have their
 * events run and are finished as their conditions say, leaving CurrentAction at the last running
 * one. StartLogic must run before ExecuteLogic, because it sets thisTransform and starts every
 * group and action.
 */
using UnityEngine;

public class CharacterLogicGeneral : ICharacterLogic
{

    void Start()
    {
        StartLogic();
    }

    public void StartLogic()
    {
        // thisTransform is set before the actions start, because their SetupAnimState hands it to
        // conditions.
        thisTransform = transform;
        foreach (ActionGroup group in ActionGroups)
        {
            group.Start();

            CharacterAction[] actions = group.Actions;
            foreach (CharacterAction action in actions)
            {
                // Actions without an explicit Logic are bound to this one, so they can reach its
                // Animator, transform and coroutine host.
                if (action.Logic == null)
                {
                    action.Logic = this;
                }
                action.Start();
            }
        }
    }

    public override void ExecuteLogic()
    {
        // Without a target, the close tracker is tried before the range tracker.
        if (Character.Target == null)
        {
            ChooseTarget(CloseCharacterTracker);
            if (Character.Target == null)
            {
                ChooseTarget(RangeCharacterTracker);
            }
        }
        else
        {
            // HasValidTarget asks whether a tracker holds any living character besides this one,
            // not whether it holds the current target, so the target is dropped only when neither
            // tracker has one.
            bool hasTarget = HasValidTarget(CloseCharacterTracker);
            if (!hasTarget)
            {
                hasTarget = HasValidTarget(RangeCharacterTracker);
            }

            if (hasTarget == false)
            {
                Character.Target = null;
            }
        }

        foreach (ActionGroup group in ActionGroups)
        {
            bool actionConditionsApply = false;

            // Check group confitions
            CharacterAction[] actions = group.Actions;
            // When the group conditions fail, no action starts, but running actions still get
            // their events with validConditions false and can still finish.
            bool groupConditionsPass = group.GroupConditionsApply();
            if (!groupConditionsPass)
            {
                foreach (CharacterAction action in actions)
                {
                    if (action.Enabled == false) continue;

                    if (action.CanExecuteEvents())
                    {
                        action.ExecuteEvents(false);
                    }

                    if (action.executed && action.FinishConditionsApply())
                    {
                        action.Finish();
                    }
                }
                continue;
            }

            foreach (CharacterAction action in actions)
            {
                if (action.Enabled == false) continue;

                // actionConditionsApply holds this action's Conditions result and is reused below to
                // avoid running events twice.
                actionConditionsApply = action.ConditionsApply();
                if (actionConditionsApply)
                {
                    // Execute action, if its not executed yet
                    if (!action.executed)
                    {
                        action.Execute();
                    }

                    // Execute events
                    if (action.CanExecuteEvents())
                    {
                        action.ExecuteEvents(true);
                    }

                    if (action.IsMecanimAction == false)
                    {
                        CurrentAction = action;
                    }
                }

                // Finish action
                if (action.executed)
                {
                    // CurrentAction ends up as the last executed action in group and list order.
                    CurrentAction = action;

                    // Execute events only if conditions where not checked
                    if (!actionConditionsApply && action.CanExecuteEvents())
                    {
                        // Skipped when the conditions passed, because ExecuteEvents(true) has
                        // already run in this call.
                        action.ExecuteEvents(false);
                    }

                    // An action can execute and finish in the same call when its finish conditions
                    // already hold.
                    if (action.FinishConditionsApply())
                    {
                        action.Finish();
                    }
                }
            }
        } // foreach action group

        return;
    } // ExecuteLogic

    public void ChooseTarget(CharacterTracker charTracker)
    {
        // A null tracker leaves Target untouched.
        if (charTracker == null)
            return;

        // Choose other character apart from ourselves
        if (charTracker.Characters.Count > 1)
        {
            // With several characters, the first living one other than this, in tracker order,
            // becomes Target; if none qualifies, Target is left as it was.
            foreach (Transform charTf in charTracker.Characters)
            {
                if (charTf != thisTransform)
                {
                    ICharacter iChar = charTf.GetComponent<ICharacter>();
                    if (iChar)
                    {
                        if (iChar.CurrentState != CharacterStatus.Dead)
                        {
                            Character.Target = charTf;
                            break;
                        }
                    }
                }
            }
        }
        else if (charTracker.Characters.Count > 0)
        {
            // A single entry becomes Target only if it is another living character; if it is this
            // character, Target is cleared, otherwise it is left unchanged.
            Transform charTf = charTracker.Characters.First.Value;
            if (charTf != thisTransform)
            {
                ICharacter iChar = charTf.GetComponent<ICharacter>();
                if (iChar)
                {
                    if (iChar.CurrentState != CharacterStatus.Dead)
                    {
                        Character.Target = charTf;
                    }
                }
            }
            else Character.Target = null;
        }
        else Character.Target = null;
    }

    public bool HasValidTarget(CharacterTracker charTracker)
    {
        // Makes the same checks as ChooseTarget but does not write Target.
        if (charTracker == null)
            return false;

        // Choose other character apart from ourselves
        if (charTracker.Characters.Count > 1)
        {
            foreach (Transform charTf in charTracker.Characters)
            {
                if (charTf != thisTransform)
                {
                    ICharacter iChar = charTf.GetComponent<ICharacter>();
                    if (iChar)
                    {
                        if (iChar.CurrentState != CharacterStatus.Dead)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        else if (charTracker.Characters.Count > 0)
        {
            Transform charTf = charTracker.Characters.First.Value;
            if (charTf != thisTransform)
            {
                ICharacter iChar = charTf.GetComponent<ICharacter>();
                if (iChar)
                {
                    if (iChar.CurrentState != CharacterStatus.Dead)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public void DebugStates(CharacterAction act)
    {
        AnimatorStateInfo currentInfo = Animator.GetCurrentAnimatorStateInfo(0);
        // Keeps the fractional part of normalizedTime, which is the progress within the current
        // loop: 2.3 gives 0.3. Both reads use layer 0.
        float currentTime = currentInfo.normalizedTime - (int)currentInfo.normalizedTime;

        if (act.IsInTransitionIn())
        {
            AnimatorStateInfo nextInfo = Animator.GetNextAnimatorStateInfo(0);
            float nextTime = nextInfo.normalizedTime - (int)nextInfo.normalizedTime;

            Debug.Log("InTransition: " + act.StateName + " Current Time: " + currentTime + " Next Norm Time: " + nextTime);
        }
    }

} // CharacterLogicGeneral
