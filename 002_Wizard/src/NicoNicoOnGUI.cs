/*
 * Unity component whose OnGUI hook is empty, so it draws nothing.
 */
using UnityEngine;

public class NicoNicoOnGUI : MonoBehaviour
{
    void OnGUI()
    {
    }
}
