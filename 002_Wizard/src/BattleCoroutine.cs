/*
 * Lazily created singleton that runs coroutines on a MonoBehaviour taken from an instantiated
 * prefab, so code without its own component can start and stop them. Each GetInstance call
 * recreates the host if Unity reports it destroyed, and destroying the host also ends every
 * coroutine it was running.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BattleCoroutine
{
    private static MonoBehaviour _coroutineObject;

    private static BattleCoroutine m_instance = null;
    public static BattleCoroutine GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new BattleCoroutine();
        }

        if (_coroutineObject == null)
        {
            GameObject go = GameObject.Instantiate(Resources.Load("Prefab/Game/_BattleCoroutine")) as GameObject;
            if (null != go)
            {
                // GetComponent<MonoBehaviour> returns the first MonoBehaviour on the prefab root,
                // and every call below goes through it.
                _coroutineObject = go.GetComponent<MonoBehaviour>();
            }
        }

        return m_instance;
    }


    public Coroutine StartCoroutine(IEnumerator enumerator)
    {
        return _coroutineObject.StartCoroutine(enumerator);
    }

    /// <summary>
    /// 全てのコルーチンを終了
    /// </summary>
    public void StopAllCoroutines()
    {
        _coroutineObject.StopAllCoroutines();
    }
    /// <summary>
    /// コルーチン停止
    /// </summary>
    /// <param name="enumerator"></param>
    public void StopCoroutine(IEnumerator enumerator)
    {
        // A null handle is ignored rather than passed on to Unity.
        if (enumerator != null)
        {
            _coroutineObject.StopCoroutine(enumerator);
        }
    }

    public void StopCoroutine(Coroutine enumerator)
    {
        if (enumerator != null)
        {
            _coroutineObject.StopCoroutine(enumerator);
        }
    }

}
