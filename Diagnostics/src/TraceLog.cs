using System;
using System.Diagnostics;
using System.IO;
using System.Text;


namespace Velvotra.Diagnostics
{
    #region Реализация клааса TraceListener для записи в лог

    /// <summary>
    /// Реализует класс TraceListener с возможностью раздельного
    /// вывода ошибок и информационных сообщений.
    /// </summary>
    public class TraceListenerLog : TraceListener
    {
        #region Поля
        
        // Размер файла лога по умолчанию (3 Мб)
        private const int _defaultLogSize = 3145728;
        // Объект лога ошибок
        private TextWriter _errorLog;
        // Объект лога сообщений
        private TextWriter _successLog;
        // Слушатель лога
        private static TraceListenerLog _log;
        // Формат записи даты и времени в логе
        private string _dateTimeFormat = @"[yyyy-MM-dd HH:mm:ss]";

        #endregion        

        #region Конструтор

        /// <summary>
        /// Инициализирует новый экземпляр класса TraceListenerLog
        /// </summary>
        /// <param name="successLog">Объект, содержащий в своем классе методы, 
        ///                          необходимые для записи информационных сообщений в лог</param>
        /// <param name="errorLog">Объект, содержащий в своем классе методы, 
        ///                        необходимые для записи сообщений об ошибках в лог</param>
        public TraceListenerLog(TextWriter successLog, TextWriter errorLog)
        {
            // The two writers may be the same object, as with Console.Out; they are then closed
            // twice on Close.
            this._successLog = successLog;
            this._errorLog = errorLog;         
            
            // Записываем информацию об успешном запуске логгера 
            WriteLine("Log started", "[System]");
        }
             
        #endregion

        #region Методы

        /// <summary>
        /// Записывает в выходной поток текст, после чего завершает текущую строку.
        /// Сообщения об ошибках записываются в отдельный лог.
        /// </summary>
        /// <param name="message">Текст, который требуется записать</param>
        /// <param name="category">Сообщения об ошибках</param>
        public override void Write(string message, string category)
        {
            string logMessage = string.Format("{0} {1} {2}",
                        DateTime.Now.ToString(_dateTimeFormat), category, message);

            // Если передана ошибка, записываем в лог ошибок
            if (category.ToLower().Contains("error"))
            {
                _errorLog.Write(logMessage);
            }
            // Иначе, в лог сообщений
            else
            {
                _successLog.Write(logMessage);
            }
        }
        
        /// <summary>
        /// Записывает в выходной поток текст, после чего завершает текущую строку.
        /// Сообщения записываются в лог сообщений.
        /// </summary>
        /// <param name="message">Текст, который требуется записать</param>
        public override void Write(string message)
        {
            string logMessage = string.Format("{0} {1}",
                        DateTime.Now.ToString(_dateTimeFormat), message);

            _successLog.Write(logMessage);
        }

        /// <summary>
        /// Записывает в выходной поток текст, затем символ конца строки. 
        /// Сообщения записываются в лог сообщений. Значение по умолчанию 
        /// категории сообщения - [Common].
        /// </summary>
        /// <param name="message">Текст, который требуется записать</param>
        public override void WriteLine(string message)
        {
            WriteLine(message, "[Common]");
        }

        /// <summary>
        /// Записывает в выходной поток сообщений и возобновляет следующий описатель строки.
        /// Метод автоматически перенаправляет сообщения в лог ошибок,
        /// если в фразе категории были найдены слова Error или error.
        /// Значение по умолчанию категории сообщения - [Common].
        /// </summary>
        /// <param name="message">Сообщения, который требуется записать</param>
        /// <param name="category">Категория сообщения</param>
        public override void WriteLine(string message, string category)
        {
            // Если ошибка обнаружена, записываем в лог ошибок
            if (category.ToLower().Contains("error"))
            {
                // An error line goes to both logs: first to the error log here, then to the
                // message log below, so the message log keeps the full sequence of events.
                _errorLog.Write(string.Format("{0} ", DateTime.Now.ToString(_dateTimeFormat)));
                _errorLog.WriteLine(string.Format("{0} {1}", category, message));
            }

            // Все равно, поток заканчивается также в лог сообщений
            _successLog.Write(string.Format("{0} ", DateTime.Now.ToString(_dateTimeFormat)));
            _successLog.WriteLine(string.Format("{0} {1}", category, message));
        }

