namespace Wizard.Dialog.Setting
{
    using UnityEngine;

    /// <summary>
    /// Item の項目がグリッドの場合
    /// グリッドに配置されたオブジェクトが動的に動く仕組みであるため記載はしない
    /// </summary>
    public class ItemGrid : Item
    {
        [SerializeField]
        private UIGrid _grid;

        /// <summary>
        /// UIGrid を取得する
        /// </summary>
        public UIGrid GetUIGrid()
        {
            return _grid;
        }

        /// <summary>
        /// Arrangement を指定
        /// </summary>
        /// <seealso cref="UIGrid.Arrangement"/>
        /// <param name="arrangement">Arrangement</param>
        public void SetArangement(UIGrid.Arrangement arrangement)
        {
            // Only the value is stored; nothing here calls Reposition, so the layout changes only
            // when the grid next repositions.
            _grid.arrangement = arrangement;
        }

        /// <summary>
        /// Arrangement を取得する
        /// </summary>
        /// <seealso cref="UIGrid.Arrangement"/>
        public UIGrid.Arrangement GetArrangement()
        {
            return _grid.arrangement;
        }

        /// <summary>
        /// CellWidth を指定
        /// </summary>
        /// <param name="width">グリッド横幅</param>
        public void SetCellWidth(float width)
        {
            // Like the arrangement, this changes no child positions by itself.
            _grid.cellWidth = width;
        }

        /// <summary>
        /// CellWidth を取得
        /// </summary>
        public float GetCellWidth()
        {
            return _grid.cellWidth;
        }

        /// <summary>
        /// CellHeight を指定
        /// </summary>
        /// <param name="height">グリッド高さ</param>
        public void SetCellHeight(float height)
        {
            _grid.cellHeight = height;
        }

        /// <summary>
        /// CellHeight を取得
        /// </summary>
        public float GetCellHeight()
        {
            return _grid.cellHeight;
        }

        /// <summary>
        /// グリッドなのでイベントは何も存在しない
        /// </summary>
        public override void AddChangeCallback(EventDelegate.Callback callback) { }

        /// <summary>
        /// グリッドなので区切り線は何も存在しない
        /// </summary>
        public override void SetActive_SeparatorLine(bool isActive) { }
    }
}
