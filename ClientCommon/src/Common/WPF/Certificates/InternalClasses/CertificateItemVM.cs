/*
 * Presents one CertificateItem for data binding. Serial number and validity dates read and write
 * through to Certificate with change notification, while Users, Subject and FileBytes are
 * read-only values computed from it on each get.
 */
using System.ComponentModel;
using System.Linq;
using Velvotra.Messages.Certificates;

namespace Velvotra.Common.WPF.Certificates.InternalClasses
{
  public class CertificateItemVM : INotifyPropertyChanged
  {
    public CertificateItem Certificate { get; set; }

    public string Users
    {
      get
      {
        // Joins the user names with a comma and a space, so users A and B give "A, B". An empty
        // user list gives an empty string.
        return string.Join(", ", Certificate.Users.Select(u => u.UserName));
      }
    }

    public string SerialNumber
    {
      get { return Certificate.SerialNumber; }
      set
      {
        Certificate.SerialNumber = value;
        OnPropertyChanged("SerialNumber");
      }
    }

    public System.Nullable<System.DateTime> ValidFrom
    {
      get { return Certificate.ValidFrom; }
      set
      {
        Certificate.ValidFrom = value;
        OnPropertyChanged("ValidFrom");
      }
    }

    public System.Nullable<System.DateTime> ValidTo
    {
      get { return Certificate.ValidTo; }
      set
      {
        Certificate.ValidTo = value;
        OnPropertyChanged("ValidTo");
      }
    }

    public string Subject
    {
      get
      {
        // The CN and T parts are joined by a single space. A null part becomes empty, so at least
        // the space is always returned.
        return Certificate.SubjectCN + " " + Certificate.SubjectT;
      }
    }

    public byte[] FileBytes
    {
      get
      {
        return Certificate.FyleBytes;
      }
    }

    public CertificateItemVM(CertificateItem crt)
    {
      Certificate = crt;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    void OnPropertyChanged(string name)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(name));
      }
    }

  }
}
