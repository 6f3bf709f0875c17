/*
 * Creates a dedicated GameObject with a PracticeResultAnimationAgent, hands it the battle camera,
 * and returns it through m_resultAnimationAgent until Destroy removes the GameObject.
 */
using UnityEngine;

public class PracticeResultAnimationHandler : IResultAnimationHandler
{
    private readonly GameObject m_resultAnimationAgentObj;
    private readonly PracticeResultAnimationAgent m_resultAnimationAgentIns;

    public PracticeResultAnimationHandler(BattleCamera battleCamera)
    {
        m_resultAnimationAgentObj = new GameObject();
        m_resultAnimationAgentIns = m_resultAnimationAgentObj.AddComponent<PracticeResultAnimationAgent>();
        // The camera is set here, before the agent's RunUI can be called.
        m_resultAnimationAgentIns.GetComponent<PracticeResultAnimationAgent>().SetBattleCamera(battleCamera);
    }

    public ResultAnimationAgent m_resultAnimationAgent
    {
        get { return m_resultAnimationAgentIns; }
    }

    public void Destroy()
    {
        GameObject.Destroy(m_resultAnimationAgentObj);
    }
}
