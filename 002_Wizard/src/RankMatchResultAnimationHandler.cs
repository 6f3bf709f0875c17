/*
 * Creates an unnamed GameObject holding a RankMatchResultAnimationAgent and gives the agent the
 * battle camera. The handler interface sees the agent only as a ResultAnimationAgent, and Destroy
 * removes the object.
 */
using UnityEngine;

public class RankMatchResultAnimationHandler : IResultAnimationHandler
{
    private readonly GameObject m_resultAnimationAgentObj;
    private readonly RankMatchResultAnimationAgent m_resultAnimationAgentIns;

    public RankMatchResultAnimationHandler(BattleCamera battleCamera)
    {
        m_resultAnimationAgentObj = new GameObject();
        m_resultAnimationAgentIns = m_resultAnimationAgentObj.AddComponent<RankMatchResultAnimationAgent>();
        m_resultAnimationAgentIns.GetComponent<RankMatchResultAnimationAgent>().SetBattleCamera(battleCamera);
    }

    public ResultAnimationAgent m_resultAnimationAgent
    {
        get { return m_resultAnimationAgentIns; }
    }

    public void Destroy()
    {
        // Destroying the GameObject also destroys the agent component attached in the constructor.
        GameObject.Destroy(m_resultAnimationAgentObj);
    }
}
