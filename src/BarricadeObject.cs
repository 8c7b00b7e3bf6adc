/*
 * A barricade prop that alternates between a blocking state and the TOUCH state, writing 10 or 0
 * into its own board cell. Each turn advances a counter, and when the counter reaches Turn it
 * resets and the state flips. A pending flip is held back while an actor stands on the inactive
 * barricade.
 */
using UnityEngine;
using System.Collections;

public class BarricadeObject : DefaultPropObject, IRemainCountObject
{	
	bool m_Inactive;
	
	void Start () {
		m_Inactive = (GetPorpProperty().state == PropState.INACTIVE || GetPorpProperty().state == PropState.IDLE);
		SetSituation(GetPorpProperty().state);
	}

	void SetSituation(PropState _propState)
	{
		switch(_propState)
		{
			case PropState.INACTIVE:
			case PropState.IDLE:
				ChangeState(_propState);
				if(_propState == PropState.INACTIVE){
					animator.SetBool("ToIdle", true);
				}
				BoardManager.inst.SetBoardAt(this.GetPorpProperty().x, this.GetPorpProperty().y, 10);
			break;
			
			case PropState.TOUCH:
				ChangeState(_propState);
				BoardManager.inst.SetBoardAt(this.GetPorpProperty().x, this.GetPorpProperty().y, 0);
			break;
		}
	}
	
	public override Coroutine UpdateTurn ()
	{
        if (!gameObject.activeSelf)
            return null;
		return StartCoroutine(UpdateTurnRoutine());
	}
    private IEnumerator UpdateTurnRoutine()
    {
        // Example: with Turn 3, ProgressTurn 2, the barricade inactive and an actor on it, the
        // counter stays at 2, so the flip is tried again next turn.
        if (m_Inactive && IsOnActor() && GetPorpProperty().ProgressTurn + 1 == GetPorpProperty().Turn)
            yield break;

        GetPorpProperty().ProgressTurn++;

        if (GetPorpProperty().ProgressTurn == GetPorpProperty().Turn) {
            GetPorpProperty().ProgressTurn = 0;
            m_Inactive = !m_Inactive;
            SetSituation(!m_Inactive ? PropState.TOUCH : PropState.INACTIVE);
        }
    }

	/// <summary>
	/// Example: with Turn 3 and ProgressTurn 1, this returns 2.
	/// </summary>
	public int RemainActiveTurn() 
	{
		return GetPorpProperty().Turn - GetPorpProperty().ProgressTurn;
	}
}
