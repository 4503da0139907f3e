/*
 * Runs a string-keyed state machine for a unit, where each state can have an update callback plus
 * optional start and end callbacks. Update reads the owner's current state and, on a change, asks
 * the owner whether the move is allowed. It then calls the old state's end callback and the new
 * state's start callback before running the update, whose return becomes the owner's next state.
 * An empty state halts the machine for that frame.
 */
using System.Collections.Generic;

public class Logic
{
    #region Brief of state machine:
    #region 状态逻辑各种状态的简介：

    //使用状态机写Unit的逻辑
    //初始状态为空
    //状态初始化时调用LogicState的Start方法如AddLogicStart(UnitLogicState.Idle, StartLogicIdle);
    //每帧跑一次LogicState的Update方法如AddLogic(UnitLogicState.Idle, LogicIdle);
    //状态清空时调用LogicState的End方法如AddLogicEnd(UnitLogicState.Idle, null);

    #endregion

    #endregion

    private string lastLogicState = string.Empty;
    private Dictionary<string, LogicUpdate> logicUpdates = new Dictionary<string, LogicUpdate>();
    private Dictionary<string, LogicCallback> logicStarts = new Dictionary<string, LogicCallback>();
    private Dictionary<string, LogicCallback> logicEnds = new Dictionary<string, LogicCallback>();

    public void Update(Unit owner)
    {
        string currState = owner.LogicState;
        if (currState == string.Empty) {
            return;
        }

        //检查状态转换
        if (currState != lastLogicState)
        {
            // A rejected move keeps running the previous state, and that state's update then
            // overwrites the requested state.
            if (!owner.isLogicTransitionValid(lastLogicState, currState))
            {
                currState = lastLogicState;
            }
            else {
                if (logicEnds.ContainsKey(lastLogicState))
                {
                    // The end callback is told the state being entered, and the start callback the
                    // state being left. The first move starts from an empty previous state.
                    logicEnds[lastLogicState](currState);//调用上一个状态的“结束”回调方法
                }
                if (logicStarts.ContainsKey(currState))
                {
                    logicStarts[currState](lastLogicState);//调用新状态的“初始化”回调方法
                }
                lastLogicState = currState;//更新状态
            }
        }

        // A state with start or end callbacks but no update logs and leaves the owner's state
        // unchanged.
        if (!logicUpdates.ContainsKey(currState))
        {
            OutLog.Instance.LogError("Cannot find a Logic Update delegate for " + currState + " in Unit " + owner.TypeID);
            return;
        }

        owner.LogicState = logicUpdates[currState](currState);//执行LogicState的Update方法，并返回新状态（新状态可能与原有的相同，也可能不同）
    }

    public void AddLogic(string state, LogicUpdate update)
    {
        // Registering a state twice replaces the earlier callback; the start and end setters
        // behave the same way.
        if (logicUpdates.ContainsKey(state))
        {
            logicUpdates[state] = update;
        }
        else
        {
            logicUpdates.Add(state, update);
        }
    }

    public void AddLogicStart(string state, LogicCallback startcb)
    {
        if (logicStarts.ContainsKey(state))
        {
            logicStarts[state] = startcb;
        }
        else
        {
            logicStarts.Add(state, startcb);
        }
    }

    public void AddLogicEnd(string state, LogicCallback endcb)
    {
        if (logicEnds.ContainsKey(state))
        {
            logicEnds[state] = endcb;
        }
        else
        {
            logicEnds.Add(state, endcb);
        }
    }

    public void RemoveLogic(string state)
    {
        // Start and end callbacks for the state stay registered.
        logicUpdates.Remove(state);
    }

    public void OnUnitDestroy()
    {
        if (logicEnds.ContainsKey(lastLogicState))
        {
            // An empty string stands for the state being entered when the unit is destroyed.
            logicEnds[lastLogicState](string.Empty);
        }
    }

}
