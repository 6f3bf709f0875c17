/*
 * Shows or hides the serialized _officialUserIconSprite by setting its GameObject active or
 * inactive.
 */
using System;
using Wizard;

namespace Wizard
{
  public class BattleStartUserPanel : UnityEngine.MonoBehaviour {
    #region Fields
    [UnityEngine.SerializeField]
    UISprite _officialUserIconSprite;
    #endregion

    #region public methods
    public void SetActiveOfficialUserIconSprite(Boolean isActive)
    {
      _officialUserIconSprite.gameObject.SetActive(isActive);
    }
    #endregion
  }
}
