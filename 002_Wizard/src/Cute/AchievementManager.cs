/*
 * Wraps Unity's Social API for achievements: a single static callback object, stored by
 * Initialize, receives the results of unlock, progress and load requests. Unlock and progress
 * results are forwarded only if a callback has been set. Without one, the two load methods skip
 * the platform request entirely, so Initialize must run before any load.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Cute
{
    /// <summary>
    /// 実績の管理用クラス
    /// </summary>
    public static class AchievementManager
    {
        //--------------------------------------------------
        // メンバ変数
        //--------------------------------------------------

        // 実績コールバック
        private static IAchievementCallback mCallback = null;

        //--------------------------------------------------
        // Public関数
        //--------------------------------------------------

        /// <summary>
        /// 実績機能の初期化
        /// (OnLoadAchievementが呼ばれるようになります)
        /// </summary>
        public static void Initialize( IAchievementCallback callback ) {
            // Replaces any earlier callback. Passing null stops later result forwarding and makes
            // both load methods return early.
            mCallback = callback;
        }

        /// <summary>
        /// 実績表示
        /// </summary>
        public static void ShowAchievementsUI() {
            Social.ShowAchievementsUI();
        }

        /// <summary>
        /// 実績の解除
        /// (OnReleaseAchievementが呼ばれるようになります)
        /// </summary>
        public static void ReleaseAchievement( string id ) {

            // In Unity's Social API, a progress of 100.0 marks the achievement fully earned.
            // mCallback is read when the result arrives, not now, so a later Initialize redirects
            // a pending result.
            Social.ReportProgress( id, 100.0f, ( success ) =>
            {
                if ( mCallback != null )
                {
                    mCallback.OnReleaseAchievement( success );
                }
            } );
        }

        /// <summary>
        /// 実績の進行
        /// (OnProceedAchievementが呼ばれるようになります)
        /// </summary>
        public static void ProceedAchievement( string id, float value ) {
            // value is passed through unchanged as the progress percentage, so 100 unlocks the
            // achievement just as ReleaseAchievement does.
            Social.ReportProgress( id, value, ( success ) =>
            {
                if ( mCallback != null )
                {
                    mCallback.OnProceedAchievement( success );
                }
            } );
        }

        /// <summary>
        /// 実績のリセット
        /// </summary>
        public static void ResetAchievements( Action<bool> callback ) {
        }

        /// <summary>
        /// 実績のロード
        /// (OnLoadAchievementsが呼ばれるようになります)
        /// </summary>
        public static void LoadAchievements()
        {
            if ( mCallback == null )
            {
                // 必要ない様であれば処理しないように。
                return;
            }

            // The method group binds to the callback held at this moment, so replacing it
            // afterwards does not redirect this load's result.
            Social.LoadAchievements( mCallback.OnLoadAchievements );
        }

        /// <summary>
        /// 実績のロード2
        /// (OnLoadAchievementDescriptionsが呼ばれるようになります)
        /// </summary>
        public static void LoadAchievementDescriptions() {
            if ( mCallback == null )
            {
                // 必要ない様であれば処理しないように。
                return;
            }

            Social.LoadAchievementDescriptions( mCallback.OnLoadAchievementDescriptions );
        }
    }
}
