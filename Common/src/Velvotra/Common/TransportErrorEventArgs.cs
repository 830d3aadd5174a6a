/*
 * Holds the caption, message and optional details of a transport error as plain mutable strings,
 * and each property reads and writes its backing field directly.
 */
namespace Velvotra.Common
{
	public class TransportErrorEventArgs
	{
        #region Поля

		private string _message = string.Empty;
		private string _caption = string.Empty;
        private string _details = string.Empty;

        #endregion 

        #region Конструкторы

		/// <summary>
		/// Details keeps its initial empty string here, because only the three-argument constructor
		/// sets it.
		/// </summary>
		public TransportErrorEventArgs(string caption, string message)
		{
			_caption = caption;
			_message = message;
		}

        public TransportErrorEventArgs(string caption, string message, string details)
        {
            _caption = caption;
            _message = message;
            _details = details;
        }

        #endregion

        #region Свойства

		public string Caption
		{
			get { return _caption; }
			set { _caption = value; }
		}

		public string Message
		{
			get { return _message; }
			set { _message = value; }
		}

        public string Details
        {
            get { return _details; }
            set { _details = value; }
        }

        #endregion
	}
}
