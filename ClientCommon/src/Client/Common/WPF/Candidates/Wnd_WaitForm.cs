/*
 * Builds in code a borderless, transparent, topmost window that sits centred on its owner and
 * shows a DevExpress WaitIndicator. The indicator's content template holds a fixed caption and a
 * second TextBlock bound to this window's Text property. That TextBlock gets the window as its
 * DataContext when it loads, so assigning Text updates it through PropertyChanged. A WinForms
 * timer clears Topmost after two seconds, and closing the window stops and disposes the timer.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Markup;
using System.Windows.Media;

namespace Velvotra.Client.Common.WPF.Candidates
{
  public class Wnd_WaitForm : Window, INotifyPropertyChanged
    {
    public event PropertyChangedEventHandler PropertyChanged;
    protected virtual void OnPropertyChanged (string propertyName = null)
      {
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null)
        handler (this, new PropertyChangedEventArgs (propertyName));
      }

    /// <summary>
    /// Public so callers can add elements to the template's grid; a FrameworkElementFactory cannot
    /// be changed once its template is sealed on first use.
    /// </summary>
    public FrameworkElementFactory mgrid;
    /// <summary>
    /// A WinForms timer raises Tick on the thread that started it, so the handler can set Topmost
    /// without a dispatcher call.
    /// </summary>
    private Timer tmr = new System.Windows.Forms.Timer ();
    /// <summary>
    /// Text shown in the bound TextBlock until a caller assigns Text.
    /// </summary>
    private string _text = "Загрузка...";

    public Wnd_WaitForm ()
      {
      WindowStartupLocation = WindowStartupLocation.CenterOwner;
      SizeToContent = SizeToContent.WidthAndHeight;
      WindowStyle = WindowStyle.None;
      ResizeMode = ResizeMode.NoResize;
      AllowsTransparency = true;
      Background = Brushes.Transparent;
      ShowInTaskbar = false;
      Topmost = true;

      MinHeight = 107;
      MinWidth = 504;
      
      RenderOptions.SetBitmapScalingMode (this, BitmapScalingMode.NearestNeighbor);
      DevExpress.Xpf.Core.WaitIndicator waitIndicator = new DevExpress.Xpf.Core.WaitIndicator () { DeferedVisibility = true };
      TextOptions.SetTextHintingMode (waitIndicator, TextHintingMode.Animated);
      DataTemplate dataTemplate = new DataTemplate ();
      // The template's element tree is a StackPanel holding the grid, which holds a vertically
      // centred panel with the caption and the bound text.
      dataTemplate.VisualTree = new FrameworkElementFactory (typeof (System.Windows.Controls.StackPanel));

      mgrid = new FrameworkElementFactory (typeof (System.Windows.Controls.Grid));
      FrameworkElementFactory panel = new FrameworkElementFactory (typeof (System.Windows.Controls.StackPanel));
      panel.SetValue (System.Windows.Controls.StackPanel.VerticalAlignmentProperty, VerticalAlignment.Center);
      FrameworkElementFactory description = new FrameworkElementFactory (typeof (System.Windows.Controls.TextBlock));
      description.SetValue (System.Windows.Controls.TextBlock.TextProperty, "Пожалуйста, ожидайте");
      description.SetValue (System.Windows.Controls.TextBlock.FontFamilyProperty, new FontFamily ("Microsoft Sans Serif"));
      description.SetValue (System.Windows.Controls.TextBlock.FontSizeProperty, 16d);
      description.SetValue (System.Windows.Controls.TextBlock.FontWeightProperty, FontWeights.Thin);
      description.SetValue (System.Windows.Controls.TextBlock.LineStackingStrategyProperty, LineStackingStrategy.BlockLineHeight);
      panel.AppendChild (description);
      FrameworkElementFactory ftext = new FrameworkElementFactory (typeof (System.Windows.Controls.TextBlock));
      // The binding below names no source, so it resolves against DataContext; txtloaded sets that
      // to this window.
      ftext.AddHandler (System.Windows.Controls.TextBlock.LoadedEvent, new RoutedEventHandler (txtloaded));
      ftext.SetBinding (System.Windows.Controls.TextBlock.TextProperty, new System.Windows.Data.Binding ("Text"));
      panel.AppendChild (ftext);
      mgrid.AppendChild (panel);
      dataTemplate.VisualTree.AppendChild (mgrid);
      waitIndicator.ContentTemplate = dataTemplate;
      this.Content = waitIndicator;
      Closing += Wnd_WaitForm_Closing;
      tmr.Interval = 2000;
      // The handler stops the timer on its first tick, so Topmost is cleared once, after 2000 ms.
      tmr.Tick += new EventHandler((oo, ee) => { tmr.Stop (); Topmost = false; });
      tmr.Start ();
      }

    private void Wnd_WaitForm_Closing (object sender, CancelEventArgs e)
      {
      // Stopping and disposing here keeps Tick from firing on a closed window.
      tmr.Stop();
      tmr.Dispose ();
      }

    private void txtloaded (object sender, RoutedEventArgs e)
      {
      (sender as System.Windows.Controls.TextBlock).DataContext = this;
      }

    public string Text
      {
      get { return _text; }
      set
        {
        _text = value;
        // Raised on every set, even for the same value, which refreshes the bound TextBlock.
        OnPropertyChanged ("Text");
        }
      }
    }
  }
