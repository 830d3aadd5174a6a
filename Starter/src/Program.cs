/*
 * Starts the client program named by the exec argument and shows a small status window whose text
 * follows the lines the client sends over a named pipe. The pipe name includes this process's id
 * and is passed to the client as the pipeName argument. The window closes when the client process
 * exits, when the pipe stream ends, or when the client sends ClientExit; Main then returns 0. The
 * check argument returns 0 at once, and without exec Main returns 1.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Velvotra.Starter
{
    /// <summary>
    /// Запуск клиента (--exec) с показом статуса запуска; проверка обновлений (--check).
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Сообщение клиента о завершении запуска (ClientStarter.Close).
        /// </summary>
        private const string ClientExit = "__clientExit";

        [STAThread]
        public static int Main(string[] args)
        {
            var arguments = new Arguments(args);

            // Сервера обновлений нет: новой версии нет (код 100 означал бы новую версию).
            if (arguments.Contains("check"))
                return 0;
            if (!arguments.Contains("exec"))
                return 1;

            // Клиенту передаются все аргументы, кроме --exec, а также run и pipeName.
            var pipeName = "Velvotra.Starter." + Process.GetCurrentProcess().Id;
            // Only entries starting with --exec= are dropped, matched without regard to case, so
            // every other argument reaches the client unchanged.
            var clientArguments = new Arguments(args.Where(a => !a.StartsWith("--exec=", StringComparison.OrdinalIgnoreCase)).ToArray());
            clientArguments.Replace("run", string.Empty);
            clientArguments.Replace("pipeName", pipeName);

            using (var pipe = new NamedPipeServerStream(pipeName, PipeDirection.In))
            using (var form = new Form { Text = "Запуск", Size = new Size(400, 100), StartPosition = FormStartPosition.CenterScreen, FormBorderStyle = FormBorderStyle.FixedDialog, ControlBox = false })
            {
                var status = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
                form.Controls.Add(status);
                // BeginInvoke moves updates onto the UI thread from the reader thread and from the
                // Exited handler; the InvalidOperationException raised once the form's handle is
                // gone is swallowed, so late updates do nothing.
                Action<Action> post = a =>
                {
                    try { form.BeginInvoke(a); }
                    catch (InvalidOperationException) { }
                };

                // Строки статуса из канала, пока клиент не сообщит о завершении запуска.
                form.Load += (s, e) =>
                {
                    var client = Process.Start(arguments["exec"], clientArguments.ToString());
                    // Exited is raised only when EnableRaisingEvents is true, so without this line
                    // the window would not close when the client exits.
                    client.EnableRaisingEvents = true;
                    client.Exited += (o, a) => post(form.Close);
                    new Thread(ReadStatus) { IsBackground = true }.Start();
                };

                void ReadStatus()
                {
                    // Blocks the background thread until the client connects; because the thread
                    // is a background thread, it does not keep the process alive if no client ever
                    // connects.
                    pipe.WaitForConnection();
                    using (var reader = new StreamReader(pipe, Encoding.UTF8))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null && line != ClientExit)
                        {
                            // The text is copied into a fresh local because line is declared
                            // outside the loop; a lambda capturing line itself would show whatever
                            // value line holds when it runs.
                            var text = line;
                            post(() => status.Text = text);
                        }
                    }
                    post(form.Close);
                }

                Application.Run(form);
            }
            return 0;
        }
    }
}
