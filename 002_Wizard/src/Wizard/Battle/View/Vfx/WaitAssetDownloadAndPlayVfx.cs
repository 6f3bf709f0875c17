/*
 * Waits for the given asset files to finish loading, then plays the animation returned by
 * getMainVfx.
 */
namespace Wizard.Battle.View.Vfx
{
    using System;
    using System.Collections.Generic;

    public class WaitAssetDownloadAndPlayVfx : VfxWithLoading
    {
        public WaitAssetDownloadAndPlayVfx(IEnumerable<string> fileFullPaths, Func<VfxBase> getMainVfx) : base(new AssetloadVfx(fileFullPaths), getMainVfx)
        {
        }
    }
}
