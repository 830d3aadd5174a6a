/*
 * Tests two shared controls: DataBinder, which copies an object's properties into bound controls
 * and back, and SearchStringControl, whose hint is not taken as search text.
 */
using System;
using System.Windows.Forms;
using Velvotra.Controls;
using Xunit;

namespace Velvotra.Tests.Controls
{
    public class ControlsTests
    {
        /// <summary>
        /// Object bound by property name; the nullable Count and Date let empty input be written
        /// back as null.
        /// </summary>
        public class Card
        {
            public string Name { get; set; }
            public int? Count { get; set; }
            public DateTime? Date { get; set; }
        }

        [Fact]
        public void DataBinder_LoadsAndWritesBackConvertingEmptyToNull()
        {
            var card = new Card { Name = "ООО", Count = 3, Date = new DateTime(2026, 1, 2) };
            var name = new TextBox();
            var count = new TextBox();
            var date = new NullableDatePicker();
            var binder = new DataBinder();
            binder.SetBind(name, "Name");
            binder.SetBind(count, "Count");
            binder.SetBind(date, "Date");

            binder.LoadData(card);
            Assert.Equal("ООО", name.Text);
            Assert.Equal("3", count.Text);
            Assert.Equal(new DateTime(2026, 1, 2), date.Value);

            // Empty text for the int? property and a null date must come back as null, not as zero
            // or a default date.
            count.Text = "";
            date.Value = null;
            name.Text = "АО";
            binder.GetData(card);
            Assert.Equal("АО", card.Name);
            Assert.Null(card.Count);
            Assert.Null(card.Date);
        }

        [Fact]
        public void SearchStringControl_HintIsNotSearchText()
        {
            var search = new SearchStringControl { InitialText = "Введите часть наименования" };
            // While only the hint shows, the control is empty and its Text is an empty string.
            Assert.True(search.IsEmpty);
            Assert.Equal("", search.Text);

            search.Text = "рог";
            Assert.False(search.IsEmpty);
            Assert.Equal("рог", search.Text);
        }
    }
}
