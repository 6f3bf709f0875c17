/*
 * An empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;

namespace Convention {
  public class FreeConvention : MonoBehaviour {

  }
}
