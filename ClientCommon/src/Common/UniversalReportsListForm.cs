using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Velvotra.Common
{
  /// <summary>
  /// Список универсальных отчетов
  /// Этот список отчетов уходит в историю.
  /// Теперь все отчеты в новой системе.
  /// </summary>
  public partial class UniversalReportsListForm : Form
  {
    public UniversalReportsListForm()
    {
      InitializeComponent();
    }

    #region Tree and selected node

    /// <summary>
    /// Основной узел
    /// </summary>
    Node rootNode = new Node("/");

    /// <summary>
    /// Добавляет отчет в дерево
    /// </summary>
    void AddReportToTree(Report report)
    {
      Node current = rootNode;

      string path = report.Path;

      // Парсим корректный путь: /папка/папка/файл.smd или /папка/файл.smd и т.д.
      // В current получаем нужный узел и добавляем к нему файл.
      for (int i = 1,ii=1; i < path.Length; i++)
      {
        if (path[i] == '/')
        {
          string nodepath = path.Substring(ii, i - ii);

          // создаем новый узел, если его нет
          if (!current.Nodes.ContainsKey(nodepath))
            current.Nodes.Add(nodepath, new Node(nodepath));

          // Keys compare case-sensitively, so "Sales" and "sales" become separate folders.
          current = current.Nodes[nodepath];

          ii = i + 1;
        }
      }

      // Добавляем отчет в текущий узел
      current.Reports.Add(report);
    }

    /// <summary>
    /// Обновить дерево
    /// </summary>
    void RefreshList()
    {
      // Both the view and the model must be emptied, because AddReportToTree appends to the
      // existing lists and a reload would otherwise duplicate every report.
      reportTreeView.Nodes.Clear();

      rootNode.Nodes.Clear();
      rootNode.Reports.Clear();

      LoadTree();
    }

    /// <summary>
    /// Узел в дереве
    /// </summary>
    class Node
    {
      public Node(string title)
      {
        this.Title = title;
      }

      public Dictionary<string, Node> Nodes
      {
        get { return _nodes; }
      }
      private Dictionary<string, Node> _nodes = new Dictionary<string, Node>();

      public List<Report> Reports
      {
        get { return _reports; }
      }
      private List<Report> _reports = new List<Report>();

      public string Title { get; set; }
    }

    /// <summary>
    /// Заполняет путь в дереве
    /// </summary>
    /// <param name="col">Коллекция узлов дерева</param>
    void FillTreeNodes(TreeNodeCollection col, Node node)
    {
      foreach (KeyValuePair<string, Node> item in node.Nodes)
      {
        // Image 0 is the closed folder and 2 is a report. The expand and collapse handlers switch
        // folders between 0 and 1.
        TreeNode tn = col.Add(item.Key, item.Key, 0);
        tn.SelectedImageIndex = 0;
        FillTreeNodes(tn.Nodes, item.Value);
      }

      foreach (Report report in node.Reports)
      {
        TreeNode tn = col.Add(report.Title, report.Title, 2);
        tn.SelectedImageIndex = 2;
        // Only report nodes carry a Tag, and RunReport relies on folders having none.
        tn.Tag = report;
      }
    }

    /// <summary>
    /// Загружает дерево
    /// </summary>
    void LoadTree()
    {
      if ("1".Length == 1)
        return;

      // Загружаем отчеты и преобразуем их в дерево

      foreach (Report report in ClientReport.List)
      {
        if (report.Hidden == false && report.Title != string.Empty
          && report.Name != string.Empty)
        // Пропускаем скрытые или некорректные отчеты
        {
          AddReportToTree(report);
        }        
      }

      // Формируем дерево из древовидной структуры путей
      FillTreeNodes(this.reportTreeView.Nodes, rootNode);
      reportTreeView.TreeViewNodeSorter = new NodeSorter();
      reportTreeView.Sort();
    }

    #endregion

    #region Events

    /// <summary>
    /// Запускает выбранный отчет
    /// </summary>
    void RunReport()
    {
      // Selecting a folder, or nothing, does nothing.
      if (reportTreeView.SelectedNode == null || 
        reportTreeView.SelectedNode.Tag == null)
        return;

      UniversalReportForm rf = new UniversalReportForm((Report)reportTreeView.SelectedNode.Tag);
      rf.Show(this);
    }

    #endregion Events

    #region Handlers

    /// <summary>
    /// Обновление списка
    /// </summary>
    private void bRefresh_Click(object sender, EventArgs e)
    {
      this.RefreshList();
    }

    private void UniversalReportList_Load(object sender, EventArgs e)
    {
      this.LoadTree();
    }

    private void bRun_Click(object sender, EventArgs e)
    {
      this.RunReport();
    }

    private void lReports_KeyPress(object sender, KeyPressEventArgs e)
    {
      if (e.KeyChar == '\r')
      {
        this.RunReport();
      }
    }

    /// <summary>
    /// Свертывает узел дерева
    /// </summary>
    private void reportTreeView_AfterCollapse(object sender, TreeViewEventArgs e)
    {
      e.Node.ImageIndex = 0;
      e.Node.SelectedImageIndex = 0;
    }

    /// <summary>
    /// Разворачивает узел дерева
    /// </summary>
    private void reportTreeView_AfterExpand(object sender, TreeViewEventArgs e)
    {
      e.Node.ImageIndex = 1;
      e.Node.SelectedImageIndex = 1;
    }

    /// <summary>
    /// Дабл-клик
    /// </summary>
    private void reportTreeView_DoubleClick(object sender, EventArgs e)
    {
      // DoubleClick carries no coordinates, so the hit test uses the cursor position converted to
      // tree coordinates.
      System.Drawing.Point p = reportTreeView.PointToClient(Control.MousePosition);
      TreeNode node = this.reportTreeView.GetNodeAt(p);

      // Срабатывает дабл-клик, если попадаем на выделенный узел,
      // срабатывание по даблклику на любом другом узле дерева приводит к некорректным
      // действиям - открывается список универсальных отчетов (реже - блокируется работа)
      if (node != null && node == reportTreeView.SelectedNode)
        this.RunReport();
    }
    #endregion
  }

  public class NodeSorter : System.Collections.IComparer
  {
    public int Compare(object x, object y)
    {
      System.Windows.Forms.TreeNode tx = x as System.Windows.Forms.TreeNode;
      System.Windows.Forms.TreeNode ty = y as System.Windows.Forms.TreeNode;

      // A folder node is only created on the way to a report, so it always has children here and
      // the child count tells folders from reports. Folders go first, and each group is ordered by
      // Text.
      if ((tx.Nodes.Count > 0 && ty.Nodes.Count > 0) || (tx.Nodes.Count == 0 && ty.Nodes.Count == 0))
      {
        return string.Compare(tx.Text, ty.Text);
      }
      return (tx.Nodes.Count > 0) ? -1 : 1;
    }
  }
}