        #endregion

        #region Статические методы и поля

        /// <summary>
        /// Обеспечивает логирование событий в файл
        /// </summary>
        /// <param name="logFilePath">Полный путь к файлу, в которой записываются информационные сообщения</param>
        /// <param name="errorLogFilePath">Полный путь к файлу, в которой записываются ошибки</param>
        public static void Log2File(string logFilePath, string errorLogFilePath)
        {
            //Если каталог для информационного лога не существует, создаем
            string logDirectory = Path.GetDirectoryName(logFilePath);
            if (!string.IsNullOrEmpty(logDirectory) && !Directory.Exists(logDirectory))
            {
                Directory.CreateDirectory(logDirectory);
            }
            //Если каталог ошибок не существует, создаем
            string errorLogDirectory = Path.GetDirectoryName(errorLogFilePath);
            if (!string.IsNullOrEmpty(errorLogDirectory) && !Directory.Exists(errorLogDirectory))
            {
                Directory.CreateDirectory(errorLogDirectory);
            }

            //Создаем каждый объект логгера для записи в файл
            FileLogWriter outLogFile = new FileLogWriter(logFilePath, _defaultLogSize);
            FileLogWriter errLogFile = new FileLogWriter( errorLogFilePath, _defaultLogSize);

            // The listener is kept in a static field so that CloseLogFile can later close and
            // remove it. Calling Log2File again replaces the reference, and the earlier listener
            // stays registered in Trace.Listeners.
            _log = new TraceListenerLog(outLogFile, errLogFile);

            //Добавляем новый слушатель трассировки
            Trace.Listeners.Add(_log);
        }


        /// <summary>
        /// Закрывает слушатель лога и очищает созданный обработчик записи.
        /// </summary>
        public static void CloseLogFile()
        {
            if (_log != null)
            {
                // Close writes a "Log stopped." entry before closing the writers, so it has to run
                // while the listener's writers are still open.
                _log.Close();
                Trace.Listeners.Remove(_log);
                _log = null;
            }
        }

        /// <summary>
        /// Перенаправляет весь вывод логгера в System.Console
        /// </summary>
        public static void Log2Console()
        {
            // This listener is not stored in _log, so CloseLogFile does not remove it. Both
            // writers are the same Console.Out, so error lines are printed twice.
            Trace.Listeners.Add(new TraceListenerLog(Console.Out, Console.Out));            
        }

        #endregion

        #region переопределенные методы

        /// <summary>
        /// Закрывает текущую выходную переписку и перенаправляет вывод из потока.
        /// Перед закрытием записывает в лог сообщение об остановке.
        /// </summary>
        public override void Close()
        {
            // This is written before the writers are closed; after that, FileLogWriter ignores all
            // writes.
            WriteLine("Log stopped.", "[System]");
            _errorLog.Close();
            _successLog.Close();
        }

        #endregion
    }

    #endregion

    #region Реализация текстового класса лога

    /// <summary>
    /// Производит запись и управление ротацией файла лога.
    /// </summary>
    public class FileLogWriter : TextWriter
    {
        #region Поля
        
        // Полный путь к файлу
        private string _logPath;
        // Объект потока лога
        private StreamWriter _writer;
        // Поток чтения/записи файлового объекта
        private FileStream _stream;
        // Флаг закрытия лога
        private bool _closed = false;
        // Размер файла лога по умолчанию (3 Мб)
        private int _fileSize = 3145728;

        #endregion

        #region Конструторы

