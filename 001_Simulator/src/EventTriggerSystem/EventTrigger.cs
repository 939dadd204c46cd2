/*
 * Runs one trigger. When activated, it builds an expression tree from its state list, switches on
 * its event conditions and has each of them call OnEvent. When an event fires and the tree
 * verifies, OnTrigger switches the conditions off, chains the actions through NextItem, starts the
 * first one on the m_ASS queue and hands the trigger to the manager's update queue. The manager
 * then calls Update each frame until m_ASS is empty, and the trigger switches itself off.
 * OnDeActive then resets TriggerOn and the queue.
 */
using WelmeVel.Framework.ActiveState;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EventTriggerSystem
{
    public class EventTrigger : EventTriggerObject
    {
        /// <summary>
        /// Set when the actions start and cleared in OnDeActive; while it is true, OnEvent ignores
        /// further events.
        /// </summary>
        public bool TriggerOn;

        public string Name = string.Empty;
        public bool Enable = true;
        public string GroupKind = string.Empty;

        public List<EventTriggerItem> EventList = new List<EventTriggerItem>();
        public List<EventTriggerItem> StateList = new List<EventTriggerItem>();
        public List<EventTriggerItem> ActionList = new List<EventTriggerItem>();

        /// <summary>
        /// Number of entries left in the action queue; it reaches zero when the run is over.
        /// </summary>
        public int ExcuteItemCount { get { return m_ASS.Count; } }
        /// <summary>
        /// Events and states count as conditions; EventTriggerGroup keeps a trigger with no
        /// conditions switched off.
        /// </summary>
        public int ConditionCount { get { return EventList.Count + StateList.Count; } }

        /// <summary>
        /// Root of the condition tree built by GetStateOperation; null means no state has to hold.
        /// </summary>
        State _State = null;

        ActiveStateQueue m_ASS = new ActiveStateQueue();

        #region Util

        public override void OnActive()
        {
            // The tree is rebuilt on each activation, so edits to StateList take effect the next
            // time the trigger is switched on.
            SetStateOperation();

            if (null != EventList)
            {
                foreach (Event eventcondition in EventList)
                {
                    if (null != eventcondition)
                    {
                        eventcondition.OnActive();
                        // Each event is switched on and given OnEvent as its callback, so a fired
                        // event reaches this trigger's state check.
                        eventcondition.RegisterEvent();
                        eventcondition.Parent = this;
                        eventcondition.RegEventFunc(OnEvent);
                    }
                }
            }
            if (null != StateList)
            {
                foreach (State statecondition in StateList)
                {
                    statecondition.OnActive();
                    statecondition.Parent = this;
                }
            }
        }
        public override void OnDeActive()
        {
            if (null != EventList)
            {
                foreach (Event eventcondition in EventList)
                {
                    if (null != eventcondition)
                    {
                        eventcondition.CleanEvent();
                        eventcondition.OnDeActive();
                    }
                }
            }
            if (null != StateList)
            {
                foreach (State statecondition in StateList)
                {
                    statecondition.OnDeActive();
                }
            }
            if (null != ActionList)
            {
                foreach (Action behavior in ActionList)
                {
                    behavior.OnDeActive();
                }
            }

            // Resetting TriggerOn and emptying the queue lets the trigger fire again after a later
            // reactivation.
            TriggerOn = false;
            m_ASS.Clear();
        }
        #endregion

        #region State Operation
        public void SetStateOperation()
        {
            _State = GetStateOperation();
        }
        /// <summary>
        /// Reads StateList as an infix expression, built left to right with no precedence, and
        /// wires each Operation's lItem and rItem. For [S1, And, S2], the And gets lItem S1 and
        /// rItem S2 and is returned. For [S1, And, (, S2, Or, S3, )], the open bracket pushes the
        /// pending And and the inner Or is built from S2 and S3. The close bracket then pops And
        /// and sets its rItem to that Or. A bracket opened with no pending operator pushes nothing,
        /// and its close finds the stack empty and is skipped.
        /// </summary>
        State GetStateOperation()
        {
            Stack<Operation> StackOp = new Stack<Operation>();
            Operation StackOpTop = null;
            State LatestState = null;
            foreach (State statecondition in StateList)
            {
                if (statecondition is Operation)
                {
                    Operation myOp = statecondition as Operation;
                    Operation_BracketOpen myBracketOpen = myOp as Operation_BracketOpen;
                    Operation_BracketClose myBracketClose = myOp as Operation_BracketClose;
                    if (myBracketOpen != null)
                    {
                        if (StackOpTop != null)
                        {
                            StackOp.Push(StackOpTop);
                            StackOpTop = null;
                            LatestState = null;
                        }
                    }
                    else if (myBracketClose != null)
                    {
                        if (StackOp.Count > 0)
                        {
                            StackOpTop = StackOp.Pop();
                            StackOpTop.rItem = LatestState;
                            LatestState = StackOpTop;
                        }
                    }
                    else
                    {
                        // A new operator first has its operands cleared, so links from an earlier
                        // build are dropped; whatever has been built so far becomes its left side.
                        myOp.lItem = null;
                        myOp.rItem = null;
                        if (LatestState != null)
                        {
                            myOp.lItem = LatestState;
                        }
                        StackOpTop = myOp;
                    }
                }
                else
                {
                    State CurrentState = statecondition;
                    if (null != StackOpTop)
                    {
                        if (StackOpTop.lItem == null)
                        {
                            StackOpTop.lItem = LatestState = CurrentState;
                        }
                        else if (StackOpTop.rItem == null)
                        {
                            // Once both sides are filled, the operator becomes the latest result,
                            // so a following operator takes it as its left side.
                            StackOpTop.rItem = CurrentState;
                            LatestState = StackOpTop;
                        }
                    }
                    else
                    {
                        LatestState = CurrentState;
                    }
                }
            }
            // A lone state with no operator is returned as it is; an empty list gives null, which
            // IsVerifyState treats as passing.
            return (LatestState != null && StackOpTop == null) ? LatestState : StackOpTop;
        }
        #endregion

        #region update event condition
        void OnEvent()
        {
            // Ignores events while the actions from an earlier firing are still running.
            if (TriggerOn == true)
                return;

            if (IsVerifyState())
            {
                OnTrigger();
            }
        }

        public void OnTrigger()
        {
            // A trigger that has been switched off does not fire, even when called directly.
            if (Active == false)
            {
                return;
            }

            if (null != EventList)
            {
                foreach (Event eventcondition in EventList)
                {
                    if (null != eventcondition)
                    {
                        // Conditions are switched off before the actions start, so no further
                        // events arrive during the run.
                        eventcondition.CleanEvent();
                        eventcondition.OnDeActive();
                    }
                }
            }
            if (null != StateList)
            {
                foreach (State statecondition in StateList)
                {
                    statecondition.OnDeActive();
                }
            }
            if (null != ActionList)
            {
                foreach (Action behavior in ActionList)
                {
                    behavior.OnActive();
                    behavior.Parent = this;
                }
            }

            TriggerOn = true;

            // Only the first action is started here; StartAction links the rest behind it.
            if (ActionList.Count > 0)
                StartAction(ActionList[0] as Action);

            // From here on, the manager calls Update every frame while the trigger stays active.
            EventTriggerManager.Instance.EnUpdateQueue(this);
        }

        void OffTrigger()
        {
            SetActive(false);
        }

        public void Update()
        {
            // An empty action queue ends the run: OffTrigger calls SetActive(false), which runs
            // OnDeActive.
            if (ExecuteAction() == false)
            {
                OffTrigger();
            }
        }

        bool IsVerifyState()
        {
            if (null == _State)
            {
                return true;
            }
            if (_State.Verify() == false)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region update action item

        bool StartAction(Action action)
        {
            if (ActionList.Count <= 0)
                return false;

            Action behavior = null;
            Action CurrentBehavior = null;
            // Walks the list backwards so that each action's NextItem is the one after it; for A,
            // B, C this links A to B, B to C and C to null.
            for (int cnt = ActionList.Count - 1; cnt >= 0; cnt--)
            {
                behavior = ActionList[cnt] as Action;
                behavior.NextItem = CurrentBehavior;
                CurrentBehavior = behavior;
            }

            // Only the action passed in is enabled on the queue. One update runs at once, so it
            // starts on the same frame as the event that fired it.
            action.Enable(m_ASS);

            ExecuteAction();

            return true;
        }

        bool ExecuteAction()
        {
            m_ASS.Update();

            if (m_ASS.Count <= 0)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region Trigger Item Editor

        public void AddEvent(Event eventcondition)
        {
            EventList.Add(eventcondition);
        }
        public void AddState(State statecondition)
        {
            StateList.Add(statecondition);
        }
        public void AddAction(Action behavior)
        {
            ActionList.Add(behavior);
        }
        #endregion
    }
}
