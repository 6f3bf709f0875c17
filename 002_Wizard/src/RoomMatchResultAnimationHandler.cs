/*
 * Creates an unnamed GameObject holding a RoomMatchResultAnimationAgent and gives the agent the
 * battle camera. The handler interface sees the agent only as a ResultAnimationAgent, and Destroy
 * removes the object.
 */
using UnityEngine;

public class RoomMatchResultAnimationHandler : IResultAnimationHandler
{
    private readonly GameObject m_resultAnimationAgentObj;
    private readonly RoomMatchResultAnimationAgent m_resultAnimationAgentIns;

    public RoomMatchResultAnimationHandler(BattleCamera battleCamera)
    {
        m_resultAnimationAgentObj = new GameObject();
        m_resultAnimationAgentIns = m_resultAnimationAgentObj.AddComponent<RoomMatchResultAnimationAgent>();
        m_resultAnimationAgentIns.GetComponent<RoomMatchResultAnimationAgent>().SetBattleCamera(battleCamera);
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