        /// <summary>
        /// Инициализирует новый экземпляр класса FileLogWriter 
        /// </summary>
        /// <param name="logPath">Полный путь к файлу лога</param>
        public FileLogWriter(string logPath) 
        {
            if (logPath == null)
            {
                throw new ArgumentNullException("logPath");
            }

            this._logPath = logPath;

            // Проверяем существование файла, и если его нет, создаем
            this._stream = new FileStream(this._logPath, FileMode.OpenOrCreate, 
                                          FileAccess.Write, FileShare.Read);

            // Переходим в конец потока
            this._stream.Seek(0, SeekOrigin.End); 
            // AutoFlush pushes every write to the file at once, so _stream.Length reflects the
            // current size for the rotation check.
            this._writer = new StreamWriter(_stream);
            this._writer.AutoFlush = true;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса FileLogWriter 
        /// </summary>
        /// <param name="logPath">Полный путь к файлу лога</param>
        /// <param name="fileSizeLimit">Ограничение длины файла лога </param>
        public FileLogWriter(string logPath, int fileSizeLimit)
        {
            // A zero or negative limit is rejected outright. Positive limits below 10240 bytes are
            // raised to 10240 further down.
            if (fileSizeLimit == 0 || fileSizeLimit < 0)
            {
                throw new ArgumentException("fileSizeLimit");
            }
            if (logPath == null)
            {
                throw new ArgumentNullException("logPath");
            }

            this._fileSize = fileSizeLimit;
            this._logPath = logPath;

            // Минимальный размер файла лога 10 Кб 
            if(_fileSize < 10240) 
            {
                _fileSize = 10240;
            }

            // Проверяем существование файла, и если его нет, создаем
            this._stream = new FileStream(this._logPath, FileMode.OpenOrCreate, 
                                          FileAccess.Write, FileShare.Read);

            // Переходим в конец потока
            this._stream.Seek(0, SeekOrigin.End);
            // Unlike the single-argument constructor, this one writes UTF-8 explicitly, to match
            // the Encoding property.
            this._writer = new StreamWriter(this._stream, System.Text.Encoding.UTF8);
            this._writer.AutoFlush = true;
        }
        
        #endregion
       
        #region Методы

        /// <summary>
        /// Записывает значение в текущий поток, в соответсвии с кодировкой лога.
        /// </summary>
        /// <param name="message">Объект, которое требуется записать</param>
        public override void Write(string message)
        {
            // Если поток не закрыт 
            if (!_closed)
            {
                // Блокируем файл
                lock (_writer)
                {
                    if (this._closed) return;
                    // The size is checked before writing, so a file can grow past the limit by one
                    // message before it is rotated on the next write.
                    if (this._stream.Length > this._fileSize)
                    {
                        Rotate();
                    }
                    this._writer.Write(message); 
                }
            }          
        }

        /// <summary>
        /// Записывает значения в текущий поток, с последующим символом конца строки.
        /// </summary>
        /// <param name="message">Объект, которое требуется записать</param>
        public override void WriteLine(string message)
        {
            // Если поток не закрыт
            if (!_closed)
            {
                // Блокируем файл
                lock (_writer)
                {
                    if (this._closed) return;
                    if (this._stream.Length > this._fileSize)
                    {
                        Rotate();
                    }
                    this._writer.WriteLine(message); 
                }
            }
        }

        /// <summary>
        /// Закрывает открытый объект потока
        /// </summary>
        public override void Close()
        {
            // Если поток не закрыт
            if (!_closed)
            {
                // Блокируем файл
                lock (_writer)
                {
                    // The flag is set under the same lock the writers use, so no Write can reach
                    // the closed StreamWriter after this point.
                    this._closed = true;
                    this._writer.Close();
                } 
            }
        }

        /// <summary>
        /// Производит ротацию текстового файла лога
        /// </summary>
        private void Rotate()
        {
            // Перед ротацией, производим сброс потока
            _stream.Flush();

            // Открываем файл для чтения
            FileStream input = new FileStream(this._logPath, FileMode.OpenOrCreate, 
                                              FileAccess.Read, FileShare.ReadWrite);
            // Keep at most half the size limit, taken from the end of the file, so the newest
            // entries survive. With the default limit of 3145728 bytes, up to 1572864 bytes are
            // kept; a file shorter than that is kept whole.
            long bytesToCopy = Math.Min(input.Length, this._fileSize / 2);

            // The seek is negative from the end; bytesToCopy never exceeds input.Length, so the
            // position never goes before the start of the file.
            input.Seek(-1 * bytesToCopy, SeekOrigin.End);
            byte[] buffer = new byte[bytesToCopy];
            input.Read(buffer, 0, (int)bytesToCopy);

            // Отметка о том, что половина файла была
            //  очищена и копирование началось с НАЧАЛА
            //  строки лога.
            int index = 1;
            // The copied tail usually starts in the middle of a line. Skip forward to the first CR
            // or LF so the rewritten file begins at a line boundary. If the buffer has no line
            // break, index reaches bytesToCopy and nothing is kept.
            while (index < bytesToCopy)
            {
                if (buffer[index - 1] == 13 || //CR - возврат каретки
                    buffer[index] == 10)   //LF - перевод строки
                {
                    break;
                }
                ++index;
            }
            // Step past the break character itself. For a CRLF pair the loop stops with the CR at
            // index - 1, so this skips the LF as well.
            ++index;
            

            // Перезаписываем текущую половину потока
            _stream.Seek(0, SeekOrigin.Begin);

            // If no data is left after the break, the file is simply truncated to zero length.
            if (bytesToCopy - index > 0)
            {
                _stream.Write(buffer, index, (int)bytesToCopy - index);
                _stream.Flush();
            }

            // Truncate at the end of the copied data; otherwise the old bytes after the new
            // content would stay in the file.
            _stream.SetLength(_stream.Position);
            input.Close();
        }

        #endregion

        #region переопределенные методы

        /// <summary>
        /// Возвращает кодировку, в которой выводится данный поток, в данном случае UTF8Encoding.
        /// </summary>
        public override System.Text.Encoding Encoding
        {
            get { return System.Text.Encoding.UTF8; }
        }

        #endregion
    }
    #endregion

