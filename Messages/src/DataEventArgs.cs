/*
 * Event arguments that carry which kind of data change an event reports.
 */
using System;

namespace Velvotra.Messages
{
  public class DataEventArgs : EventArgs
  {
    public DataChangedTypes dataChangedType;
    public DataEventArgs (DataChangedTypes dataChangedType)
    {
      this.dataChangedType = dataChangedType;
    }
  } 
}
