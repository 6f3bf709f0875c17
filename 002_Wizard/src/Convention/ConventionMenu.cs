/*
 * An empty menu behaviour, plus a static convention-mode flag and a card-count constant.
 */
using UnityEngine;

namespace Convention {
  public class ConventionMenu : MonoBehaviour {

  }

  public class Offline {
    public const int CARD_NUMBER_OF_POSSESSION = 3;
    public static bool IsConventionMode {get; set;}
  }
}
