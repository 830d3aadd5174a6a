/*
 * Stores competition breaks keyed by Id in the base class arrays and answers time questions per
 * competition. Add folds a break that overlaps an enabled break of the same competition into that
 * break instead of storing it. GetByCompetition builds a filtered view that shares the same break
 * objects. The summing and lookup methods walk that view in its order and add break lengths in
 * ticks.
 */
using System;
using Velvotra;

namespace Velvotra.Common
{
    public class CompetitionBreakCollection : PrimaryKeyCollection
    {

        public CompetitionBreakCollection()
        {
            _keys = new int[16];
            _items = new CompetitionBreak[16];
        }

        /// <summary>
        /// Wraps the given arrays without copying them; only GetByCompetition uses it, to build
        /// filtered views.
        /// </summary>
        private CompetitionBreakCollection(int[] keys, object[] items, int size)
        {
            _keys = keys;
            _items = items;
            _size = size;
        }

        public void Add(CompetitionBreak value)
        {
            // A duplicate Id throws before any overlap check.
            if (this.Contains(value))
            {
                throw new ArgumentException("An entry with the same name already exists");
            }

            // The break is stored only when it overlaps nothing; otherwise an existing break was
            // widened and this one is dropped.
            if (CheckCross(value))
            {
                if (_size == _items.Length)
                    EnsureCapacity(_size + 1);
                _keys[_size] = value.Id;
                _items[_size] = value;
                _size++;
                binarySearchSort();
            }
        }


        public bool Contains(CompetitionBreak value)
        {
            return Contains(value.Id);
        }


        public void Remove(CompetitionBreak value)
        {
            int index = IndexOf(value.Id);
            if (index >= 0)
                RemoveAt(index);
            binarySearchSort();
        }

        /// <summary>
        /// The view holds the stored objects, so Merge widens the break inside this collection.
        /// Only the first overlapping enabled break is widened, and disabled breaks never absorb
        /// new ones.
        /// </summary>
        private bool CheckCross(CompetitionBreak value)
        {            
            foreach(CompetitionBreak compBreak in GetByCompetition(value.Competition))
            {
                if (compBreak.Enable && compBreak.IsCross(value))
                {
                    compBreak.Merge(value);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sums the pause inside a lot window that starts at lotLastDate. Each overlapping enabled
        /// break adds its Period and pushes the window end out, so a later break can fall in. For
        /// example, with last 0 and period 100, break 50–70 moves the end to 120, and break 110–130
        /// then adds 20 more, for a total of 40. Breaks are visited in collection order.
        /// </summary>
        public long GetLotBreaksSum(int competition, long lotLastDate, long lotClosePeriod)
        {
            long currentBreaks = 0;
            long lotCloseDate = lotLastDate + lotClosePeriod;

            foreach (CompetitionBreak compBreak in GetByCompetition(competition))
            {
                if (compBreak.Enable && compBreak.IsCross(lotLastDate, lotCloseDate))
                {
                    currentBreaks += compBreak.Period;
                    lotCloseDate += compBreak.Period;
                }
            }
            return currentBreaks;
        }

        public long GetLotLeftBreaksSum(int competition, long now, long lotCloseDate)
        {
            long currentBreaks = 0;
            foreach (CompetitionBreak compBreak in GetByCompetition(competition))
            {
                if (compBreak.Enable && compBreak.IsCross(now, lotCloseDate))
                {
                    // A break already running counts only its part after now; for example, with
                    // now at 100, break 80–150 adds 50.
                    if (compBreak.Start.Ticks >= now)
                    {
                        currentBreaks += compBreak.Period;
                    }
                    else
                    {
                        currentBreaks += compBreak.Finish.Ticks - now;
                    }
                }
            }

            return currentBreaks;
        }


        public CompetitionBreak GetCurrentBreak(int competition, long breakNotificationPeriod)
        {
            // Server time is converted to local time, so break ticks are compared as local times.
            long now = ServerProxyCommon.Instance.ServerUtcTime.ToLocalTime().Ticks;

            foreach (CompetitionBreak compBreak in GetByCompetition(competition))
            {
                // Returns the first enabled break running now or starting within the notification
                // period, and null if there is none.
                if (compBreak.Enable && compBreak.IsCross(now, now + breakNotificationPeriod))
                {
                    return compBreak;
                }
            }            
            return null;
        }

        public CompetitionBreakCollection GetByCompetition(int competition)
        {
            CollectionFilter filter = new CollectionFilter(competition);
            // Items are copied by reference, so changing a break through the view changes the
            // stored break.
            int[] indexes = indexesFilter(_size, _items, filter);
            int size = indexes.Length;
            int[] keys = new int[size];
            object[] items = new object[size];
            for (int i = 0; i < size; i++)
            {
                keys[i] = _keys[indexes[i]];
                items[i] = _items[indexes[i]];
            }

            return new CompetitionBreakCollection(keys, items, size);
        }


        private class CollectionFilter : IFilter
        {
            private int _competition = -1;
            
            public CollectionFilter(int competition)
            {
                _competition = competition;
            }

            public bool Check(object value)
            {
                return ((CompetitionBreak)value).Competition == _competition;
            }
        }
    }
}
