/*
 * Wraps a CertificateItemFilter as a bindable view model. Each filter property reads and writes
 * straight through to Source and raises PropertyChanged, but its setter ignores values while
 * AllowChangeFilters is false. Two other filter objects are held beside Source: a default state
 * and an initial state. BackToDefaultFilters and BackToInitialFiltersState replace Source with one
 * of them, and SaveCurrentStateAsInitial records the current Source as the initial one.
 * Constructors pick the default filter (an all-null filter unless one is passed), take the initial
 * state from the given source and set the short-version flag.
 */
using System;
using System.ComponentModel;
using Velvotra.Messages.Certificates;

namespace Velvotra.Common.WPF.Certificates.InternalClasses
{
  public class CertificateItemFilterVM : INotifyPropertyChanged
  {

    /// <summary>
    /// Every filter property reads and writes this object. The BackTo methods replace it as a
    /// whole, and from then on the properties read from the newly assigned object.
    /// </summary>
    public CertificateItemFilter Source { get; private set; }
    /// <summary>
    /// Starts true, so constructors that take no allowChangeFilters argument produce an editable
    /// filter. While false, the filter setters drop incoming values and raise no PropertyChanged.
    /// </summary>
    private bool _allowChangeFilters = true;
    
    private CertificateItemFilter _defaultFilterState;
    private CertificateItemFilter _initialFilterState;

    private bool _shortVersionOfCertificate;

    public CertificateItemFilter DefaultFilterState
    {
      get { return _defaultFilterState; }
    }

    public CertificateItemFilter InitialFilterState
    {
      get { return _initialFilterState; }
      private set { _initialFilterState = value; }
    }

    public bool ShortVersionOfCertificate
    {
      get { return _shortVersionOfCertificate; }
      private set { _shortVersionOfCertificate = value; }
    }

    public event PropertyChangedEventHandler PropertyChanged;



    public string SerialNumber
    {
      get { return Source.SerialNumber; }
      set
      {
        // A rejected write leaves Source unchanged and raises no event.
        if (AllowChangeFilters)
        {
          Source.SerialNumber = value;
          OnPropertyChanged("SerialNumber");
        }
      }
    }

    /// <summary>
    /// ValidFrom1 and ValidFrom2 are passed through as a separate pair of nullable dates, as are
    /// ValidTo1 and ValidTo2. No ordering between the two dates of a pair is checked here.
    /// </summary>
    public DateTime? ValidFrom1
    {
      get { return Source.ValidFrom1; }
      set
      {
        if (AllowChangeFilters)
        {
          Source.ValidFrom1 = value;
          OnPropertyChanged("ValidFrom1");
        }
      }
    }

    public DateTime? ValidFrom2
    {
      get { return Source.ValidFrom2; }
      set
      {
        if (AllowChangeFilters)
        {
          Source.ValidFrom2 = value;
          OnPropertyChanged("ValidFrom2");
        }
      }
    }

    public DateTime? ValidTo1
    {
      get { return Source.ValidTo1; }
      set
      {
        if (AllowChangeFilters)
        {
          Source.ValidTo1 = value;
          OnPropertyChanged("ValidTo1");
        }
      }
    }

    public DateTime? ValidTo2
    {
      get { return Source.ValidTo2; }
      set
      {
        if (AllowChangeFilters)
        {
          Source.ValidTo2 = value;
          OnPropertyChanged("ValidTo2");
        }
      }
    }

    public string Subject
    {
      get { return Source.Subject; }
      set
      {
        if (AllowChangeFilters)
        {
          Source.Subject = value;
          OnPropertyChanged("Subject");
        }
      }
    }

    public string User
    {
      get { return Source.User; }
      set
      {
        if (AllowChangeFilters)
        {
          Source.User = value;
          OnPropertyChanged("User");
        }
      }
    }

    public bool AllowChangeFilters
    {
      get { return _allowChangeFilters; }
      set
      {
        _allowChangeFilters = value;
        OnPropertyChanged("AllowChangeFilters");
      }
    }

    public CertificateItemFilterVM()
      : this(new CertificateItemFilter())
    {
    }

    public CertificateItemFilterVM(
      CertificateItemFilter source,
      bool shortVersion = false)
    {
      Source = source;

      // set global default values
      var filter = new CertificateItemFilter()
      {
        SerialNumber = null,
        ValidFrom1 = null,
        ValidFrom2 = null,
        ValidTo1 = null,
        ValidTo2 = null,
        Subject = null,
        User = null
      };
      // Every criterion in this default is null, so BackToDefaultFilters on a VM built by this
      // constructor leaves Source with no criteria set.
      SetDefaultFilter(filter);

      InitialFilterState = Source;
      _shortVersionOfCertificate = shortVersion;
    }

    public CertificateItemFilterVM(
      CertificateItemFilter source,
      bool allowChangeFilters,
      bool shortVersion = false)
      : this(source, shortVersion)
    {
      // Runs after the chained constructor, so that constructor always sees the field's initial
      // true. Setting the property here also raises PropertyChanged, although no handler can be
      // attached yet.
      AllowChangeFilters = allowChangeFilters;
    }

    /// <summary>
    /// Unlike the two-argument constructor, the default filter comes from the caller rather than
    /// being an all-null one.
    /// </summary>
    public CertificateItemFilterVM(
      CertificateItemFilter source,
      CertificateItemFilter defaultFilter,
      bool shortVersion = false)
    {
      Source = source;
      SetDefaultFilter(defaultFilter);
      InitialFilterState = Source;
      _shortVersionOfCertificate = shortVersion;
    }

    public CertificateItemFilterVM(
      CertificateItemFilter source, 
      CertificateItemFilter defaultFilter, 
      bool allowChangeFilters,
      bool shortVersion = false)
      : this(source, defaultFilter, shortVersion)
    {
      AllowChangeFilters = allowChangeFilters;
    }

    public void SetDefaultFilter(CertificateItemFilter filter)
    {
      _defaultFilterState = filter;
    }

    public void BackToDefaultFilters()
    {
      Source = _defaultFilterState;
    }

    public void BackToInitialFiltersState()
    {
      Source = _initialFilterState;
    }

    public void SaveCurrentStateAsInitial()
    {
      _initialFilterState = Source;
    }

    void OnPropertyChanged(string name)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(name));
      }
    }

  }
}
