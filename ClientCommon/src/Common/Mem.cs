/*
 * Turns a Reminder into display-ready text for grouped lists and colours those groups by severity.
 * Mem's constructor copies the name, user and ground from the reminder and maps its date column to
 * a readable label. It then formats the date with a today/tomorrow prefix and fills placeholders
 * in the description from the reminder's parameters. CritColorConvert is a one-way binding
 * converter fed CollectionViewGroup objects of Mem items. Depending on the converter parameter, it
 * builds a group's path name, its item count, or a severity colour found by walking its subgroups.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using Velvotra.Messages;
using System.Windows.Forms;
using Velvotra.Messages.Entities;
using System.Windows;
using System.Reflection;
using System.Collections.Generic;

namespace Velvotra.Common
{
    /// <summary>
    /// One display row built from a Reminder; the reminder itself is kept in rem.
    /// </summary>
    class Mem
    {
        public string Name { get; set; }

        public string Descript { get; set; }

        public string Date { get; set; }

        public string DateDescript { get; set; }

        public string UserName { get; set; }
        
        /// <summary>
        /// Same as Date but never carries the time of day, so all reminders due on the same day
        /// share one grouping key.
        /// </summary>
        public string DateForGroupBy { get; set; }

        /// <summary>
        /// Severity label; the constructor sets the ordinary level, and CritColorConvert looks for
        /// the violation and important levels in it.
        /// </summary>
        public string Crit { get; set; }

        public string Teg { get; set; }

        public Reminder.ReminderGround Ground { get; set; } //Основание записи.

        public Reminder rem;

        public Mem(string Des, Reminder r)
        {

            Name = r.GetName();

            UserName = r.GetUserName();

            // Placeholder label kept when the date column matches none of the cases below.
            DateDescript = "except";

            switch (r.DateColumn)
            {

                case "CoversOpeningDate":
                    {
                        DateDescript = "Дата вскрытия ковертов";
                        break;
                    }
                case "OfferConsideringDate":
                    {
                        DateDescript = "Дата рассмотрения заявок";
                        break;
                    }
                case "OfferEstimatingDate":
                    {
                        DateDescript = "Дата Оценки заявок";
                        break;
                    }
                case "AuctionStartDate":
                    {
                        DateDescript = "Дата начала аукциона";
                        break;
                    }
                case "BiddingEndDate":
                    {
                        DateDescript = "Дата конца приема заявок";
                        break;
                    }
                case "Finish_Date":
                    {
                        DateDescript = "Дата окончания аукциона";
                        break;
                    }
                case "ValidTo":
                    {
                        DateDescript = "Дата окончания действия ЭЦП";
                        break;
                    }
            }

            rem = r;

            // The prefix marks reminders due today or tomorrow; for any other day difference it
            // stays empty.
            var pr = "";

            if (r.DifferenceOfDay() == 1)
                pr = "(Завтра)  ";

            if (r.DifferenceOfDay() == 0)
                pr = "(Сегодня) ";

            // Only today's reminders show the time of day, e.g. one due today at 14:30 yields the
            // today prefix, then "14:30, " and the day.
            if (r.DifferenceOfDay() == 0)
                Date = pr + r.getDate().ToString("HH:mm, dd MMM yyyy");
            else
                Date = pr + r.getDate().ToString("dd MMM yyyy");


            DateForGroupBy = pr + r.getDate().ToString("dd MMM yyyy");

            Teg = "nothing";

            Ground = r.Ground;

            Descript = Des;

            Crit = "Обычное";

            // Each parameter replaces every "{key}" token with its value; tokens with no matching
            // parameter are left untouched.
            foreach (KeyValuePair<string, string> f in r.Param)
                Descript = Descript.Replace("{" + f.Key + "}", f.Value);

            // The hours token is filled after the parameters, from the time left until r.Date,
            // with a Russian unit chosen by the count.
            if (Descript.Contains("{_getHours_}"))
            {
                // Whole hours remaining, truncated toward zero, so 26 hours ahead gives 26; a past
                // date gives zero or a negative value.
                int u = (int)(r.Date - DateTime.Now).TotalHours;
                string Czas = u.ToString();

                // Under one hour, shows the minutes plus one: 24 minutes left gives "25мин.".
                if (u == 0)
                    Czas = ((r.Date - DateTime.Now).Minutes + 1).ToString() + "мин.";

                if (u == 1)
                    Czas = "час";

                if (u >= 2 && u <= 4)
                    Czas = u.ToString() + "часа";

                // Outside 0 to 17, e.g. 26 or a negative count, only the bare number is shown,
                // with no unit.
                if (u >= 5 && u <= 17)
                    Czas = u.ToString() + "часов";

                Descript = Descript.Replace("{_getHours_}", Czas);
            }

            

        }

    }

    class CritColorConvert : IValueConverter
    {

        /// <summary>
        /// Returns the strongest severity found in a group; violation beats important, and an empty
        /// string means neither.
        /// </summary>
        private string re(CollectionViewGroup g)
        {
            if (g.IsBottomLevel)
            {
                // Bottom-level groups hold Mem items directly, so their Crit values are checked.
                if (g.Items.Cast<Mem>().Any(r => r.Crit == "Нарушение"))
                {
                    return "Нарушение";
                }
                else if (g.Items.Cast<Mem>().Any(r => r.Crit == "Важное"))
                {
                    return "Важное";
                }
            }
            else
            {
                var crit = "";
                // Upper groups hold subgroups; the recursion returns violation at once, otherwise
                // it remembers important and keeps scanning the remaining subgroups.
                foreach (CollectionViewGroup gr in g.Items)
                {
                    if (re(gr) == "Нарушение")
                    {
                        return "Нарушение";
                    }
                    if (re(gr) == "Важное")
                    {
                        crit = "Важное";
                    }
                }
                return crit;
            }
            return "";
        }

        /// <summary>
        /// The group's Parent property is non-public, so it is read by reflection.
        /// </summary>
        private CollectionViewGroup getParent(CollectionViewGroup g)
        {
          
            var r = g.GetType().GetProperty("Parent",
                BindingFlags.NonPublic |
                BindingFlags.Instance |
                BindingFlags.GetProperty).GetValue(g, null);
            return (CollectionViewGroup)r;
        }

        public object Convert(object value, Type t, object parametr, System.Globalization.CultureInfo igggggggggg)
        {
            if (value is CollectionViewGroup)
            {
                var group = (CollectionViewGroup)value;
                // Builds a path such as "A->B" for group B under A, prepending each ancestor's
                // name until it reaches the group named Root or 20 levels.
                if (parametr.ToString() == "name")
                {
                    var res = "";
                    var par = group;
                    for (int i = 0; i < 20; i++) // максимальная вложенность 20 групп
                    {
                        
                        if (par.Name != null && par.Name.ToString() == "Root") break;
                        
                        // Null group names are shown as a single space.
                        res = (par.Name == null ? " " : par.Name.ToString()) 
                            + (res.Length == 0 ? "" : "->") + res;
                        par = getParent(par);
                    }
                    return res; 
                }
                else if (parametr.ToString() == "count")
                {
                    // Wraps the group's item count, e.g. 5 items gives " (5)".
                    return " (" + group.ItemCount.ToString() + ")";
                }
                else if (parametr.ToString() == "isCrit")
                {
                    // Maps severity to red for violation, gold for important and silver otherwise.
                    if (re(group) == "Нарушение")
                    {
                        return Colors.Red;
                    }
                    else if (re(group) == "Важное")
                    {
                        return Colors.Gold;
                    }
                    return Colors.Silver;
                } 
            }
            // Values that are not groups, and unrecognised parameters, yield null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; converting back is not supported.
            throw new NotImplementedException();
        }
    }
}
