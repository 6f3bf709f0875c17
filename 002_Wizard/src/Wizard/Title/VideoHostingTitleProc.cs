/*
 * A title step that shows a privacy dialog when recording or publishing was left on or was
 * auto-stopped or auto-paused, and clears those saved flags; otherwise it finishes at once.
 * Recording takes priority, so if both apply only the recording branch runs. IsFinished becomes
 * true only when that dialog closes through _OnClose, and the step never reports a cancel.
 */
using Cute;
using UnityEngine;

namespace Wizard.Title
{
  public class VideoHostingTitleProc : Wizard.Title.ITitleProc
  {
    public VideoHostingTitleProc()
    {
    }
    public bool IsFinished
    {
      get;
      private set;
    }

    public bool IsCanceled
    {
      get
      {
        return false;
      }
    }

    public void Start()
    {
      if( (VideoHostingUtil.IsAutoStopRecording() == true) ||
          (VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.IsRecording) == true))

      {
        VideoHostingUtil.CreateDialogPrivacyAutoStopRecordingTitle( this._OnClose );
        VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.AutoStopRecording, false); 
        VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.IsRecording, false); 
        // Record mode is re-enabled and the title HUD is created, with a request that the HUD
        // initialise itself from system state; the publishing branch does the same for publish
        // mode.
        VideoHostingUtil.SetRecordModeEnable(true);
        VideoHostingUtil.CheckAndCreateHUD(VideoHostingUtil.HUDScene.Title);
        UIManager.GetInstance().GetVideoHostingHUD().SetReqInitFromSystem(true);
      }
      else if( (VideoHostingUtil.IsAutoPausePublishing() == true) ||
                (VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.IsPublishing) == true ))
      {
        VideoHostingUtil.CreateDialogPrivacyAutoPausePublishingTitle( this._OnClose );
        VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.AutoPausePublishing, false); 
        VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.IsPublishing, false); 
        
        VideoHostingUtil.SetPublishModeEnable(true);
        VideoHostingUtil.CheckAndCreateHUD(VideoHostingUtil.HUDScene.Title);
        UIManager.GetInstance().GetVideoHostingHUD().SetReqInitFromSystem(true);
      }
      else
      {
        this.IsFinished = true;
      }
    }

    private void _OnClose()
    {
      this.IsFinished = true;
    }
  }
}
