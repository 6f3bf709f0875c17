/*
 * Creates a fresh GameObject holding a TutorialResultAnimationAgent, hands it the battle camera at
 * construction and exposes it through the base agent type. Destroy removes the whole GameObject,
 * and the agent with it.
 */
using UnityEngine;

public class TutorialResultAnimationHandler
: IResultAnimationHandler {

    #region Fields

    private readonly GameObject m_resultAnimationAgentObj;
    private readonly TutorialResultAnimationAgent m_resultAnimationAgentIns;

    #endregion


    #region Constructors

    public TutorialResultAnimationHandler(BattleCamera battleCamera) {
        m_resultAnimationAgentObj = new GameObject();
        m_resultAnimationAgentIns = m_resultAnimationAgentObj.AddComponent<TutorialResultAnimationAgent>();
        // GetComponent returns the component just added, so the camera is set on that same agent
        // before the handler is used.
        m_resultAnimationAgentIns.GetComponent<TutorialResultAnimationAgent>().SetBattleCamera(battleCamera);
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
