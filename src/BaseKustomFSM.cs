/*
 * Base for components driven by a PlayMaker FSM on the same object. Start caches the FSM, and the
 * helpers query it or send it events, returning empty, null or false when there is none. A
 * subclass that defines its own Start must call base.Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseKustomFSM : MonoBehaviour
{
    public PlayMakerFSM fsm { get; set; }

    public virtual string GetPrevState()
    {
        if (fsm)
            return fsm.Fsm.PreviousActiveState.Name;
        else
            return string.Empty;
    }

    public void ResetFSM()
    {
        fsm.Reset();
    }

    public string GetState()
    {
        if (fsm)
            return fsm.ActiveStateName;
        else
            return null;
    }

    public bool IsState(string comparer)
    {
        if (!fsm)
            return false;

        // The length check is a quick exit before the full comparison; the result is the same.
        if (comparer.Length != fsm.ActiveStateName.Length)
            return false;

        return fsm.ActiveStateName.Equals(comparer);
    }

    public void SendEvent(string _event)
    {
        if (fsm)
            fsm.Fsm.Event(_event);
    }

    public void SendEventDelay(string _event, float delay)
    {
        StartCoroutine(_SendEventDelay(_event, delay));
    }

    IEnumerator _SendEventDelay(string _event, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (fsm)
            fsm.Fsm.Event(_event);
    }

    protected virtual void Start()
    {
        fsm = GetComponent<PlayMakerFSM>();
    }
}
