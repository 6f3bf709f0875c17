/*
 * Creates a fresh GameObject holding a StoryResultAnimationAgent, hands it the battle camera at
 * construction and exposes it through the base agent type. Destroy removes the whole GameObject,
 * and the agent with it.
 */
using UnityEngine;

public class StoryResultAnimationHandler
: IResultAnimationHandler {

    #region Fields

    private readonly GameObject m_resultAnimationAgentObj;
    private readonly StoryResultAnimationAgent m_resultAnimationAgentIns;

    #endregion


    #region Constructors

    public StoryResultAnimationHandler(BattleCamera battleCamera) {
        m_resultAnimationAgentObj = new GameObject();
        m_resultAnimationAgentIns = m_resultAnimationAgentObj.AddComponent<StoryResultAnimationAgent>();
        // GetComponent returns the component added on the line above, so the camera is set on that
        // same agent.
        m_resultAnimationAgentIns.GetComponent<StoryResultAnimationAgent>().SetBattleCamera(battleCamera);
    }

    #endregion


    #region Properties

    public ResultAnimationAgent m_resultAnimationAgent {
        get { return m_resultAnimationAgentIns; }
    }

    #endregion


    #region Methods

    public void Destroy() {
        UnityEngine.Object.Destroy(m_resultAnimationAgentObj);
    }

    #endregion

    #region Structs, Enums

    #endregion
}
