/*
 * Holds one pause of a competition as a tick range plus a comment and an enabled flag. The bounds
 * change only through Merge, which can only widen them, and the IsCross overloads test inclusive
 * overlap with another break, a single instant or a tick range.
 */
using System;

namespace Velvotra.Common
{
    public class CompetitionBreak
    {
        private int _id;
        private int _competition;

        private DateTime _startDate = Constants.MinDBTimeStamp;
        private DateTime _finishDate = Constants.MinDBTimeStamp;
        
        private string _comment;
        private bool _enable = true;

        public CompetitionBreak(int id, int competition, DateTime startDate, DateTime finishDate, string comment, bool enable)
        {
            _id = id;
            _competition = competition;
            
            _startDate = startDate;
            _finishDate = finishDate;

            _comment = comment;
            _enable = enable;
        }

        public int Id { get { return _id; } }
        public int Competition { get { return _competition; } }

        public DateTime Start { get { return _startDate; } }

        public DateTime Finish { get { return _finishDate; } }

        public string Comment { get { return _comment; } }

        /// <summary>
        /// Length in ticks; a finish before the start gives a negative value.
        /// </summary>
        public long Period { get { return _finishDate.Ticks - _startDate.Ticks; } }


        public bool Enable { get { return _enable; } }

        
        public void Merge(CompetitionBreak competitionBreak)
        {
            // Widens the range to span both breaks; for example, 10–20 merged with 15–30 gives
            // 10–30. The Id, comment and flag are kept.
            _startDate = new DateTime(Math.Min(_startDate.Ticks, competitionBreak.Start.Ticks));
            _finishDate = new DateTime(Math.Max(_finishDate.Ticks, competitionBreak.Finish.Ticks));
        }


        public bool IsCross(CompetitionBreak competitionBreak)
        {            
            return CheckCrossed(_startDate.Ticks, _finishDate.Ticks, competitionBreak.Start.Ticks, competitionBreak.Finish.Ticks);
        }


        public bool IsCross(long time)
        {            
            return (time >= _startDate.Ticks && time <= _finishDate.Ticks);
        }


        public bool IsCross(long start, long finish)
        {
            return CheckCrossed(_startDate.Ticks, _finishDate.Ticks, start, finish);
        }

        /// <summary>
        /// True when an end of either range lies inside the other, ends included. So 10–20 and
        /// 20–30 cross, while 10–20 and 21–30 do not; 15–20 checked against 10–40 crosses only
        /// through the second test.
        /// </summary>
        private bool CheckCrossed(long x1, long x2, long y1, long y2)
        {
            return !((x1 > y1 || x2 < y1)
                && (x1 > y2 || x2 < y2))
                || ((y1 <= x1 && y2 >= x1) || (y1 <= x2 && y2 >= x2));
        }


        public override string ToString()
        {
            return string.Format("{0} - {1}", _startDate, _finishDate);
        }
    }
}
