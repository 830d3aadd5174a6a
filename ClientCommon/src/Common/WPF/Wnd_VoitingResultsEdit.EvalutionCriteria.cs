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
    /// Оценка заявок по критериям: голоса членов комиссии по критериям лотов в ячейках заявок (LotEvalutionCriteriasData),
    /// загружаются и сохраняются. Стоит в окне результатов голосования (заседание и голосующие члены комиссии) и, как
    /// CompetiotionOrdersLibrary.UserControls.UC_EvalutionCriteria, в окне критериев оценки расширений конкурсов
    /// (часть заседания и этап). Без XAML: наследник из другой сборки не загрузил бы его разметку.
    /// </summary>
    public class UC_EvalutionCriteria : UserControl
    {
        private readonly DataGrid _dgMarks = new DataGrid { AutoGenerateColumns = false, CanUserAddRows = false, CanUserDeleteRows = false, Margin = new Thickness(5) };
        private CriteriaMarks _marks;

        public int CompetitionId { get; set; }

        public int SessionId { get; set; }

        /// <summary>
        /// Часть заседания (EvalutionCriteriaMode расширений).
        /// </summary>
        public int SessionPart { get; set; }

        public int Stage { get; set; }

        /// <summary>
        /// Голосующие члены комиссии; не заданы - показываются голоса членов комиссии, которые уже есть в ячейках.
        /// </summary>
        public List<ComissionMember> Members { get; set; }

        public UC_EvalutionCriteria()
        {
            AddColumn("Лот", "Lot.LotNumber");
            AddColumn("Критерий", "CriteriaName");
            // колонки голосов идут за колонками лота и критерия
            _dgMarks.BeginningEdit += (sender, e) => e.Cancel = !((CriteriaMark)e.Row.Item).CanEdit(_dgMarks.Columns.IndexOf(e.Column) - 2);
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
            if (_marks != null || DesignerProperties.GetIsInDesignMode(this))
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

        /// <summary>
        /// После колонок лота и критерия - колонка на голос каждого члена комиссии в каждой заявке.
        /// </summary>
        private void LoadData()
        {
            _marks = new CriteriaMarks(ServerProxyCommon.Instance.GetLotEvalutionCriteriasData(CompetitionId, SessionId, SessionPart, Stage), Members);
            for (int i = 0; i < _marks.Columns.Count; i++)
                _dgMarks.Columns.Add(new DataGridTextColumn { Header = _marks.Columns[i].Header, Binding = new Binding("[" + i + "]") });
            _dgMarks.ItemsSource = _marks;
        }

        private void btnSaveMarks_OnClick(object sender, RoutedEventArgs e)
        {
            if (_marks == null)
                return;
            _dgMarks.CommitEdit(DataGridEditingUnit.Row, true);
            try
            {
                _marks.Save(CompetitionId, SessionId, SessionPart, Stage);
            }
            catch (Exception ex)
            {
                DXMessageBox.Show(ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }

    /// <summary>
    /// Колонка таблицы UC_EvalutionCriteria: голос члена комиссии в ячейке заявки.
    /// </summary>
    public class CriteriaMarkColumn
    {
        public int CandidateId { get; }

        public string MemberId { get; }

        /// <summary>
        /// Участник и номер конверта заявки, под ними член комиссии.
        /// </summary>
        public string Header { get; }

        public CriteriaMarkColumn(int candidateId, string memberId, string header)
        {
            CandidateId = candidateId;
            MemberId = memberId;
            Header = header;
        }
    }

    /// <summary>
    /// Критерий лота - строка таблицы UC_EvalutionCriteria: голоса членов комиссии в ячейках заявок (CriteriaMarkValues).
    /// </summary>
    public class CriteriaMark
    {
        // колонка строки критерия (CriteriasCollection)
        private const string CriteriaNameField = "CriteriaName";

        private readonly bool _allowMark;
        private readonly List<CriteriaMarkColumn> _columns;

        public LotCriteriasData Lot { get; }

        public CriteriasCollection Criteria { get; }

        public object CriteriaName => Criteria.GetValue(CriteriaNameField);

        /// <summary>
        /// Голос в колонке column; заявка без ячейки в строке - пусто.
        /// </summary>
        public string this[int column]
        {
            get { return Cell(column)?.GetValue(_columns[column].MemberId); }
            set
            {
                // голос, которого в ячейке нет, добавляется (Added), есть - меняется
                var cell = Cell(column);
                cell.SetValue(_columns[column].MemberId, value);
                cell.CommissionVotings[_columns[column].MemberId] = value;
            }
        }

        public CriteriaMark(LotCriteriasData lot, CriteriasCollection criteria, bool allowMark, List<CriteriaMarkColumn> columns)
        {
            Lot = lot;
            Criteria = criteria;
            _allowMark = allowMark;
            _columns = columns;
        }

        /// <summary>
        /// Голос правится, где критерий комиссия оценивает и у заявки есть ячейка в строке.
        /// </summary>
        public bool CanEdit(int column)
        {
            return _allowMark && Cell(column) != null;
        }

        private CriteriaMarkValues Cell(int column)
        {
            return Criteria.GetValue(_columns[column].CandidateId.ToString()) as CriteriaMarkValues;
        }
    }

    /// <summary>
    /// Строки и колонки UC_EvalutionCriteria: строка на каждый критерий каждого лота, колонка на голос каждого члена
    /// комиссии в каждой заявке (HeaderKeys).
    /// </summary>
    public class CriteriaMarks : List<CriteriaMark>
    {
        // колонки строки критерия (CriteriasCollection), по которым строится дерево критериев
        private const string CriteriaIdField = "CriteriaId";
        private const string ParentField = "Parent";
        private const string CriteriaTypeField = "CriteriaType";

        private readonly LotEvalutionCriteriasData _data;

        public List<CriteriaMarkColumn> Columns { get; } = new List<CriteriaMarkColumn>();

        /// <summary>
        /// Заданы голосующие члены комиссии - их голоса готовятся в ячейках (PrepareCommissionVotings) и показываются;
        /// не заданы - показываются члены комиссии, чьи голоса уже есть в ячейках. Голос правится, как в OfferMark, на
        /// критерии без дочерних критериев, тип которого допускает оценку комиссии.
        /// </summary>
        public CriteriaMarks(LotEvalutionCriteriasData data, List<ComissionMember> members)
        {
            _data = data;
            data.KeyFieldName = CriteriaIdField;
            data.ParentFieldName = ParentField;
            foreach (var cell in Cells())
                cell.PrepareCommissionVotings(members);
            var memberNames = members?.ToDictionary(member => member.Id.ToString(), member => member.Name)
                              ?? Cells().SelectMany(cell => cell.CommissionVotings.Keys).Distinct().ToDictionary(id => id);
            foreach (var candidateId in data.HeaderKeys)
                foreach (var member in memberNames)
                    Columns.Add(new CriteriaMarkColumn(candidateId, member.Key, data.GetCandidateInfoCollection(candidateId) + ", № "
                                                                               + data.GetCandidateCompCoverCollection(candidateId) + "\n" + member.Value));
            foreach (var lot in data)
                foreach (var criteria in lot.CriteriaCollection)
                    Add(new CriteriaMark(lot, criteria, lot.CriteriaCollection.All(child => !Equals(child.ParentValue, criteria.KeyValue))
                                                        && Criterias.AllowComissionMark(Convert.ToString(criteria.GetValue(CriteriaTypeField))), Columns));
        }

        /// <summary>
        /// Голоса уходят на сервер (SaveLotEvalutionCriteriasData) и становятся сохранёнными (ApplyChanges).
        /// </summary>
        public void Save(int competitionId, int sessionId, int sessionPart, int stage)
        {
            ServerProxyCommon.Instance.SaveLotEvalutionCriteriasData(competitionId, sessionId, sessionPart, stage, _data);
            foreach (var cell in Cells())
                cell.ApplyChanges();
        }

        private IEnumerable<CriteriaMarkValues> Cells()
        {
            return (from lot in _data
                    from criteria in lot.CriteriaCollection
                    from column in criteria.Columns
                    select criteria.GetValue(column)).OfType<CriteriaMarkValues>();
        }
    }
}
