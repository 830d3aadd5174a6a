using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Core;
using Velvotra.Messages.Entities.MEF;
using Velvotra.Messages.Votings;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Голосование по критериям оценки: конкурс, заседание и голосующие члены комиссии (из Wnd_VoitingResultsEdit).
    /// </summary>
    public class Wnd_EvalutionCriteria : DXWindow
    {
        public readonly UC_EvalutionCriteria ucEvalutionCriteria = new UC_EvalutionCriteria();

        public Wnd_EvalutionCriteria()
        {
            Title = "Голосование по критериям оценки";
            Width = 600;
            Height = 400;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Content = ucEvalutionCriteria;
        }
    }

    /// <summary>
    /// Оценка заявок по критериям: оценки членов комиссии по критериям предложений (LotEvalutionCriteriasData),
    /// загружаются и сохраняются. Стоит в окне результатов голосования (заседание и голосующие члены комиссии) и, как
    /// CompetiotionOrdersLibrary.UserControls.UC_EvalutionCriteria, в окне критериев оценки расширений конкурсов
    /// (часть заседания и этап). Без XAML: наследник из другой сборки не загрузил бы его разметку.
    /// </summary>
    public class UC_EvalutionCriteria : UserControl
    {
        private readonly DataGrid _dgMarks = new DataGrid { AutoGenerateColumns = false, CanUserAddRows = false, CanUserDeleteRows = false, Margin = new Thickness(5) };
        private LotEvalutionCriteriasData _data;

        public int CompetitionId { get; set; }

        public int SessionId { get; set; }

        /// <summary>
        /// Часть заседания (EvalutionCriteriaMode расширений).
        /// </summary>
        public int SessionPart { get; set; }

        public int Stage { get; set; }

        /// <summary>
        /// Голосующие члены комиссии; не заданы - показываются оценки всех членов комиссии.
        /// </summary>
        public List<ComissionMember> Members { get; set; }

        public UC_EvalutionCriteria()
        {
            AddColumn("Лот", "Lot.LotNumber");
            AddColumn("Критерий", "CriteriaName");
            AddColumn("Критерий предложения", "Voting.OfferCriteriaId");
            AddColumn("Член комиссии", "MemberName");
            _dgMarks.Columns.Add(new DataGridTextColumn { Header = "Оценка", Binding = new Binding("Mark") });
            var btnSaveMarks = new Button { Content = "Сохранить оценки", Width = 130, Margin = new Thickness(10, 0, 0, 0) };
            btnSaveMarks.Click += btnSaveMarks_OnClick;
            var header = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(5) };
            header.Children.Add(new TextBlock { Text = "Оценка заявок по критериям", FontWeight = FontWeights.Bold, VerticalAlignment = VerticalAlignment.Center });
            header.Children.Add(btnSaveMarks);
            var panel = new DockPanel();
            DockPanel.SetDock(header, Dock.Top);
            panel.Children.Add(header);
            panel.Children.Add(_dgMarks);
            Content = panel;
            Loaded += UC_EvalutionCriteria_OnLoaded;
        }

        private void AddColumn(string header, string path)
        {
            _dgMarks.Columns.Add(new DataGridTextColumn { Header = header, Binding = new Binding(path), IsReadOnly = true });
        }

        private void UC_EvalutionCriteria_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_data != null || DesignerProperties.GetIsInDesignMode(this))
                return;
            try
            {
                LoadData();
            }
            catch (Exception ex)
            {
                DXMessageBox.Show(ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void LoadData()
        {
            _data = ServerProxyCommon.Instance.GetLotEvalutionCriteriasData(CompetitionId, SessionId, SessionPart, Stage);
            _dgMarks.ItemsSource = CriteriaMark.Create(_data, Members);
        }

        private void btnSaveMarks_OnClick(object sender, RoutedEventArgs e)
        {
            if (_data == null)
                return;
            _dgMarks.CommitEdit(DataGridEditingUnit.Row, true);
            ServerProxyCommon.Instance.SaveLotEvalutionCriteriasData(CompetitionId, SessionId, SessionPart, Stage, _data);
            LoadData();
        }
    }

    /// <summary>
    /// Оценка члена комиссии по критерию предложения - строка таблицы UC_EvalutionCriteria.
    /// </summary>
    public class CriteriaMark
    {
        // колонки строки критерия (CriteriasCollection)
        private const string CriteriaIdField = "CriteriaId";
        private const string ParentField = "Parent";
        private const string CriteriaNameField = "CriteriaName";
        private const string CriteriaTypeField = "CriteriaType";

        public LotCriteriasData Lot { get; }

        public CriteriasCollection Criteria { get; }

        public LotCriteriaMarkVoting Voting { get; }

        public string MemberName { get; }

        public object CriteriaName => Criteria.GetValue(CriteriaNameField);

        /// <summary>
        /// Изменённая сохранённая оценка уходит на сервер как изменённая.
        /// </summary>
        public decimal Mark
        {
            get { return Voting.Mark; }
            set
            {
                Voting.Mark = value;
                if (Voting.State == UnitState.Unchanged)
                    Voting.State = UnitState.Changed;
            }
        }

        private CriteriaMark(LotCriteriasData lot, CriteriasCollection criteria, LotCriteriaMarkVoting voting, string memberName)
        {
            Lot = lot;
            Criteria = criteria;
            Voting = voting;
            MemberName = memberName;
        }

        /// <summary>
        /// Оценки по критериям, которые комиссия может оценивать (как в OfferMark): критерий без дочерних критериев,
        /// тип которого допускает оценку комиссии; заданы члены комиссии - только их оценки.
        /// </summary>
        public static List<CriteriaMark> Create(LotEvalutionCriteriasData data, List<ComissionMember> members)
        {
            data.KeyFieldName = CriteriaIdField;
            data.ParentFieldName = ParentField;
            return (from lot in data
                    from criteria in lot.CriteriaCollection
                    where lot.CriteriaCollection.All(child => !Equals(child.ParentValue, criteria.KeyValue))
                          && Criterias.AllowComissionMark(Convert.ToString(criteria.GetValue(CriteriaTypeField)))
                    from voting in criteria.LotCriteriaMarkVotings
                    let member = members?.Find(item => item.Id == voting.CompetitionWorkGroupId)
                    where members == null || member != null
                    select new CriteriaMark(lot, criteria, voting, member?.Name ?? voting.CompetitionWorkGroupId.ToString())).ToList();
        }
    }
}
