/*
 * Keeps at most one open notification per class string in a shared dictionary: AddPopup closes an
 * existing one of the same class before showing the new one, and each popup removes itself from
 * the dictionary when it closes. The single shared instance is reached through Instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PopupWindows
{
    /// <summary>
    /// Всплывающие уведомления в правом нижнем углу экрана. Новое уведомление заменяет открытое того же класса;
    /// щелчок по уведомлению выполняет callback и закрывает его, без щелчка оно закрывается через 10 секунд.
    /// </summary>
    public class PopupWindowManager
    {
        private const int LifeTimeMs = 10000;
        private static readonly PopupWindowManager _instance = new PopupWindowManager();
        private readonly Dictionary<string, Form> _popups = new Dictionary<string, Form>();

        public static PopupWindowManager Instance => _instance;

        public void AddPopup(string message, string @class, Color color, Action callback)
        {
            if (_popups.TryGetValue(@class, out var old))
                old.Close();

            var popup = new Form
            {
                FormBorderStyle = FormBorderStyle.FixedToolWindow,
                ShowInTaskbar = false,
                TopMost = true,
                StartPosition = FormStartPosition.Manual,
                Size = new Size(320, 100),
                BackColor = color,
                Text = @class
            };
            var label = new Label { Dock = DockStyle.Fill, Text = message, Padding = new Padding(6), Cursor = Cursors.Hand };
            popup.Controls.Add(label);

            var timer = new Timer { Interval = LifeTimeMs };
            timer.Tick += (s, e) => popup.Close();
            label.Click += (s, e) =>
            {
                popup.Close();
                callback?.Invoke();
            };
            popup.FormClosed += (s, e) =>
            {
                timer.Dispose();
                // Checks identity so that a closing popup never removes a newer popup already
                // registered under the same class.
                if (_popups.TryGetValue(@class, out var current) && current == popup)
                    _popups.Remove(@class);
            };

            // Уведомления складываются стопкой снизу вверх
            var area = Screen.PrimaryScreen.WorkingArea;
            // The offset counts the popups still open after the old one of this class was closed;
            // with two others open, the new one sits three heights above the bottom. Positions are
            // set once and do not shift when others close.
            popup.Location = new Point(area.Right - popup.Width, area.Bottom - popup.Height * (_popups.Count + 1));
            _popups[@class] = popup;
            popup.Show();
            timer.Start();
        }
    }
}
