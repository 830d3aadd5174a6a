// Written from its callers: the wizard control of the order import master —
// one page at a time under a header with the page's text and description, Back/Next/Finish/Cancel/Help buttons below
// (also the competition actions wizard of the trade platform integration).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Controls
{
    public delegate void WizardPageChangeEventHandler(object sender, WizardPageChangeEventArgs e);

    /// <summary>Переход со страницы; Cancel = true оставляет мастер на странице</summary>
    public class WizardPageChangeEventArgs : CancelEventArgs
    {
    }

    /// <summary>Страница мастера</summary>
    public class WizardPage : Panel
    {
        public Wizard Wizard { get; set; }

        /// <summary>Пояснение под заголовком страницы</summary>
        public string Description { get; set; }

        public int Index { get; set; }

        public event WizardPageChangeEventHandler Next;
        public event WizardPageChangeEventHandler Prev;
        public event EventHandler Finish;
        /// <summary>Страница стала текущей</summary>
        public event EventHandler Load;

        /// <summary>
        /// These internal raisers let Wizard fire the page's events. Load fires on every
        /// CurrentPage assignment, even for the page already shown.
        /// </summary>
        internal void OnLoad() => Load?.Invoke(this, EventArgs.Empty);
        internal void OnNext(WizardPageChangeEventArgs e) => Next?.Invoke(this, e);
        internal void OnPrev(WizardPageChangeEventArgs e) => Prev?.Invoke(this, e);
        internal void OnFinish() => Finish?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Мастер: страницы по порядку Pages, кнопки "Назад", "Далее", "Готово", "Отмена", "Справка"</summary>
    public class Wizard : Control
    {
        [Flags]
        public enum WizardButtons
        {
            None = 0,
            Back = 1,
            /// <summary>
            /// Prev is an alias with the same bit as Back, so either name shows the Back button.
            /// </summary>
            Prev = Back,
            Next = 2,
            Finish = 4,
            Cancel = 8,
            Help = 16
        }

        private readonly Label _header = new Label { Location = new Point(0, 0), Height = 60, Padding = new Padding(8), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
        private readonly Button _backButton = new Button { Text = "< Назад" };
        private readonly Button _nextButton = new Button { Text = "Далее >" };
        private readonly Button _cancelButton = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel };
        private WizardPage _currentPage;
        private WizardButtons _buttons;

        public List<WizardPage> Pages { get; } = new List<WizardPage>();

        /// <summary>"Готово" (после события страницы) и "Отмена"</summary>
        public event EventHandler Finish;
        public event EventHandler Cancel;

        public Button FinishButton { get; } = new Button { Text = "Готово" };

        public Button HelpButton { get; } = new Button { Text = "Справка" };

        public Wizard()
        {
            _header.Width = Width;
            var buttonsPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            // With RightToLeft flow the first control added sits at the right, so from left to
            // right the buttons read Back, Next, Finish, Cancel, Help.
            buttonsPanel.Controls.AddRange(new Control[] { HelpButton, _cancelButton, FinishButton, _nextButton, _backButton });
            Controls.Add(_header);
            Controls.Add(buttonsPanel);

            _backButton.Click += (s, e) => Go(-1);
            _nextButton.Click += (s, e) => Go(1);
            // Finish raises the current page's Finish first and then the wizard's Finish; unlike
            // Back and Next it cannot be cancelled.
            FinishButton.Click += (s, e) => { _currentPage?.OnFinish(); Finish?.Invoke(this, EventArgs.Empty); };
            // Cancel only raises the event; the button also carries DialogResult.Cancel.
            _cancelButton.Click += (s, e) => Cancel?.Invoke(this, EventArgs.Empty);
        }

        public WizardButtons Buttons
        {
            get { return _buttons; }
            set
            {
                _buttons = value;
                // Each flag shows or hides one button. Back | Next | Cancel (11) hides Finish and
                // Help. Visibility is separate from the Enabled state that CurrentPage sets on
                // Back and Next.
                _backButton.Visible = (value & WizardButtons.Back) != 0;
                _nextButton.Visible = (value & WizardButtons.Next) != 0;
                FinishButton.Visible = (value & WizardButtons.Finish) != 0;
                _cancelButton.Visible = (value & WizardButtons.Cancel) != 0;
                HelpButton.Visible = (value & WizardButtons.Help) != 0;
            }
        }

        public WizardPage CurrentPage
        {
            get { return _currentPage; }
            set
            {
                // A page that is not yet among the wizard's controls is added and filled to the
                // wizard's area on its first selection; it need not be in Pages.
                _currentPage = value;
                if (!Controls.Contains(value))
                {
                    value.Dock = DockStyle.Fill;
                    Controls.Add(value);
                }
                value.BringToFront();
                // Every page in Pages other than the new one is hidden, and the new page is then
                // made visible even when it is not in Pages.
                foreach (var page in Pages)
                    page.Visible = page == value;
                value.Visible = true;
                _header.Text = value.Text + Environment.NewLine + value.Description;
                // Back is enabled after the first page and Next before the last. With 3 pages,
                // index 0 gives Back off and Next on, and index 2 gives Back on and Next off. A
                // page outside Pages (index -1) disables both.
                int index = Pages.IndexOf(value);
                _backButton.Enabled = index > 0;
                _nextButton.Enabled = index >= 0 && index < Pages.Count - 1;
                // OnLoad runs last, after the header and buttons are set, so a Load handler
                // already sees the page as current.
                value.OnLoad();
            }
        }

        public int SelectedIndex
        {
            get { return Pages.IndexOf(_currentPage); }
            // An index outside Pages throws ArgumentOutOfRangeException.
            set { CurrentPage = Pages[value]; }
        }

        /// <summary>Переход на соседнюю страницу, если обработчик страницы не отменил его и не выбрал страницу сам</summary>
        private void Go(int step)
        {
            var page = _currentPage;
            var e = new WizardPageChangeEventArgs();
            if (step > 0)
                page.OnNext(e);
            else
                page.OnPrev(e);
            // The move is skipped when a handler set Cancel or changed CurrentPage itself, so a
            // handler can jump to any page.
            if (e.Cancel || _currentPage != page)
                return;
            int index = Pages.IndexOf(page) + step;
            // A target out of range is ignored, so Next on the last page leaves that page current.
            if (index >= 0 && index < Pages.Count)
                CurrentPage = Pages[index];
        }
    }
}
