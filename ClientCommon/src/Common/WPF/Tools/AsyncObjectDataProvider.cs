/*
 * Wraps ObjectDataProvider so callers can set the shadowing MethodName and MethodParameters fields
 * freely, and pushes them to the base provider only in DeferRefresh. The base query runs
 * asynchronously and does not load until a refresh.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Data;

namespace Velvotra.Common.WPF.Tools
{
    public class AsyncObjectDataProvider : ObjectDataProvider, IDisposable
    {
        public string MethodName;

        public IList MethodParameters;
        /// <summary>
        /// Swallows notifications named MethodName or MethodParameters, and any exception thrown
        /// while raising the others.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(MethodName) && e.PropertyName != nameof(MethodParameters))
            {
                try { base.OnPropertyChanged(e); } catch { }
            }
        }

        public AsyncObjectDataProvider()
        {
            IsAsynchronous = true;
            IsInitialLoadEnabled = false;
            MethodParameters = new System.Collections.Generic.List<object>();
        }

        /// <summary>
        /// Copies both fields into the base provider inside a base deferral. The base method name
        /// is blanked before the list is rebuilt and is set last.
        /// </summary>
        public override IDisposable DeferRefresh()
        {
            using (var deferRefres = base.DeferRefresh())
            {
                try
                {
                    base.MethodName = string.Empty;
                    base.MethodParameters.Clear();
                    foreach (var objItem in MethodParameters)
                        base.MethodParameters.Add(objItem);

                    base.MethodName = this.MethodName;
                }
                catch { return deferRefres; }
                return deferRefres;
            }
        }


        public void Dispose()
        {
            base.MethodName = string.Empty;
            base.MethodParameters.Clear();
        }


    }
}
