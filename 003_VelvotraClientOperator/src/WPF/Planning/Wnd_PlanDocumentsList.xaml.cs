using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Messages;
using Velvotra.Messages.Entities.Plan;

namespace Velvotra.Client.Operator.WPF.Planning
{
    /// <summary>
    /// Документы строки плана-графика: показывает копию списка, удаление помечает документ; ОК возвращает список вызывающему.
    /// </summary>
    public partial class Wnd_PlanDocumentsList : DXWindow
    {
        public bool AllowEdit { get; set; }
        public List<PlanDocument> PlanDocuments { get; set; }
        public List<MyItems> PlanDocumentsType { get; set; }
        public int PlanPosId { get; set; }

        public Wnd_PlanDocumentsList()
        {
            InitializeComponent();
            Loaded += (s, e) =>
            {
                btnDelete.IsEnabled = AllowEdit;
                foreach (var doc in PlanDocuments.Where(d => string.IsNullOrEmpty(d.DocumentTypeName)))
                    doc.DocumentTypeName = PlanDocumentsType?.FirstOrDefault(t => t.Id == doc.DocTypeId)?.Name;
                gcDocuments.ItemsSource = PlanDocuments.Where(d => !d.IsDeleted).ToList();
            };
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (gcDocuments.SelectedItem is PlanDocument doc)
            {
                doc.Delete();
                gcDocuments.ItemsSource = PlanDocuments.Where(d => !d.IsDeleted).ToList();
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
