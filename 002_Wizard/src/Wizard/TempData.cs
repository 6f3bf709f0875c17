/*
 * Declares TempData as an empty subclass of SingletonMonoBehaviour that adds no members.
 */
using UnityEngine;

namespace Wizard
{
    public class TempData : SingletonMonoBehaviour<TempData>
    {

    }
}