    #region Журналирование в EventLog

    /// <summary>
    /// Обеспечивает логирование событий в журнал событий Windows
    /// </summary>
    public class EventLogWriter
    {
        #region поля

        // Верхно ограничение на длину записи в журнале
        const int _messageMaxLength = 5120;
        private static EventLog _eventLog;

        #endregion

        #region методы

        /// <summary>
        /// Регистрирует обработчик в журнале событий
        /// </summary>
        /// <param name="logName">Имя журнала, в котором производится регистрация</param>
        /// <param name="sourceName">Источник событий</param>
        public static void Register(string logName, string sourceName)
        {
            try
            {
                if (!EventLog.SourceExists(sourceName))
                {
                    EventLog.CreateEventSource(sourceName, logName);
                }

                // The object is created only after the source is registered; if registration
                // fails, _eventLog stays null and Write does nothing.
                _eventLog = new EventLog();
                _eventLog.Log = logName;
                _eventLog.Source = sourceName;
            }
            catch (System.Security.SecurityException e)
            {
                // This failure is sent through Trace under an "Error" category, so if a file
                // listener is active it lands in the error log.
                Trace.WriteLine(string.Format("Не удалось зарегистрировать {0} в системе журналирования. {1}",
                                                logName, e.Message), "[EventLog Error]");
                _eventLog = null;
            }
            catch (UnauthorizedAccessException e)
            {
                Trace.WriteLine(string.Format("Не удалось зарегистрировать {0} в системе журналирования. {1}.",
                                                logName, e.Message), "[EventLog Error]");
                _eventLog = null;
            }
        }

        /// <summary>
        /// Производит запись в журнал событий
        /// </summary>
        /// <param name="message">Выводимое сообщение</param>
        /// <param name="messageType">Тип сообщения, которое требуется записать</param>
        public static void Write(string message, EventLogEntryType messageType)
        {
            if (_eventLog != null)
            {
                // Access to the shared EventLog instance is serialized across threads.
                lock (_eventLog)
                {
                    // Long messages are cut to 5120 characters before WriteEntry is called. A null
                    // message throws here.
                    if (message.Length > _messageMaxLength)
                        message = message.Substring(0, _messageMaxLength);

                    _eventLog.WriteEntry(message, messageType);
                }
            }
        }
        
        #endregion
    }
    #endregion

   

}
