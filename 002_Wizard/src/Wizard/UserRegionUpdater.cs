/*
 * Compares the saved install and current region codes and, when they differ, sends a
 * RegionCodeUpdateTask before running the caller's callback. INSTALL is sent when no install code
 * is saved but a current one is; CURRENT is sent when both are saved and differ. If no current
 * code is saved, nothing is sent. On success the current code is saved as the install code, so the
 * next comparison matches.
 */
using UnityEngine;
using Cute;
using Wizard;
namespace Wizard
{
  /// <summary>
  /// ユーザーのリージョンを更新するクラス
  /// </summary>
  public class UserRegionUpdater
  {
    private RegionCodeUpdateTask _regionUpdateTask;
    private bool _isUpdateRegion = false;
    private UpdateRegionType _updateType = UpdateRegionType.INSTALL;

    public UserRegionUpdater()
    {
      _regionUpdateTask = new RegionCodeUpdateTask();
    }

    /// <summary>
    /// リージョン情報の更新を行う。
    /// </summary>
    public void UpDateRegion(System.Action callback)
    {
      string installRegionStr = PlayerPrefsWrapper.GetValue( PlayerPrefsWrapper.INSTALL_REGION_CODE);
      string currentRegionStr = PlayerPrefsWrapper.GetValue( PlayerPrefsWrapper.CURRENT_REGION_CODE);

      // Example: an empty install code with a current code set sends INSTALL (1); an install code
      // that differs from the current code sends CURRENT (0); an empty current code only runs the
      // callback.
      if (string.IsNullOrEmpty(installRegionStr) && !string.IsNullOrEmpty(currentRegionStr))
      {
        _isUpdateRegion = true;
        _updateType = UpdateRegionType.INSTALL;
      }
      else if(!string.IsNullOrEmpty(currentRegionStr) && installRegionStr != currentRegionStr)
      {
        _isUpdateRegion = true;
        _updateType = UpdateRegionType.CURRENT;
      }

      if(!_isUpdateRegion)
      {
        callback();
        return;
      }
      _regionUpdateTask.SetParameter((int)_updateType);

      UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(_regionUpdateTask,(resultCode) => 
        {
        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.INSTALL_REGION_CODE, currentRegionStr);
        callback(); }, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true, false, true));
    }

    private enum UpdateRegionType
    {
      /// <summary>
      /// These numeric values are what SetParameter passes to the region request.
      /// </summary>
      CURRENT = 0,
      INSTALL = 1,
    }
  }
}
