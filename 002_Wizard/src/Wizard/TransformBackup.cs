/*
 * Copies a Transform's parent, local position, local scale and GameObject layer with Save, and
 * writes them back with Restore. Rotation is not captured. Calling Restore before any Save applies
 * the defaults: a null parent, zero vectors and layer 0.
 */
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// トランスフォームのバックアップ
    /// </summary>
    internal class TransformBackup
    {
        public TransformBackup()
        {
        }

        /// <summary>
        /// 親Transform
        /// </summary>
        public Transform backup_parent { get; private set; }
        /// <summary>
        /// ポジション
        /// </summary>
        public Vector3 backup_pos { get; private set; }
        /// <summary>
        /// スケール
        /// </summary>
        public Vector3 backup_scale { get; private set; }
        /// <summary>
        /// レイヤー
        /// </summary>
        public int backup_layer { get; private set; }

        /// <summary>
        /// バックアップ
        /// </summary>
        /// <param name="trans">バックアップしたいトランスフォームのインスタンス</param>
        public void Save(Transform trans)
        {
            // Stores the parent reference and the local values as they are at this moment; later
            // changes to the transform do not affect the backup.
            backup_parent = trans.parent;
            backup_pos = trans.localPosition;
            backup_scale = trans.localScale;
            backup_layer = trans.gameObject.layer;
        }

        /// <summary>
        /// 復元
        /// </summary>
        /// <param name="trans">復元したいトランスフォームのインスタンス</param>
        public void Restore(Transform trans)
        {
            // The parent is set first because changing it alters the local values; the lines after
            // it overwrite them with the saved ones.
            trans.parent = backup_parent;
            trans.localPosition = backup_pos;
            trans.localScale = backup_scale;
            trans.gameObject.layer = backup_layer;
        }
    }
}
