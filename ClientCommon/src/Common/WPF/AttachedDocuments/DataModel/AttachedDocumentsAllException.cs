/*
 * Defines an internal exception for errors found in attached-document data; it carries only a
 * message, which its single constructor passes to Exception.
 */
using Velvotra.Messages.Entities;
using System;
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Common.WPF.Tools.Command;
using System.Windows;
using System.Linq.Expressions;
using Velvotra.Common.WPF.Tools.PropertyNotification;

namespace Velvotra.Common.WPF.AttachedDocuments.DataModel
{
    /// <summary>
    /// ошибки в данных
    /// </summary>
    class AttachedDocumentsAllException : Exception
    {
        public AttachedDocumentsAllException(string message) : base(message) { }
    }
}
