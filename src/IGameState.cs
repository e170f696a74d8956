/*
 * Base state; every hook is a no-op until a subclass overrides it.
 */
using UnityEngine;

public class IGameState
{
    public virtual GAMESTATE GetStateType() { return GAMESTATE.NONE; }
    public virtual void Enter() { }
    public virtual void Exit() { }
    public virtual void Run() { }
}
