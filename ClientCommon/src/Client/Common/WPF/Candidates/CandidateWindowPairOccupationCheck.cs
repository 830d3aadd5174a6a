/*
 * Pairs an Occupation with an isChecked flag that raises change notifications for bindings. It
 * also keeps a lower-cased, trimmed copy of the occupation's name for filtering.
 */
using Velvotra.Messages.Candidates;
using System.ComponentModel;

namespace Velvotra.Client.Common.WPF.Candidates
{
  public class CandidateWindowPairOccupationCheck : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;
    protected virtual void OnPropertyChanged (string propertyName = null)
      {
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null)
        handler (this, new PropertyChangedEventArgs (propertyName));
      }

    private string _occupationfilterText;
    /// <summary>
    /// Built from occupation.Name on first read and cached afterwards, so occupation must be set
    /// before the first read.
    /// </summary>
    public string occupationfilterText { get { if (_occupationfilterText == null) _occupationfilterText = occupation.Name.ToLower ().Trim (); return _occupationfilterText; } }
    public Occupation occupation { get; set; }

    private bool _isChecked;
    public bool isChecked {
      get { return _isChecked; }
      set { _isChecked = value; OnPropertyChanged ("isChecked"); }
      }
    }
  }
