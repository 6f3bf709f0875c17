/*
 * Loads a group of asset files when played. It ends only when the loader reports that the whole
 * group is done.
 */
namespace Wizard.Battle.View.Vfx
{
    using System.Collections.Generic;
    using System.Linq;

    public class AssetloadVfx : VfxBase
    {
        private readonly IEnumerable<string> m_fileFullPaths;

        public AssetloadVfx(IEnumerable<string> fileFullPaths)
        {
            m_fileFullPaths = fileFullPaths;
        }

        public override void Play()
        {
            base.Play();
            // The paths are copied into a list at Play time, so they are enumerated when the step
            // plays rather than when it is built.
            Cute.Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupAsync(m_fileFullPaths.ToList(), () =>
            {
                this.IsEnd = true;
            }, true);
        }
    }
}
