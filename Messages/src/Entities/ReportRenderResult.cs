using System;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Результат формирования отчета: файл отчета или причина, по которой он не сформирован.
    /// </summary>
    [Serializable]
    public class ReportRenderResult
    {
        public enum RenderError
        {
            None,
            NO = None,
            Ok = None,
            NoError = None,
            ReportIsReady = None,
            TooLong,
            AddedInBackgroundTasks = TooLong,
            UnknownParameter,
            Timeout,
            Unknown
        }

        public RenderError Error { get; set; }

        public byte[] ReportBody { get; set; }
    }
}
