using DevExpress.Xpf.Grid;

namespace Velvotra.Common.WPF.Tools.InternalControls
{
    /// <summary>
    /// Реестр с подчинённым гридом (строки основного грида раскрываются в детальные)
    /// </summary>
    public class DetailCustomUserControl : CustomUserControl
    {
        public DetailCustomUserControl()
        {
        }

        public DetailCustomUserControl(string registerName) : base(registerName)
        {
        }

        /// <summary>
        /// Подчинённый грид; null - реестр без детализации
        /// </summary>
        public virtual GridControl dgDetail => null;

        /// <summary>
        /// Имя реестра подчинённого грида в параметрах реестров
        /// </summary>
        protected virtual string synchronizeDetailColumnsParametrName => null;

        /// <summary>
        /// Работа идёт в основном гриде
        /// </summary>
        public bool IsMain { get; set; } = true;

        /// <summary>
        /// Работа идёт в подчинённом гриде
        /// </summary>
        public bool IsDetail { get; set; }

        /// <summary>
        /// Выбранная строка подчинённого грида
        /// </summary>
        public object SelectedDetailRow { get; set; }

        /// <summary>
        /// Убирает колонки и данные основного и подчинённого гридов (перед сменой реестра)
        /// </summary>
        protected void ClearGrids()
        {
            foreach (var grid in new[] { dgMain, dgDetail })
            {
                if (grid == null)
                    continue;
                grid.ItemsSource = null;
                grid.Columns.Clear();
            }
        }

        protected override void SynchronizeColumnData()
        {
            base.SynchronizeColumnData();
            SynchronizeGridColumns(dgDetail, synchronizeDetailColumnsParametrName);
        }

        protected override void SaveParams(string fileName)
        {
            base.SaveParams(fileName);
            if (dgDetail != null && !string.IsNullOrEmpty(fileName))
                Utils.SaveGridParams(dgDetail, fileName + "Detail", SelectedAuthorizedAgencyId);
        }

        protected override void LoadGridParams(string fileName)
        {
            base.LoadGridParams(fileName);
            if (dgDetail != null && !string.IsNullOrEmpty(fileName))
                Utils.LoadGridParams(dgDetail, fileName + "Detail", SelectedAuthorizedAgencyId);
        }
    }
}
