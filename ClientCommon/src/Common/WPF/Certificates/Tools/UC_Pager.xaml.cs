/*
 * Code-behind for a pager control. PagesCount, CurrentPage and IsEditable are dependency
 * properties; CurrentPage binds two-way by default and is held within 1..PagesCount by a coercion
 * callback. Changing PagesCount re-coerces CurrentPage and announces a new Pages list, and
 * changing CurrentPage also announces Pages, through the control's own PropertyChanged event.
 * Routed command handlers move to the first, previous, next or last page, and the CanExecute
 * handlers report whether moving back or forward is possible.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

namespace Velvotra.Common.WPF.Certificates.Tools
{
  /// <summary>
  /// Interaction logic for UC_Pager.xaml
  /// </summary>
  public partial class UC_Pager : UserControl, INotifyPropertyChanged
  {
    // Using a DependencyProperty as the backing store for PagesCount.  This enables animation, styling, binding, etc...
    public static readonly DependencyProperty PagesCountProperty =
        DependencyProperty.Register("PagesCount", typeof(int), typeof(UC_Pager),
            new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.AffectsRender,
				(o, e) => { ((UC_Pager)o).CoerceValue(CurrentPageProperty); ((UC_Pager)o).OnPropertyChanged("Pages"); }));

    /// <summary>
    /// A real change runs the registered callback, which re-coerces CurrentPage. For example, with
    /// CurrentPage 5, lowering PagesCount to 3 makes CurrentPage 3.
    /// </summary>
    public int PagesCount
    {
      get { return (int)GetValue(PagesCountProperty); }
      set
      {
        int oldValue = (int)GetValue(PagesCountProperty);
        if (value != oldValue)
        {
          SetValue(PagesCountProperty, value);
        }
      }
    }

    // Using a DependencyProperty as the backing store for CurrentPage.  This enables animation, styling, binding, etc...
    public static readonly DependencyProperty CurrentPageProperty =
        DependencyProperty.Register("CurrentPage", typeof(int), typeof(UC_Pager),
            new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
				(o, e) => ((UC_Pager)o).OnPropertyChanged("Pages")) { CoerceValueCallback = CoerceCurrentPage });

    /// <summary>
    /// Only writes made through this CLR property raise the "CurrentPage" notification, and they
    /// raise it even when the value is unchanged. WPF bindings call SetValue directly and so skip
    /// it.
    /// </summary>
    public int CurrentPage
    {
      get { return (int)GetValue(CurrentPageProperty); }
      set
      {
        int oldValue = (int)GetValue(CurrentPageProperty);
        if (value != oldValue)
        {
          SetValue(CurrentPageProperty, value);
        }
        OnPropertyChanged("CurrentPage");
      }
    }

    // Using a DependencyProperty as the backing store for IsEditable.  This enables animation, styling, binding, etc...
    public static readonly DependencyProperty IsEditableProperty =
        DependencyProperty.Register("IsEditable", typeof(bool), typeof(UC_Pager),
            new FrameworkPropertyMetadata(false));

    public bool IsEditable
    {
      get { return (bool)GetValue(IsEditableProperty); }
      set { SetValue(IsEditableProperty, value); }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Clamps a requested page into 1..PagesCount: with PagesCount 4, a value of 7 becomes 4 and 0
    /// becomes 1. The upper bound is checked first, so with PagesCount 0 a value of 3 yields 0.
    /// </summary>
    public static object CoerceCurrentPage(DependencyObject d, object val)
    {
      UC_Pager item = (UC_Pager)d;

      if ((int)val > item.PagesCount)
      {
        return item.PagesCount;
      }
      else if ((int)val < 1)
      {
        return 1;
      }
      else
      {
        return val;
      }

    }

    /// <summary>
    /// Built anew on each read as 1..PagesCount, so PagesCount 3 gives {1, 2, 3} and PagesCount 0
    /// gives an empty array.
    /// </summary>
    public int[] Pages
    {
      get
      {
        int count = PagesCount;
        int[] result = new int[count];
        for (int index = 0; index < count; index++)
        {
          result[index] = index + 1;
        }
        return result;
      }
    }

    public UC_Pager()
    {
      InitializeComponent();
    }

    private void OnPropertyChanged(string name)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }

    private void FirstPageCommand(object sender, ExecutedRoutedEventArgs e)
    {
      this.CurrentPage = 1;
    }

    private void BackPageCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      // True only when the current page is past page 1.
      e.CanExecute = this.CurrentPage > 1;
    }

    private void LastPageCommand(object sender, ExecutedRoutedEventArgs e)
    {
      this.CurrentPage = this.PagesCount;
    }

    private void ForwardPageCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = this.CurrentPage < this.PagesCount;
    }

    private void NextPageCommand(object sender, ExecutedRoutedEventArgs e)
    {
      // No bound check is needed here, because coercion clamps CurrentPage + 1 to PagesCount.
      this.CurrentPage = this.CurrentPage + 1;
    }

    private void PrevPageCommand(object sender, ExecutedRoutedEventArgs e)
    {
      this.CurrentPage = this.CurrentPage - 1;
    }
  }

  /// <summary>
  /// Routed commands for the pager. Each one uses its own name as both its text and its name, with
  /// PagerCommands as owner type.
  /// </summary>
  public static class PagerCommands
  {
    public static readonly RoutedUICommand LastPage = new RoutedUICommand("LastPage", "LastPage", typeof(PagerCommands));
    public static readonly RoutedUICommand PrevPage = new RoutedUICommand("PrevPage", "PrevPage", typeof(PagerCommands));
    public static readonly RoutedUICommand NextPage = new RoutedUICommand("NextPage", "NextPage", typeof(PagerCommands));
    public static readonly RoutedUICommand FirstPage = new RoutedUICommand("FirstPage", "FirstPage", typeof(PagerCommands));
  }

}
