/*
 * Sends ping statistics through a RealTimeNetworkAgent on a fixed schedule. StartReporter runs a
 * coroutine on that agent which calls EmitPingStat with the current category every five seconds,
 * until StopReporter stops it. The stored coroutine handle also serves as the running flag, so a
 * repeated start or stop does nothing. SetCategory takes effect on the next emit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConnectionReporter
{
    private const float PING_STAT_INTERVAL = 5.0f; // 5秒ごとにPingをだす

    private Coroutine coroutine;

    private RealTimeNetworkAgent battleAgent;

    private RealTimeNetworkAgent.EmitCategory category;

    public ConnectionReporter(RealTimeNetworkAgent agent)
    {
        this.battleAgent = agent;
    }

    public void StopReporter()
    {
        if(this.coroutine != null)
        {
            this.battleAgent.StopCoroutine(coroutine);
            this.coroutine = null;
        }
    }
    
    public void StartReporter()
    {
        if(this.coroutine == null)
        {
            // The coroutine runs on the agent's MonoBehaviour, so it also ends if that agent is
            // destroyed or its object is deactivated.
            this.coroutine = this.battleAgent.StartCoroutine(LoopCoroutine());
        }
    }

    public void SetCategory(RealTimeNetworkAgent.EmitCategory categoryType)
    {
        this.category = categoryType;
    }

    IEnumerator LoopCoroutine()
    {

        // One WaitForSeconds instance is reused on every pass of the loop.
        var secondWait = new WaitForSeconds(PING_STAT_INTERVAL);

        while (true)
        {
            // The first emit happens as soon as the reporter starts, before any wait.
            this.battleAgent.EmitPingStat(this.category);

            yield return secondWait;

        }
    }


}
